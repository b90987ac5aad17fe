using Assets.Scripts.Npc;
using Assets.Scripts.Weapons;

namespace Assets.Scripts.Controllers.Npc
{
    /// <summary>
    /// One effect on one NPC and its state. StatusEffectController starts, ticks and ends it; the
    /// NPC keeps it in its StatusEffectsList while it lasts.
    /// </summary>
    public class StatusEffectData
    {
        public enum EffectTidE
        {
            Alerted,
            Blind,
            Drown,
            Invisible,
            MassacreMode,
            MaxSuspicious,
            MeleeWeaponsImmune,
            Overweighten,
            Poisoned,
            SawTouch,
            SprintRecover,
            SprintRun,
            SprintSlowRecover
        }

        /// <summary>
        /// Duration of an effect that lasts until it is removed.
        /// </summary>
        public const int ENDLESS = -1;

        public readonly NpcBase Npc;
        public readonly EffectTidE Tid;

        private readonly int _duration;

        internal int TicksLeft;
        internal int TickCount;
        internal bool IsRemovedInTurn;
        internal bool IsEnded;
        internal float SpeedModifier;
        internal float RadiusModifier;
        internal Weapon EffectWeapon;
        internal bool IsExhausting;
        internal bool IsGettingUp;

        public StatusEffectData(NpcBase npc, EffectTidE tid)
        {
            Npc = npc;
            Tid = tid;
            _duration = GetDuration(tid);
            TicksLeft = _duration;
        }

        /// <summary>
        /// Starts the duration again from its full length.
        /// </summary>
        public void RefreshDuration()
        {
            TicksLeft = _duration;
        }

        /// <summary>
        /// One fixed frame of the duration; true when it has run out.
        /// </summary>
        internal bool CountDown()
        {
            if (_duration == ENDLESS)
            {
                return false;
            }
            TicksLeft--;
            return TicksLeft <= 0;
        }

        /// <summary>
        /// Durations in fixed frames (60 a second). The sprint effects last one frame: the player's
        /// controller adds them again on every frame of standing, walking or sprinting.
        /// </summary>
        private static int GetDuration(EffectTidE tid)
        {
            switch (tid)
            {
                case EffectTidE.Alerted:
                    return 600;
                case EffectTidE.Blind:
                    return 300;
                case EffectTidE.Drown:
                    return 300;
                case EffectTidE.Invisible:
                    return 90;
                case EffectTidE.MassacreMode:
                    return 900;
                case EffectTidE.MaxSuspicious:
                    return 900;
                case EffectTidE.Poisoned:
                    return 600;
                case EffectTidE.SprintRecover:
                case EffectTidE.SprintRun:
                case EffectTidE.SprintSlowRecover:
                    return 1;
            }
            return ENDLESS;
        }
    }
}
