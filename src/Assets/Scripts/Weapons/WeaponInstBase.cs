/*
 * Base for weapon objects spawned from a WeaponInstDescriptior, whose subclasses react to hits
 * through CollisionImpulse. Create loads the prefab named by the descriptor's Path, attaches a
 * collision listener and builds the object's Weapon from the descriptor's DamageType. It also
 * registers UpdateClipObject for fixed-frame updates, which run pending timers and then re-sort
 * the Clip's Z. Destruct removes that registration, drops timers and tasks, and destroys the Clip.
 */
using System.Collections.Generic;
using Assets.Scripts.Core;
using Assets.Scripts.Core.FrameManager;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.TaskManager;
using Assets.Scripts.Npc;
using UnityEngine;

namespace Assets.Scripts.Weapons
{
    public abstract class WeaponInstBase
    {
        public GameObject Clip;

        protected WeaponInstDescriptior instData;
        protected WeaponInstCollisionListener CollisionListenerComp;

        /// <summary>
        /// Called by WeaponInstCollisionListener when the Clip collides, once that listener has
        /// been given this instance through Init.
        /// </summary>
        public abstract void CollisionImpulse(Collision coll);
        List<TimerCustom> _timerList = new List<TimerCustom>();

        protected TaskExecutor TaskManager = new TaskExecutor();	

        /// <summary>
        /// Placeholder until Create replaces it; masks added before Create go to this placeholder
        /// and are lost.
        /// </summary>
        protected Weapon WeaponDamage = new Weapon(Weapon.WeaponTypeE.Fist);

        bool _updateZindex = true;		

        bool _isDestructed = false;

        public virtual void Create(WeaponInstDescriptior instDescriptor)
        {
            instData = instDescriptor;
            // Path is an enum, so the string uses its name, e.g. "Weapons/WaterSlickInst".
            Clip = GOManager.LoadFromResources("Weapons/" + instDescriptor.Path);

            // On a failed load nothing else is set up: no listener, no frame update, and
            // WeaponDamage stays the Fist placeholder.
            if(Clip == null)
            {
                Debug.Log("Clip is null: Weapons/" + instDescriptor.Path);
                return;
            }
            CollisionListenerComp = Clip.AddComponent<WeaponInstCollisionListener>();
            WeaponDamage = new Weapon(instData.DamageType);
            FrameCreator.AddFixed(UpdateClipObject);
        }

        public virtual void AddMaskToWeapon(List<int> maskList)
        {
            WeaponDamage.MaskId.AddRange(maskList);
        }

        void UpdateClipObject()
        {
            for (int i = 0; i < _timerList.Count; i++)
            {
                _timerList[i].ProcessTimer();
                // A timer callback may call Destruct, which clears _timerList and nulls Clip.
                // Breaking here and returning below keep the loop off the cleared list and away
                // from the null Clip.
                if (_isDestructed)
                    break;
            }

            if(_isDestructed)
            {
                return;
            }

            if (_updateZindex)
            {
                float zIndex = GOManager.FixZIndex(Clip.transform);
                GOManager.SetZ(Clip, zIndex);
            }
        }

        /// <summary>
        /// Timers are advanced only by UpdateClipObject, so one added before Create registers that
        /// update does not tick until then.
        /// </summary>
        public void AddTimer(int cnt, System.Action onComplete, bool nullAfterComplete = true)
        {
            TimerCustom timer = new TimerCustom();
            timer.InitTimer(cnt, onComplete, nullAfterComplete);
            _timerList.Add(timer);
        }

        public void DeleteTimers()
        {
            _timerList.Clear();
        }
    

    
        public virtual void Destruct()
        {
            // Unregistering first stops further fixed updates. Setting _isDestructed lets a
            // Destruct called from inside a timer end the running loop.
            FrameCreator.RemoveFixed(UpdateClipObject);
            DeleteTimers();
            TaskManager.Clean();
            TaskManager.Destruct();
            Object.Destroy(Clip);
            _isDestructed = true;
            Clip = null;
        }
    }
}
