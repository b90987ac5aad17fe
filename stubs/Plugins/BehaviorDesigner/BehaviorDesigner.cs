// Stand-in for the Behavior Designer library, not the library: trees are assets and are not run.
// A BehaviorTree holds its ExternalBehavior, its variables (set and read, dropped with the tree) and
// whether it was started; a started tree ends at once (ExecutionStatus Success, OnBehaviorEnd
// fires), so what waits on it goes on.
using System.Collections.Generic;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
    public enum TaskStatus { Inactive, Failure, Success, Running }
}

namespace BehaviorDesigner.Runtime
{
    /// <summary>A tree asset; only its name is kept.</summary>
    public class ExternalBehavior : ScriptableObject
    {
    }

    public class ExternalBehaviorTree : ExternalBehavior
    {
    }

    /// <summary>A tree variable, as the game set it.</summary>
    public class SharedVariable
    {
        private object _value;

        public string Name { get; set; }

        public object GetValue() { return _value; }

        public void SetValue(object value) { _value = value; }
    }

    public delegate void BehaviorEndHandler(BehaviorTree behavior);

    public class BehaviorTree : MonoBehaviour
    {
        private ExternalBehavior _externalBehavior;
        private readonly Dictionary<string, object> _variables = new Dictionary<string, object>();
        [System.NonSerialized] private bool _startedByStart;

        public bool StartWhenEnabled = true;
        public bool PauseWhenDisabled;

        public event BehaviorEndHandler OnBehaviorEnd;

        /// <summary>Inactive until started; a started tree has ended with Success.</summary>
        [field: System.NonSerialized] public TaskStatus ExecutionStatus { get; private set; }

        public ExternalBehavior ExternalBehavior
        {
            get { return _externalBehavior; }
            set
            {
                _externalBehavior = value;
                // The variables are the new tree's own.
                _variables.Clear();
                _startedByStart = false;
                ExecutionStatus = TaskStatus.Inactive;
            }
        }

        /// <summary>
        /// Both the game's explicit call and the engine's Start message: starts the tree when
        /// StartWhenEnabled is set, once per ExternalBehavior (the message after an explicit
        /// start does not start it again).
        /// </summary>
        public void Start()
        {
            if (!StartWhenEnabled || _startedByStart) return;
            _startedByStart = true;
            EnableBehavior();
        }

        /// <summary>Starts the tree, which ends at once.</summary>
        public void EnableBehavior()
        {
            ExecutionStatus = TaskStatus.Running;
            ExecutionStatus = TaskStatus.Success;
            if (OnBehaviorEnd != null) OnBehaviorEnd(this);
        }

        public void DisableBehavior(bool pause = false)
        {
            _startedByStart = false;
            ExecutionStatus = TaskStatus.Inactive;
        }

        public void SetVariableValue(string name, object value) { _variables[name] = value; }

        /// <summary>The variable the game set on this tree, or null.</summary>
        public SharedVariable GetVariable(string name)
        {
            object value;
            if (!_variables.TryGetValue(name, out value)) return null;
            var variable = new SharedVariable { Name = name };
            variable.SetValue(value);
            return variable;
        }
    }

    /// <summary>The manager's data types, named only by the game's AOT linker.</summary>
    public class BehaviorManager : MonoBehaviour
    {
        public class BehaviorTree
        {
        }

        public class TaskAddData
        {
            public class InheritedFieldValue
            {
            }
        }
    }
}
