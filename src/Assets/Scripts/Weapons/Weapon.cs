/*
 * Describes one weapon or damage source as a bundle of public tuning fields. The constructor fills
 * them for the chosen WeaponTypeE through an if-else chain over the type. Any field a branch does
 * not set keeps its declared default. HeckFallIn has no branch, so it ends up as a Stun weapon
 * with StunTime 0, Radius 0 and the knife sound. Four types also put a WeaponInstDescriptior into
 * InstList, and WeaponInstBase.Create later turns it into a spawned object with its own Weapon,
 * built from the descriptor's DamageType. Destruct empties the three lists the instance owns.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Npc;
using UnityEngine;
namespace Assets.Scripts.Weapons
{
    public class Weapon
    {
        /// <summary>
        /// Set once from the constructor argument; every other field's starting value depends on
        /// it.
        /// </summary>
        public WeaponTypeE WeaponType;
        /// <summary>
        /// No is chosen by KillElectricWithWaterSpot, HideBody, ThrowGrenade and
        /// ThrowGrenadeSmokeNinja; Smoke only by BlindingSmoke; every other branch picks Stun or
        /// Damage.
        /// </summary>
        public enum DamageTypeE {No, Stun, Damage, Smoke}
        public enum ReachTypeE {Melee, AreaSplash}
        /// <summary>
        /// This default Stun applies to any type whose branch does not set DamageType.
        /// </summary>
        public DamageTypeE DamageType = DamageTypeE.Stun;
        /// <summary>
        /// Branches use 1000 for Knife, Sword, Saw and SingleMeeleSpecial and 100 for the other
        /// Damage types; Stun and No types leave it at 0.
        /// </summary>
        public int DamageVal = 0;
        /// <summary>
        /// ThrowGrenade and KillElectricWithWaterSpot leave this at 0; the largest value set is
        /// 120, for GasExplosion and ThrowGrenadeSmokeNinja.
        /// </summary>
        public int Radius = 0;
        /// <summary>
        /// The default 512 is bit 9 alone, while most branches assign 2048 + 512 + 4096 = 6656,
        /// adding bits 11 and 12. Knife, StunBaton, GirlStunAttack, Fist, Sword and Saw keep 512.
        /// </summary>
        public int LayerMaskParams = 512;
        /// <summary>
        /// Filled through WeaponInstBase.AddMaskToWeapon and emptied by Destruct; nothing in this
        /// class reads it.
        /// </summary>
        public List<int> MaskId = new List<int>();
        /// <summary>
        /// Set by the Stun branches, from 350 for Fist up to 36000 for HibernationAttack; Knife
        /// also sets 400 even though it is a Damage weapon.
        /// </summary>
        public int StunTime = 0;
        /// <summary>
        /// VictimsCount, VictimsDifferenceCount and KilledCount start at zero and are not changed
        /// by this class.
        /// </summary>
        public int VictimsCount = 0;

        public int VictimsDifferenceCount = 0;

        public int KilledCount = 0;

        /// <summary>
        /// Only the Saw branch sets this, to 30.
        /// </summary>
        public int
            PercentToHideBody =
                0;

        /// <summary>
        /// Never assigned by this class; starts as null.
        /// </summary>
        public NpcBase LastVictim;
        /// <summary>
        /// Turned on by the area and environment types such as TreeFall, the slicks, explosions and
        /// GroupStunning. Melee types and the KillAndHideBody, Inflict, Fire, Acid, Horse and
        /// Hibernation branches set it or leave it false.
        /// </summary>
        public bool CheckRaytrace = false;
        /// <summary>
        /// True for the environmental kill types, SingleMeeleSpecial and both grenade types. Knife,
        /// Fist, Sword, Saw, the stun melee types, the stun slicks, GroupStunning and
        /// HibernationAttack leave it false.
        /// </summary>
        public bool AccidentalKill = false;
        /// <summary>
        /// Only Saw sets this.
        /// </summary>
        public bool BloodSplash = false;
        /// <summary>
        /// Defaults to true; area types set it false, and Sword is the one melee type that clears
        /// it.
        /// </summary>
        public bool SingleTarget = true;
        /// <summary>
        /// The constructor compares these values one by one, so their order does not matter there.
        /// Knife, the first value, is what an unset field of this type holds.
        /// </summary>
        public enum WeaponTypeE
        {
            Knife,
            Fist,
            StunBaton,
            OilSlick,
            TreeFall,
            GasExplosion,
            Bookshelf,
            StunWithWaterSpot,
            KillElectricWithWaterSpot,
            StunningSlick,
            KillingSlick,
            HeckFallIn,
            KillAndHideBody,
            HideBody,
            FireBarrelExplosion,
            BombExplosion,
            InflictDamage,
            KillAndHideBodyAfterFallAndCarriedBody,
            KillingHorse,
            InflictDamageAccidentReportedCovered,
            GroupStunning,
            Sword,
            SingleMeeleSpecial,
            ThrowGrenade,
            ThrowGrenadeSmokeNinja,
            FireInRooms,
            BlindingSmoke,
            AcidSmoke,
            GirlStunAttack,
            Saw,
            HibernationAttack,
            TankFire,
        }

        /// <summary>
        /// This initializer runs before the constructor body on every construction, so
        /// AudioController.Instance must be usable whenever any Weapon is made, including the
        /// placeholder in WeaponInstBase; branches then overwrite it.
        /// </summary>
        public string[] SoundString = AudioController.Instance.S_KNIFE1;

        /// <summary>
        /// Never assigned in this class, so it stays Melee, the enum's first value.
        /// </summary>
        public ReachTypeE ReachType;

        /// <summary>
        /// These names double as resource names: WeaponInstBase.Create loads "Weapons/" plus the
        /// value's name, e.g. "Weapons/GrenadeInst".
        /// </summary>
        public enum WeaponInstPathE
        {
            OilSlickInst,
            WaterSlickInst,
            ElectricitySlickInst,
            GrenadeInst,
            SmokeGrenadeInst,
        }

        /// <summary>
        /// Set by WeaponInstDescriptior.ConstructInst; WaterSlickInst keeps the default Classic.
        /// </summary>
        public enum WeaponInstBehaviourE
        {
            Classic,
            WaterSlickWithElectricity,
            ThrowableObject,
        }

        /// <summary>
        /// Non-empty only for StunWithWaterSpot, KillElectricWithWaterSpot, ThrowGrenade and
        /// ThrowGrenadeSmokeNinja, each of which adds exactly one descriptor.
        /// </summary>
        public List<WeaponInstDescriptior> InstList = new List<WeaponInstDescriptior>();

        /// <summary>
        /// Callbacks are stored here by other code; this class only clears them in Destruct.
        /// </summary>
        public List<Action> OnKillList = new List<Action>();

        /// <summary>
        /// Holds the descriptor most recently added to InstList; stays null for types that add
        /// none.
        /// </summary>
        WeaponInstDescriptior instDescriptior;

        Vector2 instPostitionModificator = Vector2.zero;

        /// <summary>
        /// The parameter default new Vector2() is (0, 0), the same as Vector2.zero.
        /// </summary>
        public Weapon(WeaponTypeE weaponType, Vector2 instPostitionModificator = new Vector2())
        {
            WeaponType = weaponType;
            this.instPostitionModificator = instPostitionModificator;
            // The chain stops at the first match, so each type runs exactly one branch, or none
            // for HeckFallIn; a new enum value needs its own branch or gets the field defaults.
            if (weaponType == WeaponTypeE.Knife)
            {
                DamageType = DamageTypeE.Damage;
                DamageVal = 1000;
                StunTime = 400;
                Radius = 20;
                SoundString = AudioController.Instance.S_KNIFE_KILL;
            }

            else

            if (weaponType == WeaponTypeE.StunBaton)
            {
                DamageType = DamageTypeE.Stun;
                StunTime = 500;
                Radius = 25;
                SoundString = AudioController.Instance.S_BATON_HIT;
            }

            else
            if (weaponType == WeaponTypeE.GirlStunAttack)
            {
                DamageType = DamageTypeE.Stun;
                StunTime = 500;
                Radius = 20;
                SoundString = AudioController.Instance.S_BATON_HIT;
            }

            else
            if (weaponType == WeaponTypeE.Fist)
            {
                DamageType = DamageTypeE.Stun;
                StunTime = 350;
                Radius = 15;
                SoundString = AudioController.Instance.S_KNIFE1;
            }

            else

            if (weaponType == WeaponTypeE.TreeFall)
            {
                DamageType = DamageTypeE.Damage;
                DamageVal = 100;
                Radius = 65;
                CheckRaytrace = true;
                SingleTarget = false;
                AccidentalKill = true;
                SoundString = AudioController.Instance.S_BROKEN_GLASS;
                LayerMaskParams = 2048 + 512 + 4096;
            }

            else
            if (weaponType == WeaponTypeE.GasExplosion)
            {
                DamageType = DamageTypeE.Damage;
                DamageVal = 100;
                Radius = 120;
                CheckRaytrace = true;
                SingleTarget = false;
                AccidentalKill = true;
                SoundString = AudioController.Instance.S_EXPLOSION_GAS;
                LayerMaskParams = 2048 + 512 + 4096;
            }
            else
            if (weaponType == WeaponTypeE.BlindingSmoke)
            {
                DamageType = DamageTypeE.Smoke;
                DamageVal = 0;
                Radius = 60;
                CheckRaytrace = true;
                SingleTarget = false;
                AccidentalKill = false;
                SoundString = new []{"", ""};
                LayerMaskParams = 2048 + 512 + 4096;
            }

            else
            if (weaponType == WeaponTypeE.Bookshelf)
            {
                DamageType = DamageTypeE.Damage;
                DamageVal = 100;
                Radius = 60;
                CheckRaytrace = true;
                SingleTarget = false;
                AccidentalKill = true;
                SoundString = AudioController.Instance.S_CABINET_BODY;
                LayerMaskParams = 2048 + 512 + 4096;
            }
            else
            if (weaponType == WeaponTypeE.OilSlick)
            {
                DamageType = DamageTypeE.Stun;
                StunTime = 800;
                Radius = 25;
                CheckRaytrace = true;
                SingleTarget = false;
                SoundString = new[] { "", "" };
                LayerMaskParams = 2048 + 512 + 4096;
            }
            else
            if (weaponType == WeaponTypeE.StunningSlick)
            {
                DamageType = DamageTypeE.Stun;
                StunTime = 800;
                Radius = 25;
                CheckRaytrace = true;
                SingleTarget = false;
                SoundString = new[] { "", "" };
                LayerMaskParams = 2048 + 512 + 4096;
            }
            else
                if (weaponType == WeaponTypeE.KillingSlick)
                {
                    DamageType = DamageTypeE.Damage;
                    DamageVal = 100;
                    Radius = 25;
                    CheckRaytrace = true;
                    SingleTarget = false;
                    SoundString = new[] {"", ""};
                    AccidentalKill = true;
                    LayerMaskParams = 2048 + 512 + 4096;
                }
                else
                if (weaponType == WeaponTypeE.StunWithWaterSpot)
                {
                    DamageType = DamageTypeE.Stun;
                    StunTime = 1000;
                    Radius = 25;
                    CheckRaytrace = true;
                    SingleTarget = false;
                    SoundString = new[] { "", "" };
                    LayerMaskParams = 2048 + 512 + 4096;

                    // Trace: the descriptor carries DamageType StunningSlick, so the spawned
                    // slick's Weapon stuns with StunTime 800 and Radius 25, and SingleTarget is
                    // false.
                    instDescriptior = WeaponInstDescriptior.ConstructInst(WeaponInstPathE.WaterSlickInst);
                    InstList.Add(instDescriptior);
                }
                else
                if (weaponType == WeaponTypeE.KillElectricWithWaterSpot)
                {
                    // Radius stays 0 and this Weapon deals nothing itself. The
                    // ElectricitySlickInst descriptor's DamageType KillingSlick gives the spawned
                    // object DamageVal 100 and Radius 25.
                    DamageType = DamageTypeE.No;
                    CheckRaytrace = true;
                    SingleTarget = true;
                    SoundString = new[] { "", "" };
                    LayerMaskParams = 2048 + 512 + 4096;
                    AccidentalKill = true;

                    instDescriptior = WeaponInstDescriptior.ConstructInst(WeaponInstPathE.ElectricitySlickInst);
                    InstList.Add(instDescriptior);
                }

                else
                if (weaponType == WeaponTypeE.KillAndHideBody)
                {
                    DamageType = DamageTypeE.Damage;
                    DamageVal = 100;
                    Radius = 25;
                    CheckRaytrace = false;
                    SingleTarget = true;
                    AccidentalKill = true;
                    SoundString = new[] { "", "" };
                    LayerMaskParams = 2048 + 512 + 4096;
                }

                else
                if (weaponType == WeaponTypeE.KillAndHideBodyAfterFallAndCarriedBody)
                {
                    DamageType = DamageTypeE.Damage;
                    DamageVal = 100;
                    Radius = 15;
                    CheckRaytrace = false;
                    SingleTarget = true;
                    AccidentalKill = true;
                    SoundString = new[] { "", "" };
                    LayerMaskParams = 2048 + 512 + 4096;
                }

                else
                if (weaponType == WeaponTypeE.FireInRooms)
                {
                    DamageType = DamageTypeE.Damage;
                    DamageVal = 100;
                    Radius = 15;
                    CheckRaytrace = false;
                    SingleTarget = false;
                    AccidentalKill = true;
                    SoundString = new[] { "", "" };
                    LayerMaskParams = 2048 + 512 + 4096;
                }
                else
                if (weaponType == WeaponTypeE.AcidSmoke)
                {
                    DamageType = DamageTypeE.Damage;
                    DamageVal = 100;
                    Radius = 15;
                    CheckRaytrace = false;
                    SingleTarget = false;
                    AccidentalKill = true;
                    SoundString = new[] { "", "" };
                    LayerMaskParams = 2048 + 512 + 4096;
                }
                else
                if (weaponType == WeaponTypeE.HideBody)
                {
                    DamageType = DamageTypeE.No;
                    DamageVal = 0;
                    Radius = 10;
                    CheckRaytrace = true;
                    SingleTarget = true;
                    AccidentalKill = true;
                    SoundString = new[] { "", "" };
                    LayerMaskParams = 2048 + 512 + 4096;
                }

                else
                if (weaponType == WeaponTypeE.FireBarrelExplosion)
                {
                    DamageType = DamageTypeE.Damage;
                    DamageVal = 100;
                    Radius = 40;
                    CheckRaytrace = true;
                    SingleTarget = false;
                    AccidentalKill = true;
                    SoundString = AudioController.Instance.S_EXPLOSION_GAS;
                    LayerMaskParams = 2048 + 512 + 4096;
                }

                else
               if (weaponType == WeaponTypeE.BombExplosion)
               {
                   DamageType = DamageTypeE.Damage;
                   DamageVal = 100;
                   Radius = 100;
                   CheckRaytrace = true;
                   SingleTarget = false;
                   AccidentalKill = true;
                   SoundString = AudioController.Instance.S_EXPLOSION_GAS;
                   LayerMaskParams = 2048 + 512 + 4096;
               }
                else
                if (weaponType == WeaponTypeE.InflictDamage)
                {
                    DamageType = DamageTypeE.Damage;
                    DamageVal = 100;
                    Radius = 25;
                    CheckRaytrace = false;
                    SingleTarget = false;
                    AccidentalKill = true;
                    SoundString = new[] { "", "" };
                    LayerMaskParams = 2048 + 512 + 4096;
                }
                else
                if (weaponType == WeaponTypeE.KillingHorse)
                {
                    DamageType = DamageTypeE.Damage;
                    DamageVal = 100;
                    Radius = 25;
                    CheckRaytrace = false;
                    SingleTarget = false;
                    AccidentalKill = true;
                    SoundString = new[] { "", "" };
                    LayerMaskParams = 2048 + 512 + 4096;
                }
                else
                if (weaponType == WeaponTypeE.InflictDamageAccidentReportedCovered)
                {
                    DamageType = DamageTypeE.Damage;
                    DamageVal = 100;
                    Radius = 25;
                    CheckRaytrace = false;
                    SingleTarget = false;
                    AccidentalKill = true;
                    SoundString = new[] { "", "" };
                    LayerMaskParams = 2048 + 512 + 4096;
                }

                else
                if (weaponType == WeaponTypeE.GroupStunning)
                {
                    DamageType = DamageTypeE.Stun;
                    StunTime = 1500;
                    Radius = 100;
                    CheckRaytrace = true;
                    SingleTarget = false;
                    SoundString = new[] { "", "" };
                    LayerMaskParams = 2048 + 512 + 4096;
                }

                else
                if (weaponType == WeaponTypeE.Sword)
                {
                    DamageType = DamageTypeE.Damage;
                    DamageVal = 1000;
                    Radius = 20;
                    SingleTarget = false;
                    SoundString = AudioController.Instance.S_SWORD_HIT;
                }
                else
                if (weaponType == WeaponTypeE.Saw)
                {
                    DamageType = DamageTypeE.Damage;
                    DamageVal = 1000;
                    Radius = 25;
                    PercentToHideBody = 30;
                    SingleTarget = true;
                    BloodSplash = true;
                    SoundString = AudioController.Instance.S_CHAINSAW_KILL;
                }

                else
                if (weaponType ==WeaponTypeE.SingleMeeleSpecial)
                {
                    DamageType = DamageTypeE.Damage;
                    DamageVal = 1000;
                    Radius = 20;
                    AccidentalKill = true;
                    SoundString = AudioController.Instance.S_BATON_HIT;
                    LayerMaskParams = 2048 + 512 + 4096;
                }

                else
                if (weaponType == WeaponTypeE.ThrowGrenade)
                {
                    // The thrown object carries the effect. GrenadeInst maps to GroupStunning, so
                    // the spawned grenade's Weapon stuns with StunTime 1500 over Radius 100, while
                    // this Weapon's own Radius stays 0.
                    DamageType = DamageTypeE.No;
                    AccidentalKill = true;
                    SoundString = AudioController.Instance.S_BATON_HIT;
                    LayerMaskParams = 2048 + 512 + 4096;

                    instDescriptior = WeaponInstDescriptior.ConstructInst(WeaponInstPathE.GrenadeInst);
                    InstList.Add(instDescriptior);
                }

                else
                if (weaponType == WeaponTypeE.ThrowGrenadeSmokeNinja)
                {
                    // This Radius of 120 belongs to the thrower's Weapon; the spawned
                    // SmokeGrenadeInst gets BlindingSmoke, whose Radius is 60.
                    DamageType = DamageTypeE.No;
                    AccidentalKill = true;
                    Radius = 120;
                    SoundString = AudioController.Instance.S_BATON_HIT;
                    LayerMaskParams = 2048 + 512 + 4096;

                    instDescriptior = WeaponInstDescriptior.ConstructInst(WeaponInstPathE.SmokeGrenadeInst);
                    InstList.Add(instDescriptior);
                }

                else
                if (weaponType == WeaponTypeE.TankFire)
                {
                    DamageType = DamageTypeE.Damage;
                    DamageVal = 100;
                    Radius = 25;
                    CheckRaytrace = true;
                    SingleTarget = false;
                    SoundString = new[] { "", "" };
                    AccidentalKill = true;
                    LayerMaskParams = 2048 + 512 + 4096;
                }
                else
                if (weaponType == WeaponTypeE.HibernationAttack)
                {
                    DamageType = DamageTypeE.Stun;
                    StunTime = 36000;
                    Radius = 25;
                    CheckRaytrace = false;
                    SingleTarget = true;
                    SoundString = new[] { "", "" };
                    LayerMaskParams = 2048 + 512 + 4096;
                }
        }

        /// <summary>
        /// Empties only the three lists; scalar fields, LastVictim and instDescriptior keep their
        /// values.
        /// </summary>
        public void Destruct()
        {
            OnKillList.Clear();
            InstList.Clear();
            MaskId.Clear();
        }
    }
}
