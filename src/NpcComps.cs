/*
 * Gathers the Unity components an NPC needs and builds its own copies of the shared effect
 * objects. Init stores the NPC and runs AddComponents. AddComponents reads components from the
 * Clip object, clones the prototypes held by the NpcCompsFarm singleton, and then calls
 * Positioning to parent and place each clone. Clip must be assigned before Init. Destruct only
 * drops the references held here.
 */
using UnityEngine;

using System;
using System.Linq;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Core.ParticlesSystem;
using Assets.Scripts.Npc;
using Assets.Scripts.Utilites.Debug;

using Object = UnityEngine.Object;

public class NpcComps
{
    /// <summary>
    /// Owner NPC; AddComponents writes its NpcLogger and reads its Face and ParamsData through this
    /// reference.
    /// </summary>
    private NpcBase _npc;

    // all the components inside the NPC from unity, 
    public Seeker SeekerScript;
    public AIPath AiPathScript;
    public ZennerelEmitter BloodSpillEmmiter;
    public ZennerelEmitter BloodSmashEmmiter;
    public ZennerelEmitter SawSmokeEmmiter;
    public ZennerelEmitter SawFlaresEmmiter;
    public ZennerelEmitter BloodSpotEmmiter;
    public tk2dSprite SwimmingPoolWater;
    public tk2dBaseSprite NpcSpot;
    public tk2dTiledSprite RayToDeadBody;
    public SpawnerObject BloodSpawner;
    public GameObject SignAncor;
    public CharacterController CharController;
    public BoxCollider BoxColliders;

    public tk2dSprite Face;
    public tk2dBaseSprite StunStars;

    public GameObject WinStar;
    public GameObject Highlight;
    /// <summary>
    /// Root object of the NPC; it must be set before Init, because every lookup in AddComponents
    /// starts from it.
    /// </summary>
    public GameObject Clip;

    // for collectino in dictionary
    public int InstId; 
    public tk2dSpriteAnimator AnimatorComp;
    public tk2dSpriteAnimation SpecialAnimation; 

    /// <summary>
    /// Entry point; the NPC's Face and ParamsData must already be usable, since AddComponents reads
    /// both right after npc is stored.
    /// </summary>
    public void Init(NpcBase npc)
    {
        _npc = npc;

        AddComponents();
    }

    private void AddComponents()
    {
        // The instance ID is unique among live Unity objects, so each NPC's Clip gives a distinct
        // key.
        InstId = Clip.GetInstanceID();
        // AddComponent attaches a new logger on every call, so running Init twice on the same Clip
        // leaves two ObjectLogger components.
        _npc.NpcLogger = Clip.AddComponent<ObjectLogger>();

        SeekerScript = Clip.GetComponent<Seeker>();
        AiPathScript = Clip.GetComponent<AIPath>();
        Face = Assets.Scripts.Core.GameObjectManager.GOManager.GetChildByName(Clip, "Face").GetComponent<tk2dSprite>(); // face should come first
        AnimatorComp = _npc.Face.gameObject.GetComponent<tk2dSpriteAnimator>();
        CharController = Clip.GetComponent<CharacterController>();
        BoxColliders = Clip.gameObject.GetComponent<BoxCollider>(); // all apperently

        // Path speed starts at the NPC's normal speed taken from its params.
        AiPathScript.Speed = _npc.ParamsData.GetNormalSpeed();
        // add komponents
        SignAncor = Assets.Scripts.Core.GameObjectManager.GOManager.GetChildByName(_npc.Face.gameObject, "SignAncor");

        // The first Instance access loads all prototypes. Instantiate on a component copies its
        // whole GameObject and returns the matching component on the copy, and the as cast yields
        // null if the type does not match.
        BloodSpillEmmiter = Object.Instantiate(NpcCompsFarm.Instance.BloodSpillEmmiter) as ZennerelEmitter;
        BloodSmashEmmiter = Object.Instantiate(NpcCompsFarm.Instance.BloodSmashEmmiter) as ZennerelEmitter;
        SawSmokeEmmiter = Object.Instantiate(NpcCompsFarm.Instance.SawSmokeEmmiter) as ZennerelEmitter;
        SawFlaresEmmiter = Object.Instantiate(NpcCompsFarm.Instance.SawFlaresEmmiter) as ZennerelEmitter;
        BloodSpotEmmiter = Object.Instantiate(NpcCompsFarm.Instance.BloodSpotEmmiter) as ZennerelEmitter;
        NpcSpot = Object.Instantiate(NpcCompsFarm.Instance.NpcSpot) as tk2dBaseSprite;
        RayToDeadBody = Object.Instantiate(NpcCompsFarm.Instance.RayToDeadBody) as tk2dTiledSprite;
        SwimmingPoolWater = Object.Instantiate(NpcCompsFarm.Instance.SwimmingPoolWater) as tk2dSprite;

        // WinStar, Highlight and SignAncor are all looked up under the NPC's Face object, not
        // under Clip.
        WinStar = Assets.Scripts.Core.GameObjectManager.GOManager.GetChildByName(_npc.Face.gameObject, "WinStar");
        Assets.Scripts.Core.GameObjectManager.GOManager.SetZ(WinStar, -15, false);
        Highlight = Assets.Scripts.Core.GameObjectManager.GOManager.GetChildByName(_npc.Face.gameObject, "HighLight");
        // Must run last, after every clone and SignAncor exist, because Positioning parents and
        // moves each of them.
        Positioning();
    }

