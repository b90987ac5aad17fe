/*
 * Holds an NPC's movement and perception tuning plus its chase bookkeeping. Speeds are stored as
 * base values and scaled by 65 while the NPC is the player's character controller during active
 * play. The result is then multiplied by an additive effect modifier, which ResetEffects returns
 * to 1. A chase is armed with SetChaseTimer and/or SetChaseDistance and advanced by calling the
 * static ProcessChase once per tick. ChaseFinished and ChaseCussessfull then report the outcome.
 * Sprint and exhausted charges stay clamped to 0–100, and both spot radii share one modifier.
 */
using Assets.Scripts.Controllers.Game;
using UnityEngine;

namespace Assets.Scripts.Npc
{
    public class NpcParamsData
    {
        /// <summary>
        /// No is 1, so the others run from 2 to 5. GetSpeedByTid maps No to speed 0.
        /// </summary>
        public enum SpeedE
        {
            No=1,
            Walk,
            Run,
            RunToPhone,
            Slow
        }

        /// <summary>
        /// Base detection ranges, both read through _spotBodyKillerRadiusModifier.
        /// </summary>
        private float SpotBodiesRadius = 75;
        private float SpotKillerRadius = 75;
        public bool IsCharController = false;
        
        public int SearchUseObjectRadius=15;

        /// <summary>
        /// The modifiers are additive: effects add deltas and ResetEffects restores 1. For example,
        /// two +0.25 effects give 1.5.
        /// </summary>
        private float _speedModifier = 1;
        private float _spotBodyKillerRadiusModifier = 1;
        private float _slowSpeed = 0.4f;
        private float _normalSpeed = 0.6f;
        private float _runSpeed = 1f;
        private float _runToPhoneSpeed = 1.2f;

        private float _sprintCharge = 100;
        /// <summary>
        /// Applied by ConvertToCharController; a walk speed of 0.6 becomes 39.
        /// </summary>
        private float _charControllerMultiply = 65f;

        private bool _affectedOnCounter = false;

        private Vector2 _lastForceVec = new Vector2(1,0);
        private SpeedE _currSpeedType = SpeedE.No;

        /// <summary>
        /// Ticks left in a timer chase. ProcessChase lowers it by one per call and never takes it
        /// below 0.
        /// </summary>
        protected int ChaseTimerCounter = 0;

        protected int DanceWatchCount=0;

        protected float DistanceToChaseTarget = 0;
        /// <summary>
        /// A distance chase ends as a success once the target is at or within this distance.
        /// </summary>
        protected int StopChaseDistance = 0;
        protected bool IsChaseFinished=false;
        protected bool IsChaseSuccessful = false;

        protected bool IsTimerChase = false;
        protected bool IsDistanceChase = false;

        private float _exhaustedCharge=0;

        /// <summary>
        /// Counted per NPC, and a null npc is ignored. The third watch, when the count reaches 3,
        /// sets AggressiveToDance, and later calls set it again.
        /// </summary>
        public static void IncreaseDanceWatchCnt(NpcBase npc)
        {
            if (npc == null) return;

            npc.ParamsData.DanceWatchCount++;
            if (npc.ParamsData.DanceWatchCount >= 3)
                npc.StatusData.AggressiveToDance = true;
        }

        public void SetAffectedOnCounter(bool state)
        {
            _affectedOnCounter = state;
        }

        public bool GetAffectedOnCounter()
        {
            return _affectedOnCounter;
        }

        public float GetSprintCharge()
        {
            return _sprintCharge;
        }

        public float GetExhaustedCharge()
        {
            return _exhaustedCharge;
        }

        /// <summary>
        /// Adds a signed delta and clamps the result, e.g. 95 + 10 yields 100 and 5 - 10 yields 0.
        /// The clamped value is returned.
        /// </summary>
        public float ChangeExhaustedCharge(float val)
        {
            _exhaustedCharge += val;
            _exhaustedCharge = Mathf.Clamp(_exhaustedCharge, 0, 100); 
            return _exhaustedCharge;
        }

        public float ChangeSprintCharge(float val)
        {
            _sprintCharge += val;
            _sprintCharge = Mathf.Clamp(_sprintCharge, 0, 100);
            return _sprintCharge;
        }

        public int GetDanceWatchCnt()
        {
            return DanceWatchCount;
        }

        public Vector2 GetLastForce()
        {
            return _lastForceVec;
        }

        /// <summary>
        /// Only the direction is stored, e.g. (3, 4) is kept as (0.6, 0.8).
        /// </summary>
        public void SetLastForce(Vector2 force)
        {
            _lastForceVec = force.normalized;
        }

        public void ResetEffects()
        {
            _speedModifier = 1;
            _spotBodyKillerRadiusModifier = 1;
        }

        /// <summary>
        /// A positive count arms timer mode, and zero or less disables it. Unlike SetChaseDistance,
        /// this leaves IsChaseSuccessful as it was.
        /// </summary>
        public  void SetChaseTimer(int cnt)
        {
            IsChaseFinished = false;
            IsTimerChase = cnt > 0;
            ChaseTimerCounter = cnt;
        }

