/*
 * Keeps one shared set of prefab prototypes that every NPC clones for its effects. The static
 * Instance getter loads each prototype by resource path through GOManager on first access. Later
 * calls return the same object. NpcComps instantiates copies of these fields, so changing a
 * prototype here changes every clone made after it.
 */
using Assets.Scripts.Controllers.Game;
using UnityEngine;

using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.ParticlesSystem;
using Assets.Scripts.Controllers.Npc;

public class NpcCompsFarm
{
    private static readonly NpcCompsFarm _instance = new NpcCompsFarm();
    /// <summary>
    /// Set only after every load has finished, so if a load throws, the next Instance access runs
    /// Init again from the start.
    /// </summary>
    private static bool _isInit = false;

    public ZennerelEmitter BloodSpillEmmiter;
    public ZennerelEmitter BloodSmashEmmiter;
    public ZennerelEmitter SawSmokeEmmiter;
    public ZennerelEmitter SawFlaresEmmiter;
    public ZennerelEmitter BloodSpotEmmiter;
    public SpawnerObject BloodSpawner;
    public tk2dBaseSprite BoodtraceHorizontal;
    public tk2dBaseSprite BoodtraceVertical;
    public tk2dBaseSprite NpcSpot;
    public tk2dTiledSprite RayToDeadBody;
    public tk2dSprite SwimmingPoolWater;

    public PlayerPoints PlayerPoints;

    public static NpcCompsFarm Instance
    {
        get
        {
            if (!_isInit) { Init(); }
            return _instance;
        }
    }

    /// <summary>
    /// Fills each prototype field from its own resource path, taking one component from each loaded
    /// object; no line depends on another's result.
    /// </summary>
    private static void Init()
    {
        _instance.BloodSpillEmmiter = GOManager.Load("Emmiters/BloodSpillEmmiter").GetComponent<ZennerelEmitter>();
        _instance.BloodSmashEmmiter = GOManager.Load("Emmiters/BloodSmashEmmiter").GetComponent<ZennerelEmitter>();
        _instance.SawSmokeEmmiter = GOManager.Load("Emmiters/SawSmokeParticles").GetComponent<ZennerelEmitter>();
        _instance.SawFlaresEmmiter = GOManager.Load("Emmiters/SawFlaresParticles").GetComponent<ZennerelEmitter>();
        _instance.BloodSpotEmmiter = GOManager.Load("Stuff/BloodSpot").GetComponent<ZennerelEmitter>();
        _instance.BloodSpawner = GOManager.Load("Spawners/BloodSpawner").GetComponent<SpawnerObject>();
        _instance.BoodtraceVertical = GOManager.Load("Stuff/BoodtraceVertical").GetComponent<tk2dBaseSprite>();
        _instance.BoodtraceHorizontal = GOManager.Load("Stuff/BoodtraceHorizontal").GetComponent<tk2dBaseSprite>();
        _instance.PlayerPoints = GOManager.Load("Gui/PlayerPointsSign").GetComponent<PlayerPoints>();
        _instance.NpcSpot = GOManager.Load("Stuff/NpcSpot").GetComponent<tk2dBaseSprite>();
        _instance.RayToDeadBody = GOManager.Load("Stuff/RayToDeadBody").GetComponent<tk2dTiledSprite>();
        _instance.SwimmingPoolWater = GOManager.Load("Particles/SwimmingPoolWater").GetComponent<tk2dSprite>();

        _isInit = true;
    }
}
