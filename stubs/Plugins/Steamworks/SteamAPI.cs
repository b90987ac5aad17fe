// Stand-in for Steamworks.NET, not the library: a local Steam. Every asynchronous call returns a
// SteamAPICall_t at once; its result (and any broadcast callback) is held until the next
// SteamAPI.RunCallbacks() (which SteamManager calls each frame) and is then handed to the
// CallResult set on that call and to every Callback created for that type.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamAPI
    {
        /// <summary>Always succeeds: the local stand-in needs no Steam client. Reads the user's stats and achievements.</summary>
        public static bool Init() { SteamUserStats.Load(); return true; }

        public static void RunCallbacks() { Dispatcher.Run(); }

        /// <summary>Drops the results not yet delivered.</summary>
        public static void Shutdown() { Dispatcher.Clear(); }
    }

    internal interface ICallResult
    {
        void Deliver(object result);
    }

    /// <summary>Holds the results of asynchronous calls and the broadcast callbacks until RunCallbacks.</summary>
    internal static class Dispatcher
    {
        private static ulong _nextCall;
        private static readonly List<KeyValuePair<ulong, object>> _queue = new List<KeyValuePair<ulong, object>>();
        private static readonly Dictionary<ulong, ICallResult> _callResults = new Dictionary<ulong, ICallResult>();
        private static readonly Dictionary<Type, List<Action<object>>> _callbacks = new Dictionary<Type, List<Action<object>>>();

        /// <summary>Queues the result of a call and returns the call's handle.</summary>
        internal static SteamAPICall_t Post(object result)
        {
            var call = new SteamAPICall_t(++_nextCall);
            _queue.Add(new KeyValuePair<ulong, object>(call.m_SteamAPICall, result));
            return call;
        }

        /// <summary>Queues a callback for every Callback of its type.</summary>
        internal static void Broadcast(object value)
        {
            _queue.Add(new KeyValuePair<ulong, object>(0, value));
        }

        internal static void Expect(ulong call, ICallResult target) { _callResults[call] = target; }

        internal static void Forget(ulong call, ICallResult target)
        {
            ICallResult current;
            if (_callResults.TryGetValue(call, out current) && current == target) _callResults.Remove(call);
        }

        internal static void Listen(Type type, Action<object> handler)
        {
            List<Action<object>> list;
            if (!_callbacks.TryGetValue(type, out list)) _callbacks[type] = list = new List<Action<object>>();
            list.Add(handler);
        }

        internal static void Clear()
        {
            _queue.Clear();
            _callResults.Clear();
        }

        internal static void Run()
        {
            var due = _queue.ToArray();
            _queue.Clear();
            foreach (var item in due)
            {
                if (item.Key != 0)
                {
                    ICallResult target;
                    if (_callResults.TryGetValue(item.Key, out target))
                    {
                        _callResults.Remove(item.Key);
                        target.Deliver(item.Value);
                    }
                    continue;
                }
                List<Action<object>> list;
                if (_callbacks.TryGetValue(item.Value.GetType(), out list))
                    foreach (var handler in list.ToArray()) handler(item.Value);
            }
        }
    }

    /// <summary>Receives the result of one asynchronous call.</summary>
    public sealed class CallResult<T> : ICallResult where T : struct
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);

        private APIDispatchDelegate _func;
        private ulong _call;

        public static CallResult<T> Create(APIDispatchDelegate func = null)
        {
            return new CallResult<T> { _func = func };
        }

        /// <summary>Waits for the result of hAPICall (instead of any earlier call).</summary>
        public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
        {
            if (func != null) _func = func;
            if (_call != 0) Dispatcher.Forget(_call, this);
            _call = hAPICall.m_SteamAPICall;
            if (_call != 0) Dispatcher.Expect(_call, this);
        }

        void ICallResult.Deliver(object result)
        {
            _call = 0;
            if (_func != null) _func((T)result, false);
        }
    }

    /// <summary>Receives every broadcast callback of its type.</summary>
    public sealed class Callback<T> where T : struct
    {
        public delegate void DispatchDelegate(T param);

        private DispatchDelegate _func;

        public static Callback<T> Create(DispatchDelegate func)
        {
            var callback = new Callback<T> { _func = func };
            Dispatcher.Listen(typeof(T), value => { if (callback._func != null) callback._func((T)value); });
            return callback;
        }
    }
}