        /// <summary>
        /// A positive distance arms distance mode. Both modes can be armed at once, and whichever
        /// condition is met first finishes the chase.
        /// </summary>
        public void SetChaseDistance(int dist)
        {
            IsChaseFinished = false;
            IsChaseSuccessful = false;
            IsDistanceChase = dist > 0;
            StopChaseDistance = dist;
        }

        /// <summary>
        /// Example: after SetChaseTimer(3), the counter goes 2, 1, 0 over three calls and the third
        /// call marks the chase finished. If the target comes within StopChaseDistance sooner, the
        /// chase finishes earlier and is also marked successful.
        /// </summary>
        public static void ProcessChase(NpcBase npc)
        {
            if (npc.ParamsData.ChaseTimerCounter > 0)
                npc.ParamsData.ChaseTimerCounter--;

            if (npc.GetDynamicTarget() != null)
            {
                // Measured in 2D from the target to the NPC's Clip transform.
                npc.ParamsData.DistanceToChaseTarget = Vector2.Distance(npc.GetDynamicTarget().transform.position,npc.GetNpcCompsData().Clip.transform.position);
            }
            else
                npc.ParamsData.DistanceToChaseTarget = 0;

            if (npc.ParamsData.IsTimerChase && npc.ParamsData.ChaseTimerCounter<=0)
                npc.ParamsData.IsChaseFinished = true;

            if (npc.ParamsData.IsDistanceChase && npc.ParamsData.DistanceToChaseTarget <=npc.ParamsData.StopChaseDistance)
            {
                npc.ParamsData.IsChaseFinished = true;
                npc.ParamsData.IsChaseSuccessful = true;
            }

            #region RESET CHASE

            // These checks run last, so a lost target or a chase with neither mode armed ends the
            // chase whatever the earlier checks found.
            if (npc.GetDynamicTarget() == null)
                npc.ParamsData.IsChaseFinished = true;

            if (!npc.ParamsData.IsDistanceChase && !npc.ParamsData.IsTimerChase)
                npc.ParamsData.IsChaseFinished = true;
            #endregion
        }

        public bool ChaseFinished()
        {
            return IsChaseFinished;
        }

        public bool ChaseCussessfull()
        {
            return this.IsChaseSuccessful;
        }

        public void AddSpeedModifierVal(float value)
        {
            _speedModifier += value;
        }

        public void AddBodyKillerRadiusVal(float value)
        {
            _spotBodyKillerRadiusModifier += value;
        }

        /// <summary>
        /// Scales only when IsCharController is set, the player can control and the game is not
        /// won; otherwise the base value passes through unchanged.
        /// </summary>
        private float ConvertToCharController(float value)
        {
            if (IsCharController && GameController.Instance.PlayerCanControll && !GameController.Instance.IsWinGame)
            {
                return value * _charControllerMultiply;
            }
            return value;
        }

        public float GetNormalSpeed()
        {
            // Scaling comes first, then the modifier. Under char control with a modifier of 1.5,
            // this gives 0.6 * 65 * 1.5 = 58.5.
            return (ConvertToCharController(_normalSpeed))*_speedModifier;
        }

        public float GetSlowSpeed()
        {
            return ConvertToCharController(_slowSpeed) * _speedModifier;
        }

        public float GetRunSpeed()
        {
            return ConvertToCharController(_runSpeed) * _speedModifier;
        }

        public float GetRunToPhoneSpeed()
        {
            return ConvertToCharController(_runToPhoneSpeed) * _speedModifier;
        }

        public float SetNormalSpeed(float value)
        {
            return _normalSpeed = value;
        }

        public float SetRunSpeed(float value)
        {
            return _runSpeed = value; 
        }

        public float SetRunToPhoneSpeed(float value)
        {
            return _runToPhoneSpeed = value;
        }

        /// <summary>
        /// Slow reads _slowSpeed, which has no setter in this class; any other type gives 0.
        /// </summary>
        public float GetSpeedByTid(SpeedE speedType)
        {
            if (speedType == SpeedE.Run)
                return GetRunSpeed();

            if (speedType == SpeedE.RunToPhone)
                return GetRunToPhoneSpeed();

            if (speedType == SpeedE.Walk)
                return GetNormalSpeed();

            if (speedType == SpeedE.Slow)
                return GetSlowSpeed();
            
            return 0f;
        }

        /// <summary>
        /// Only Run, RunToPhone and Walk are writable here, and Slow or No change nothing. The
        /// value is a base speed that the getters scale later.
        /// </summary>
        public void SetSpeedTid(float speed,SpeedE speedType)
        {
            if (speedType == SpeedE.Run)
                SetRunSpeed(speed);

            else if (speedType == SpeedE.RunToPhone)
                SetRunToPhoneSpeed(speed);

            else if (speedType == SpeedE.Walk)
                SetNormalSpeed(speed);

        }

        public SpeedE GetCurrSpeedType()
        {
            return _currSpeedType;
        }

        public float GetSpotBodiesRadius()
        {
            // Example: a modifier lowered by 0.5 gives 75 * 0.5 = 37.5.
            return (SpotBodiesRadius * _spotBodyKillerRadiusModifier);
        }

        public float GetSpotKillerRadius()
        {
            return (SpotKillerRadius *_spotBodyKillerRadiusModifier);
        }

        public void AddBlindEffect()
        {
        }
    }
}
