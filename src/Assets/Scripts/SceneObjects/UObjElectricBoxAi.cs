using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Weapons;

namespace Assets.Scripts.SceneObjects
{
    /// <summary>
    /// Electric box the player damages. It sparks for STANDART_DELAY, then the first live person
    /// other than the player who comes near makes it short out: the weapon leaves an electrified
    /// floor pool (ElectricitySlickInst) that kills whoever stands in it.
    /// </summary>
    public class UObjElectricBoxAi : UObjGasAi
    {
        protected override Weapon.WeaponTypeE WeaponType
        {
            get { return Weapon.WeaponTypeE.KillElectricWithWaterSpot; }
        }

        protected override string KillText
        {
            get { return Lang.Transl("electrocuted"); }
        }

        protected override string UseText
        {
            get { return Lang.Transl("mar electric box"); }
        }

        protected override string[] LoopSound
        {
            get { return AudioController.Instance.S_ELECTRICITY; }
        }
    }
}
