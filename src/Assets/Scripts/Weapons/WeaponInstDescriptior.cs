/*
 * Describes what a weapon spawns: the resource Path, the DamageType of the Weapon the spawned
 * object carries, a behaviour kind and a position offset, filled per Path by ConstructInst.
 */
using UnityEngine;
namespace Assets.Scripts.Weapons
{
    public class WeaponInstDescriptior
    {
        public Weapon.WeaponTypeE DamageType;
        public Weapon.WeaponInstPathE Path;
        public Weapon.WeaponInstBehaviourE InstBehaviour;
        public Vector2 InstPostitionOffset;

        public static WeaponInstDescriptior ConstructInst(Weapon.WeaponInstPathE instType)
        {
            WeaponInstDescriptior retVal = new WeaponInstDescriptior();

            // Fields a case does not set keep their defaults: zero offset and Classic behaviour.
            // OilSlickInst matches no case, so it returns Path OilSlickInst with DamageType Knife,
            // the enum's first value.
            switch(instType)
            {
                case Weapon.WeaponInstPathE.ElectricitySlickInst:
                    retVal.Path = instType;
                    // Only the electricity slick gets an offset, (-20, -15).
                    retVal.InstPostitionOffset = new Vector2(-20f, -15f);
                    retVal.DamageType = Weapon.WeaponTypeE.KillingSlick;
                    retVal.InstBehaviour = Weapon.WeaponInstBehaviourE.WaterSlickWithElectricity;
                    break;

                case Weapon.WeaponInstPathE.WaterSlickInst:
                    retVal.Path = instType;
                    retVal.DamageType = Weapon.WeaponTypeE.StunningSlick;
                    break;

                case Weapon.WeaponInstPathE.GrenadeInst:
                    retVal.Path = instType;
                    retVal.DamageType = Weapon.WeaponTypeE.GroupStunning;
                    retVal.InstBehaviour = Weapon.WeaponInstBehaviourE.ThrowableObject;
                    break;

                case Weapon.WeaponInstPathE.SmokeGrenadeInst:
                    retVal.Path = instType;
                    retVal.DamageType = Weapon.WeaponTypeE.BlindingSmoke;
                    retVal.InstBehaviour = Weapon.WeaponInstBehaviourE.ThrowableObject;
                    break;
            }
            return retVal;
        }
    }
}
