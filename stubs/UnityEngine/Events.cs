// Stand-in for Unity's events (UnityEngine.Events), not the engine: the persistent calls set in an
// outline, as Unity keeps them in the scene (the game adds no listeners at run time).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public abstract class UnityEventBase
    {
        private class PersistentCall
        {
            public Object target;
            public string methodName;
        }

        private List<PersistentCall> _persistent = new List<PersistentCall>();

        protected abstract Type[] ArgumentTypes { get; }

        /// <summary>A method of the target that takes the event's argument, or none.</summary>
        private MethodInfo Find(Object target, string methodName)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public;
            return target.GetType().GetMethod(methodName, flags, null, ArgumentTypes, null)
                ?? target.GetType().GetMethod(methodName, flags, null, Type.EmptyTypes, null);
        }

        /// <summary>What the editor does when a call is set up in the inspector.</summary>
        internal void AddPersistentCall(Object target, string methodName)
        {
            if (target == null || Find(target, methodName) == null)
                throw new ArgumentException("no method " + methodName + " on " + (target == null ? "null" : target.GetType().Name));
            _persistent.Add(new PersistentCall { target = target, methodName = methodName });
        }

        protected void InvokePersistent(object[] args)
        {
            foreach (var call in _persistent.ToArray())
            {
                if (call.target == null) continue;
                var m = Find(call.target, call.methodName);
                try { m.Invoke(call.target, m.GetParameters().Length == 0 ? null : args); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw(); }
            }
        }
    }

    public abstract class UnityEvent<T0> : UnityEventBase
    {
        protected override Type[] ArgumentTypes { get { return new[] { typeof(T0) }; } }

        public void Invoke(T0 arg0) { InvokePersistent(new object[] { arg0 }); }
    }
}
