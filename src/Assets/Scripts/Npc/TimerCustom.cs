using System;

namespace Assets.Scripts.Npc
{
    /// <summary>
    /// Counts the calls to ProcessTimer made by its owner (once a fixed frame) and fires its action
    /// on every ticks-th call. With nullAfterComplete true it fires once and then drops the action,
    /// so a finished timer stays inert in its owner's list; with false it fires again every ticks
    /// calls until RemoveCustomAction takes the action away.
    /// </summary>
    public class TimerCustom
    {
        private Action _onComplete;
        private int _ticks;
        private int _count;
        private bool _nullAfterComplete = true;

        public void InitTimer(int ticks, Action onComplete, bool nullAfterComplete)
        {
            _ticks = ticks;
            _count = 0;
            _onComplete = onComplete;
            _nullAfterComplete = nullAfterComplete;
        }

        public void ProcessTimer()
        {
            if (_onComplete == null)
            {
                return;
            }
            _count++;
            if (_count < _ticks)
            {
                return;
            }
            _count = 0;
            Action act = _onComplete;
            if (_nullAfterComplete)
            {
                _onComplete = null;
            }
            act();
        }

        public void RemoveCustomAction(Action act)
        {
            _onComplete = (Action)Delegate.Remove(_onComplete, act);
        }
    }
}
