/*
 * Holds the flags and references that describe an NPC's current state. Identity and role data sit
 * in plain public fields, while most changing conditions sit behind properties. Most property
 * setters compare the new value with the stored one and, only on a real change, store it and set
 * the public NeedUpdate flag. Code reading NeedUpdate can therefore tell that a tracked value
 * moved, and nothing in this class clears the flag again. IsUndead, IsHibernated, CanUseTraps,
 * CanCarryBodyUndetected, Invisible and CanCarryBody store changes without setting the flag.
 */
using System.Collections.Generic;
using Assets.Scripts.Weapons;
using Assets.Scripts.Controllers.Game;
using UnityEngine;

namespace Assets.Scripts.Npc
{
    public class NpcStatusData
    {
        /// <summary>
        /// The explicit values 0–3 fix the stored numbers. Because No is 0, an unassigned Gender
        /// field reads as No.
        /// </summary>
        public enum GenderE
        {
            No = 0,
            Male = 1,
            Female = 2,
            Creature = 3
        }
        /// <summary>
        /// Common is 0, but the PlayerType field below starts as Policeman rather than at the enum
        /// default.
        /// </summary>
        public enum PlayerTypeE
        {
            Common = 0,
            Policeman,
            Ninja,
            Girl,
            Woodman
        }
        /// <summary>
        /// Public fields like this one can be written without setting NeedUpdate, so changing them
        /// is not tracked.
        /// </summary>
        public NpcAiController.NpcAiTypeE NpcAiType = NpcAiController.NpcAiTypeE.Normal;
        /// <summary>
        /// Starts false and is set to true by the change-tracking setters below. This class never
        /// sets it back to false.
        /// </summary>
        public  bool NeedUpdate = false;
        /// <summary>
        /// Defaults: suspicion may change, the NPC can be killed, speed is unscaled, and using
        /// traps and carrying bodies are allowed.
        /// </summary>
        private bool _canModifySusp = true;
        private bool _isKillable=true;
        private float _speedMultiplier=1;
        private bool _canUseTraps=true;
        private bool _canCarryBody=true;

        public PlayerTypeE PlayerType = PlayerTypeE.Policeman;

        /// <summary>
        /// Plain public flags; writing to any of these leaves NeedUpdate as it is.
        /// </summary>
        public bool KilledWithAccident=false;
        public bool IsStunable=true;

        public bool IsStatic=false;

        public bool IsCop=false;
        public bool IsSWAT = false;
        public bool IsDoctor=false;
        public bool IsMario=false;
        public bool IsSpecial=false;
        public bool IsSwatTarget=false;
        public bool IsPlayer=false;
        public bool IsFlipped=false;
        public bool IsMerchant=false;
        public bool IsBodyguard = false;
        /// <summary>
        /// Both lists are created per instance, so each NPC holds its own copy of these names and
        /// changes to one NPC's list do not affect another's.
        /// </summary>
        public List<string> FemaleList = new List<string>{"Chik", "Drummer", "Nude", "Pamela"};
        public List<string> Creature = new List<string>{"Bear","Cock","Hen"};

        public bool AggressiveToDance = false;
        public bool CanReactToDance = true;

        /// <summary>
        /// Starts null, while the spotted-body and blood lists start empty rather than null, so
        /// callers can iterate them without a null check.
        /// </summary>
        public NpcBase SpotedKiller=null;
        public List<NpcBase> SpotedBodyList = new List<NpcBase>();
        public List<int> SpotedBloodInstancesList = new List<int>();

        /// <summary>
        /// Empty by default, meaning no weapon type is listed.
        /// </summary>
        public List<Weapon.WeaponTypeE> WeaponImmuneList = new List<Weapon.WeaponTypeE>();

        public GenderE Gender;

        /// <summary>
        /// Backing fields. Most are reached only through the properties below, whose setters decide
        /// when NeedUpdate is set.
        /// </summary>
        private int _suspVal;
        private float _massacreTimeVal;
        private bool _isExhausted;
        private bool _isMassacreMode = false;
        private bool _isBusyWithTask;
        private bool _showSuspSign;
        private bool _isDead;
        private bool _isCovered;
        private bool _underInvestigation;
        private bool _isAlerted;
        private bool _isArrested;
        private bool _isCallingCops;
        private bool _canSearchBodies;
        private bool _isStuned;
        private bool _isReportedToCops;
        private bool _isWitnessSign;
        private bool _isDrunkSleep=false;

