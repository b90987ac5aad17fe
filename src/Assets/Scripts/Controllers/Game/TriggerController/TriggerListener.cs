using System;

namespace Assets.Scripts.Controllers.Game.TriggerController
{
    /// <summary>
    /// Counts the events of its trigger type and value; at the needed count it runs its action
    /// once and stays completed until it is cleared.
    /// </summary>
    public class TriggerListener
    {
        private readonly string _name;
        private readonly string _triggerType;
        private readonly string _triggerValue;
        private readonly int _needCount;
        private readonly Action _action;
        private int _count;

        /// <summary>Twitch chat may vote for it while it is not completed.</summary>
        public bool ForTwitch { get; private set; }
        public bool Completed { get; private set; }

        public TriggerListener(string name, string triggerType, string triggerValue, int needCount, Action action, bool forTwitch)
        {
            _name = name;
            _triggerType = triggerType;
            _triggerValue = triggerValue;
            _needCount = needCount;
            _action = action;
            ForTwitch = forTwitch;
        }

        public string GetName()
        {
            return _name;
        }

        public string GetTriggerType()
        {
            return _triggerType;
        }

        public string GetTriggerValue()
        {
            return _triggerValue;
        }

        public void Process(string type, string value, int count)
        {
            if (Completed || type != _triggerType || value != _triggerValue)
                return;

            _count += count;
            if (_count < _needCount)
                return;

            Completed = true;
            _action();
        }

        public void ClearCompleted()
        {
            Completed = false;
            _count = 0;
        }
    }
}
