using Assets.Scripts.Controllers.Npc;

namespace Assets.Scripts.Controllers.Game.InputButton
{
    /// <summary>
    /// The sign clips of one input device: the action signs shown over characters and objects, and
    /// the names of the menu hint clips.
    /// </summary>
    public interface IInputButtonSign
    {
        SignBase.StateAnimationTypeE GetAttackButtonSign();
        SignBase.StateAnimationTypeE GetPickButtonSign();
        SignBase.StateAnimationTypeE GetUseGoButtonSign();
        SignBase.StateAnimationTypeE GetUseItemButtonSign();
        SignBase.StateAnimationTypeE GetDanceButtonSign();
        SignBase.StateAnimationTypeE GetAimButtonSign();
        string GetAdvanceButton();
        string GetBackButton();
        string GetAdditionalActionButton();
        string GetVerticalSelectorButton();
        string GetHorizontalSelectorButton();
    }
}