        /// <summary>
        /// Null means no body is carried. CarriedBody compares this field by reference.
        /// </summary>
        private NpcBase _carriedBody = null;

        private bool _underSurveillance;
        private bool _isTarget;

        /// <summary>
        /// Backs the CarryingNpc property and is null when no NPC is set.
        /// </summary>
        private NpcBase _isCarried = null;

        private bool _playerInRange;
        private bool _showPickSign;
        private bool _isHandcuffs;
        private bool _isCreature;
        private bool _inLove;
        private bool _isPoisoned;
        private bool _isSpecialDead;
        private bool _canCarryBodyUndetected;
        private bool _invisible;
        private int _stayInvisible;
        private bool _isPanic;
        private bool _isSprinting;
        private bool _isBlinded;
        private bool _nearWall;
        private bool _isDrowing;

        private bool _isZombie;
        private bool _isUndead;
        private bool _isHibernated;

        private bool _isDisintigratable;

        /// <summary>
        /// Unlike IsZombie, a change here is stored without setting NeedUpdate.
        /// </summary>
        public bool IsUndead
        {
            get { return this._isUndead; }
            set
            {
                if (this._isUndead != value)
                {
                    this._isUndead = value;
                    
                }

            }
        }

        /// <summary>
        /// Only a real change sets NeedUpdate. Writing the current value again does nothing, so
        /// repeated writes of the same state do not mark the status as changed.
        /// </summary>
        public bool IsZombie
        {
            get { return this._isZombie; }
            set
            {
                if (this._isZombie != value)
                {
                    this._isZombie = value;
                    this.NeedUpdate = true;
                }

            }
        }

        /// <summary>
        /// Stored without touching NeedUpdate, in the same way as IsUndead.
        /// </summary>
        public bool IsHibernated
        {
            get { return _isHibernated; }
            set
            {
                if (_isHibernated != value)
                {
                    _isHibernated = value;
                }

            }
        }



        /// <summary>
        /// Independent of the sprint and exhausted charges in NpcParamsData; setting this flag does
        /// not change those values.
        /// </summary>
        public bool IsExhausted
        {
            get { return this._isExhausted; }
            set
            {
                if (this._isExhausted != value)
                {
                    this._isExhausted = value;
                    this.NeedUpdate = true;
                }

            }
        }

        /// <summary>
        /// Stored apart from MassacreTimeVal; changing one does not change the other.
        /// </summary>
        public bool IsMassacreMode
        {
            get { return this._isMassacreMode; }
            set
            {
                if (this._isMassacreMode != value)
                {
                    this._isMassacreMode = value;
                    this.NeedUpdate = true;
                }

            }
        }

        public bool IsDisintigratable
        {
            get { return _isDisintigratable; }
            set
            {
                if (_isDisintigratable != value)
                {
                    _isDisintigratable = value;
                    this.NeedUpdate = true;
                }

            }
        }

        public bool IsSprinting
        {
            get { return this._isSprinting; }
            set
            {
                if (this._isSprinting != value)
                {
                    this._isSprinting = value;
                    this.NeedUpdate = true;
                }

            }
        }

        /// <summary>
        /// Only stores the flag. The SuspVal setter does not read it, so suspicion can still be
        /// written while this is false.
        /// </summary>
        public bool CanModifySusp
        {
            get { return this._canModifySusp; }
            set
            {
                if (value != this._canModifySusp)
                {
                    this._canModifySusp = value;
                    this.NeedUpdate = true;
                }
            }
        }

        /// <summary>
        /// Uses an exact float comparison, so any nonzero difference counts as a change and sets
        /// NeedUpdate; reassigning the same value does not.
        /// </summary>
        public float SpeedMultiplier
        {
            get { return this._speedMultiplier; }
            set
            {
                if (value != this._speedMultiplier)
                {
                    this._speedMultiplier = value;
                    this.NeedUpdate = true;
                }

            }
        }

        public bool IsDrunkSleep
        {
            get { return this._isDrunkSleep; }
            set
            {
                if (value != this._isDrunkSleep)
                {
                    this._isDrunkSleep = value;
                    this.NeedUpdate = true;
                }
            }
        }

        public bool IsPanic
        {
            get { return this._isPanic; }
            set
            {
                if (value != this._isPanic)
                {
                    this._isPanic = value;
                    this.NeedUpdate = true;
                }
            }
        }