    /// <summary>
    /// The blood spill emitter goes under the Face object and every other clone goes under
    /// SignAncor, so each one follows its parent. The spill, saw smoke, saw flares and blood smash
    /// emitters are switched on. The spot, ray and pool water start hidden. BloodSpotEmmiter keeps
    /// the active state its clone came with.
    /// </summary>
    private void Positioning()
    {
        //  BloodSpillEmmitter
        BloodSpillEmmiter.gameObject.SetActive(true);
        Assets.Scripts.Core.GameObjectManager.GOManager.SetParent(_npc.Face.gameObject, BloodSpillEmmiter.gameObject, true);
        Assets.Scripts.Core.GameObjectManager.GOManager.SetZ(BloodSpillEmmiter.gameObject, -0.001f, true);
        BloodSpillEmmiter.transform.localPosition = new Vector3(-6.5f, 13f, -0.001f);
        // SawSmokeEmmiter
        SawSmokeEmmiter.gameObject.SetActive(true);
        Assets.Scripts.Core.GameObjectManager.GOManager.SetParent(SignAncor.gameObject, SawSmokeEmmiter.gameObject, true);
        // Depth comes from the Face's world z at setup time; for example, a face at z 0 puts the
        // smoke at -0.001.
        Assets.Scripts.Core.GameObjectManager.GOManager.SetZ(SawSmokeEmmiter.gameObject, _npc.Face.transform.position.z - 0.001f, false); // bellow ninja
        // Only x and y are replaced; the current local z is reused so the depth set just above is
        // kept.
        SawSmokeEmmiter.transform.localPosition = new Vector3(0, -13f, SawSmokeEmmiter.transform.localPosition.z);
        // SawFlaresEmmiter
        SawFlaresEmmiter.gameObject.SetActive(true);
        Assets.Scripts.Core.GameObjectManager.GOManager.SetParent(SignAncor.gameObject, SawFlaresEmmiter.gameObject, true);
        Assets.Scripts.Core.GameObjectManager.GOManager.SetZ(SawFlaresEmmiter.gameObject, _npc.Face.transform.position.z - 0.001f, false); // bellow ninja
        SawFlaresEmmiter.transform.localPosition = new Vector3(-20f, -32f, SawFlaresEmmiter.transform.localPosition.z);
        // BloodSmashEmmiter
        BloodSmashEmmiter.gameObject.SetActive(true);
        Assets.Scripts.Core.GameObjectManager.GOManager.SetParent(SignAncor.gameObject, BloodSmashEmmiter.gameObject, true);
        // Starts at the Face's local offset; SetZ runs after this copy, so the copied z does not
        // stay.
        BloodSmashEmmiter.transform.localPosition = _npc.Face.transform.localPosition;
        Assets.Scripts.Core.GameObjectManager.GOManager.SetZ(BloodSmashEmmiter.gameObject, -0.001f, true);
        // BloodSpotEmmiter
        Assets.Scripts.Core.GameObjectManager.GOManager.SetParent(SignAncor, BloodSpotEmmiter.gameObject, true);
        // The SetZ and SetY calls below run after this assignment, giving the same 3.0005 depth
        // and -32 height that NpcSpot uses.
        BloodSpotEmmiter.transform.localPosition = new Vector3(5, 3.0005f, -32f);
        Assets.Scripts.Core.GameObjectManager.GOManager.SetZ(BloodSpotEmmiter.gameObject, 3.0005f, true);
        Assets.Scripts.Core.GameObjectManager.GOManager.SetY(BloodSpotEmmiter.gameObject, -32, true);
        // NpcSpot
        NpcSpot.color = new Color32(255, 0, 0, 255);
        NpcSpot.gameObject.SetActive(false);
        Assets.Scripts.Core.GameObjectManager.GOManager.SetParent(SignAncor, NpcSpot.gameObject, true);
        Assets.Scripts.Core.GameObjectManager.GOManager.SetZ(NpcSpot.gameObject, 3.0005f, true);
        Assets.Scripts.Core.GameObjectManager.GOManager.SetY(NpcSpot.gameObject, -32, true);
        // RayToDeadBody
        RayToDeadBody.gameObject.SetActive(false);
        Assets.Scripts.Core.GameObjectManager.GOManager.SetParent(SignAncor, RayToDeadBody.gameObject, true);
        Assets.Scripts.Core.GameObjectManager.GOManager.SetZ(RayToDeadBody.gameObject, .001f, true);
        Assets.Scripts.Core.GameObjectManager.GOManager.SetY(RayToDeadBody.gameObject, -5, true); 
        // SwimmingPoolWater
        SwimmingPoolWater.gameObject.SetActive(false);
        Assets.Scripts.Core.GameObjectManager.GOManager.SetParent(SignAncor, SwimmingPoolWater.gameObject, true);
        Assets.Scripts.Core.GameObjectManager.GOManager.SetZ(SwimmingPoolWater.gameObject, 2.9999f, true);
        Assets.Scripts.Core.GameObjectManager.GOManager.SetY(SwimmingPoolWater.gameObject, -17, true);

    }

    /// <summary>
    /// Only clears references so nothing is held through this object; no Unity object is destroyed
    /// here. Face, StunStars and InstId keep their values.
    /// </summary>
    public void Destruct()
    {
        _npc = null;

        SeekerScript = null;
        AiPathScript = null;
        BloodSpillEmmiter = null;
        BloodSmashEmmiter = null;
        SawSmokeEmmiter = null;
        SawFlaresEmmiter = null;
        BloodSpotEmmiter = null;
        SwimmingPoolWater = null;
        NpcSpot = null;
        RayToDeadBody = null;
        BloodSpawner = null;
        WinStar = null;
        Highlight = null;
        Clip = null;
        AnimatorComp = null;
        SpecialAnimation = null;
        SignAncor = null;
        CharController = null;
        BoxColliders = null; 
    }
}
