/*
 * An electrified floor pool spawned by DamageController.CreatePrefabInstance. Create excludes the
 * player through the weapon mask and schedules LaunchDamage, which calls back into
 * DamageController.PlayDamageInPosition at the pool's position. LaunchDamage also shows the flash,
 * starts the sound once and schedules RemoveTrap. RemoveTrap clears the timers, plays the Hide
 * animation and stops the sound.
 */
using UnityEngine;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Npc;

namespace Assets.Scripts.Weapons
{
    public class ElectrisityFloorPool : WeaponInstBase
    {
        tk2dSpriteAnimator electricity;
        tk2dSpriteAnimator flashAnim;
        float locaX;
        float locaY;
        /// <summary>
        /// Guards LaunchAudio so the looped sound starts at most once per pool.
        /// </summary>
        bool isAudio = false;
        public ElectrisityFloorPool()
        {
        }

        public override void Create(WeaponInstDescriptior inst)
        {
            base.Create(inst);
            // Adds the id from GetPlayerId to the mask list that DamageController checks against
            // victims.
            this.WeaponDamage.MaskId.Add(NpcController.GetPlayerId());
            electricity = Clip.GetComponent<tk2dSpriteAnimator>();
            flashAnim = GOManager.GetChildByName(electricity.gameObject, "Flash").GetComponent<tk2dSpriteAnimator>();
            electricity.gameObject.SetActive(true);
            GOManager.SetParent(Clip, electricity.gameObject);
            GOManager.SetZ(electricity.gameObject, -0.001F);
            AddTimer(15, LaunchDamage, false);
        }

        private void LaunchDamage()
        {

            // After three victims the pool removes itself instead of dealing damage again.
            if (WeaponDamage.VictimsCount < 3)
            {
                DamageController.PlayDamageInPosition(Clip.transform.position, WeaponDamage, null);
            }
            else
            {
                RemoveTrap();
                return;
            }

            flashAnim.gameObject.SetActive(true);
            flashAnim.Play();
            AddTimer(300, RemoveTrap, true);
            LaunchAudio();
        }

        public override void CollisionImpulse(Collision collision)
        {
            // Do nothing
        }

        private void LaunchAudio()
        {
            if (isAudio)
            {
                return;
            }

            isAudio = true;
            NpcBase player = NpcController.GetPlayer();
            // The sound starts only if the player exists and is within 100 units of the pool;
            // otherwise isAudio is already set, so it never starts.
            if (player != null && player.GetNpcCompsData().Clip != null && 
                Vector3.Distance(player.GetNpcCompsData().Clip.transform.position, Clip.transform.position) < 100)
            {
                AudioController.Instance.PlayAudio(AudioController.Instance.S_ELECTRICITY, AudioController.ChannelTypeE.Effects, true);
                AudioController.Instance.SetSoundProps(AudioController.Instance.S_ELECTRICITY, Clip.transform.position, 150f, 50f);
            }
        }

        private void RemoveTrap()
        {
            flashAnim.gameObject.SetActive(false);
            flashAnim.Stop();
            // Deleting the timers keeps any pending LaunchDamage or RemoveTrap from running after
            // removal.
            DeleteTimers();
            electricity.Play("Hide");
            AudioController.Instance.StopAudio(AudioController.Instance.S_ELECTRICITY);
        }

    }
}