        public bool IsBlinded
        {
            get { return this._isBlinded; }
            set
            {
                if (value != this._isBlinded)
                {
                    this._isBlinded = value;
                    this.NeedUpdate = true;
                }
            }
        }

        public bool NearWall
        {
            get { return this._nearWall; }
            set
            {
                if (value != this._nearWall)
                {
                    this._nearWall = value;
                    this.NeedUpdate = true;
                }
            }
        }

        /// <summary>
        /// A float that is compared exactly. A caller writing a new value on each call sets
        /// NeedUpdate on every call.
        /// </summary>
        public float MassacreTimeVal
        {
            get { return this._massacreTimeVal; }
            set
            {
                if (this._massacreTimeVal != value)
                {
                    this._massacreTimeVal = value;
                    this.NeedUpdate = true;
                }

            }
        }

        /// <summary>
        /// Stored without clamping: any int that differs from the current value is kept as given
        /// and sets NeedUpdate.
        /// </summary>
        public int SuspVal
        {
            get { return this._suspVal; }
            set
            {
                if (this._suspVal != value)
                {
                    this._suspVal = value;
                    this.NeedUpdate = true;
                }

            }
        }

        public bool IsHandcuffs
        {
            get { return this._isHandcuffs; }
            set
            {
                if (this._isHandcuffs != value)
                {
                    this._isHandcuffs = value;
                    this.NeedUpdate = true;
                }
            }
        }

        public  bool IsBusyWithTask
        {
            get { return this._isBusyWithTask; }
            set
            {
                if (this._isBusyWithTask != value)
                {
                    this._isBusyWithTask = value;
                    this.NeedUpdate = true;
                }

            }
        }

        public  bool ShowSuspSign
        {
            get { return this._showSuspSign; }
            set
            {
                if (this._showSuspSign != value)
                {
                    this._showSuspSign = value;
                    this.NeedUpdate = true;
                }

            }
        }

        public  bool ShowPickSign
        {
            get { return this._showPickSign; }
            set
            {
                if (this._showPickSign != value)
                {
                    this._showPickSign = value;
                    this.NeedUpdate = true;
                }

            }
        }

        public bool PlayerInRange
        {
            get { return this._playerInRange; }
            set
            {
                if (this._playerInRange != value)
                {

                    this._playerInRange = value;
                    this.NeedUpdate = true;

                }

            }
        }

        /// <summary>
        /// Stored separately from IsDead; setting either does not change the other.
        /// </summary>
        public bool IsKillable
        {
            get { return this._isKillable; }
            set
            {
                if (this._isKillable != value)
                {
                    this._isKillable = value;
                    this.NeedUpdate = true;
                }
            }
        }

        /// <summary>
        /// Setting this does not touch IsSpecialDead or KilledWithAccident, which are tracked
        /// separately.
        /// </summary>
        public bool IsDead
        {
            get { return this._isDead; }
            set
            {
                if (this._isDead != value)
                {

                    this._isDead = value;
                    this.NeedUpdate = true;

                }

            }
        }

        public bool IsCovered
        {
            get { return this._isCovered; }
            set
            {
                if (this._isCovered != value)
                {

                    this._isCovered = value;
                    this.NeedUpdate = true;

                }

            }
        }

        public  bool IsAlerted
        {
            get { return this._isAlerted; }
            set
            {
                if (this._isAlerted != value)
                {
                    this._isAlerted = value;
                    this.NeedUpdate = true;
                }

            }
        }



        public  bool UnderInvestigation
        {
            get { return this._underInvestigation; }
            set
            {
                if (this._underInvestigation != value)
                {
                    this._underInvestigation = value;
                    this.NeedUpdate = true;
                }

            }
        }

        /// <summary>
        /// Independent of IsHandcuffs; setting one property leaves the other as it was.
        /// </summary>
        public bool IsArrested
        {
            get { return this._isArrested; }
            set
            {
                if (this._isArrested != value)
                {
                    this._isArrested = value;
                    this.NeedUpdate = true;
                }

            }
        }

       public  bool IsCallingCops
        {
            get { return this._isCallingCops; }
            set
            {
                if (this._isCallingCops != value)
                {

                    this._isCallingCops = value;
                    this.NeedUpdate = true;

                }

            }
        }

       public  bool CanSearchBodies
        {
            get { return this._canSearchBodies; }
            set
            {
                if (this._canSearchBodies != value)
                {
                    this._canSearchBodies = value;
                    this.NeedUpdate = true;
                }
            }
        }

