using Assets.Scripts.Char;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Npc;
using Assets.Scripts.Weapons;
using UnityEngine;

/// <summary>
/// Gives a new NPC its role: the role flags of its AI type and its AI component (CharLogic for
/// the player, NpcBaseAi for everyone else).
/// </summary>
public class NpcAiController
{
    public enum NpcAiTypeE
    {
        Normal,
        Cop,
        Doctor,
        SWAT,
        Mario,
        /// <summary>The player's spawner; a prefab that carries CharLogic is the player too.</summary>
        Player
    }

    public static void UpdateAiToType(NpcBase npc, NpcAiTypeE type)
    {
        if (npc == null || npc.GetNpcCompsData().Clip == null)
        {
            return;
        }

        GameObject clip = npc.GetNpcCompsData().Clip;
        NpcStatusData status = npc.StatusData;
        CharLogic charLogic = clip.GetComponent<CharLogic>();
        bool isPlayer = type == NpcAiTypeE.Player || charLogic != null;

        status.NpcAiType = type;
        status.IsCop = type == NpcAiTypeE.Cop;
        status.IsDoctor = type == NpcAiTypeE.Doctor;
        status.IsSWAT = type == NpcAiTypeE.SWAT;
        status.IsMario = type == NpcAiTypeE.Mario;
        // Police and its helpers are not guests: they do not count towards the level's victims
        // and do not react as witnesses.
        if (status.IsCop || status.IsDoctor || status.IsSWAT || status.IsMario)
        {
            status.IsSpecial = true;
        }
        // Guests and cops look out for bodies; the flag is lowered while they call the police.
        status.CanSearchBodies = !isPlayer && (type == NpcAiTypeE.Normal || type == NpcAiTypeE.Cop);

        if (isPlayer)
        {
            SetPlayerAi(npc, clip, charLogic);
        }
        else
        {
            NpcBaseAi ai = clip.GetComponent<NpcBaseAi>();
            npc.BaseAiComp = ai != null ? ai : clip.AddComponent<NpcBaseAi>();
            BehaviourController.Attach(npc.BaseAiComp);
        }

        if (status.IsCop)
        {
            npc.ParamsData.SetChaseTimer(GameController.Instance.CopMaxChaseTimer);
        }
        NpcController.AddToSpecList(npc);
    }

    private static void SetPlayerAi(NpcBase npc, GameObject clip, CharLogic charLogic)
    {
        if (charLogic == null)
        {
            // A plain NPC prefab spawned as the player: its own AI gives way to the player's.
            NpcBaseAi npcAi = clip.GetComponent<NpcBaseAi>();
            if (npcAi != null)
            {
                Object.Destroy(npcAi);
            }
            charLogic = clip.AddComponent<CharLogic>();
        }
        npc.BaseAiComp = charLogic;
        BehaviourController.Attach(charLogic);

        npc.SetPlayer();
        NpcController.SetPlayer(npc);

        NpcStatusData status = npc.StatusData;
        status.PlayerType = GameController.CurrentPlayerType;
        switch (status.PlayerType)
        {
            case NpcStatusData.PlayerTypeE.Policeman:
                // Bears a dead body without suspicion, can't use traps.
                status.CanCarryBodyUndetected = true;
                status.CanUseTraps = false;
                break;
        }
        npc.CurrWeapon = new Weapon(status.PlayerType == NpcStatusData.PlayerTypeE.Woodman
            ? Weapon.WeaponTypeE.Saw
            : Weapon.WeaponTypeE.Knife);
    }
}