       /// <summary>
       /// Stun state is tracked apart from the IsStunable field, and this setter stores true even
       /// when IsStunable is false.
       /// </summary>
       public  bool IsStuned
       {
           get { return this._isStuned; }
           set
           {
               if (this._isStuned != value)
               {

                   this._isStuned = value;
                   this.NeedUpdate = true;

               }

           }
       }

       public  bool IsReportedToCops
       {
           get { return this._isReportedToCops; }
           set
           {
               if (this._isReportedToCops != value)
               {
                   this._isReportedToCops = value;
                   this.NeedUpdate = true;

               }

           }
       }

       /// <summary>
       /// Compared by reference. Assigning a different NpcBase, or null, sets NeedUpdate, while
       /// reassigning the same instance does not.
       /// </summary>
       public NpcBase CarryingNpc
       {
           get { return this._isCarried; }
           set
           {
               if (this._isCarried != value)
               {
                   this._isCarried = value;
                   this.NeedUpdate = true;

               }

           }
       }

       public bool IsTarget
       {
           get { return this._isTarget; }
           set
           {
               if (this._isTarget != value)
               {
                   this._isTarget = value;
                   this.NeedUpdate = true;


               }

           }
       }

       public  bool IsWitnessSign
       {
           get { return this._isWitnessSign; }
           set
           {
               if (this._isWitnessSign != value)
               {
                   this._isWitnessSign = value;
                   this.NeedUpdate = true;
               }

           }
       }

       public bool UnderSurveillance
       {
           get { return this._underSurveillance; }
           set
           {
               if (this._underSurveillance != value)
               {
                   this._underSurveillance = value;
                   this.NeedUpdate = true;

               }

           }
       }

       /// <summary>
       /// Uses the same reference rule as CarryingNpc, so going from a carried body back to null
       /// counts as a change.
       /// </summary>
       public NpcBase CarriedBody
       {
           get { return this._carriedBody; }
           set
           {
               if (this._carriedBody != value)
               {
                   this._carriedBody = value;
                   this.NeedUpdate = true;


               }

           }
       }

       /// <summary>
       /// Stored apart from Gender and the Creature name list; setting it changes neither.
       /// </summary>
       public bool IsCreature
       {
           get { return this._isCreature; }
           set
           {
               if (this._isCreature != value)
               {
                   this._isCreature = value;
                   this.NeedUpdate = true;
               }
           }
       }

       public bool InLove
       {
           get { return this._inLove; }
           set
           {
               if (this._inLove != value)
               {
                   this._inLove = value;
                   this.NeedUpdate = true;
               }
           }
       }

       public bool IsDrowing
       {
           get { return this._isDrowing; }
           set
           {
               if (this._isDrowing != value)
               {
                   this._isDrowing = value;
                   this.NeedUpdate = true;
               }
           }
       }

       public bool IsPoisoned
       {
           get { return this._isPoisoned; }
           set
           {
               if (this._isPoisoned != value)
               {
                   this._isPoisoned = value;
                   this.NeedUpdate = true;
               }
           }
       }

       /// <summary>
       /// Tracked apart from IsDead, so a caller that needs both states set must set each property.
       /// </summary>
       public bool IsSpecialDead
       {
           get { return this._isSpecialDead; }
           set
           {
               if (this._isSpecialDead != value)
               {
                   this._isSpecialDead = value;
                   this.NeedUpdate = true;
               }
           }
       }

       /// <summary>
       /// This property and the three after it store changes without setting NeedUpdate.
       /// </summary>
       public bool CanUseTraps
       {
           get { return this._canUseTraps; }
           set
           {
               if (this._canUseTraps != value)
               {
                   this._canUseTraps = value;
               }
           }
       }

       public bool CanCarryBodyUndetected
       {
           get { return this._canCarryBodyUndetected; }
           set
           {
               if (this._canCarryBodyUndetected != value)
               {
                   this._canCarryBodyUndetected = value;
               }
           }
       }

       public bool Invisible
       {
           get { return this._invisible; }
           set
           {
               if (this._invisible != value)
               {
                   this._invisible = value;
               }
           }
       }

       public bool CanCarryBody
       {
           get { return this._canCarryBody; }
           set
           {
               if (this._canCarryBody != value)
               {
                   this._canCarryBody = value;
               }
           }
       }
    }
}
