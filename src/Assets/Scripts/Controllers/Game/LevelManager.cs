/*
 * Loads level prefabs by enum value and keeps a single level instance in the scene. LoadLevel
 * resolves Random, deactivates and renames the existing "Level" object, and removes its
 * pathfinding nodes and any earlier instance. It then loads the mapped prefab under AssetRoot,
 * normalizes its transform and node parents, records its height and aligns it. For workshop data,
 * LoadWorkshopXmlObjects reads a level file and picks its background, and GeneretaWsItems later
 * spawns the stored objects. CompareToStatus answers feature flags per level number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Core.AlignManager;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Workshop;
using Assets.Scripts.Workshop.LevelManagement;

using UnityEngine;

namespace Assets.Scripts.Controllers.Game {
    public class LevelManager : MonoBehaviour {
        /// <summary>
        /// Flags queried through CompareToStatus with an integer level number, not with the Levels
        /// enum.
        /// </summary>
        public enum LevelStatusE
        {
            CanBePlayer,
            ShowCredits,
            ZoomFactor2x,
            TwitchIntegration,
            CanBeCompletedIn3Min,
            CanProcessFinishLevelAchievements
        }

        #region Nested

        /// <summary>
        /// Full height of the loaded level sprite, set by LoadLevel through GetLevelHight.
        /// </summary>
        public static int LevelHeigh;

        /// <summary>
        /// Values group levels by tens, with bonus variants one or two above the base. Names
        /// containing "Dev" are excluded from random selection, and CustomLevel has no case in
        /// LoadLevel, so it loads Level1.
        /// </summary>
        public enum Levels {
            Random = 0,
            Lvl01 = 10,
            DevLvl01Dirt = 11,
            Lvl01Bonus = 12,
            Lvl02Roof = 20,
            Lvl02Neon = 21,
            Lvl02RoofBonus = 22,
            Lvl02NeonBonus = 23,
            Lvl03Rancho = 30,
            DevLvl03Rancho2 = 31,
            Lvl03RanchoBonus = 32,
            Lvl04SawmillP = 41,
            Lvl04SawmillBonus = 42,
            Lvl05Vegas = 50,
            Lvl05VegasBonus = 51,
            DevLvl06Yacht = 60, 
            DevLvl06YachtBonus = 61,
            DevLvl07Miami=70,
            DevLvl07MiamiBonus=71,
            DevLv08Tutorial=80,
            DevLv09Halloween=90,
            DevLv09HalloweenBonus=91,
            DevLv010Bus=100,
            DevLv010BusBonus=101,
            DevLv011Campus = 110,
            DevLv011CampusBonus = 111,
            DevLv012Metro = 120,
            DevLv012MetroBonus = 121,
            DevLv013CyberPunk=130,
            DevLv014Hippy=140,

            MiamiWorkshop = 500,
            OpenAirWorkshop = 501,
            CustomLevel = 600
        };

        #endregion

        #region Vars

        /// <summary>
        /// Current level; Init loads it, and LoadLevel overwrites it with the resolved value.
        /// </summary>
        public static Levels Level;
        /// <summary>
        /// Workshop data read by LoadWorkshopXmlObjects and consumed by GeneretaWsItems; it stays
        /// null if loading failed.
        /// </summary>
        public static WorkshopLevelData LastLoadedData;
        /// <summary>
        /// Instance created by the previous LoadLevel, destroyed before the next one is loaded.
        /// </summary>
        private static GameObject _levelClip;
        /// <summary>
        /// Reset to the default objective by every LoadLevel and overridden only by the timed bonus
        /// cases.
        /// </summary>
        public static String LevelMessage = "Objective: kill them all!";
        #endregion

        #region Public

        public static void InitLevelList() {}

        /// <summary>
        /// Loads whatever Level currently holds; a value of Random is resolved inside LoadLevel.
        /// </summary>
        public static void Init() {
            Debug.Log(Level);
            LoadLevel(Level);
        }


        /// <summary>
        /// set to random if parameter level equals Levels.Random
        /// </summary>
        /// <returns></returns>
        public static Levels SetLevel(Levels level) {
            if (level == Levels.Random) {
                // Enum.GetNames orders names by value, so "Random" (0) is first in the list.
                var arr = Enum.GetNames(typeof (Levels)).ToList();

                // The filter is a case-sensitive substring test, so only names with "Dev" are
                // removed, leaving 16 names.
                var clearedList = arr.Where(s => !s.Contains("Dev")).ToList();

                var random = new System.Random();
                // Next(Count-1)+1 yields indices 1 to Count-1, which skips "Random" at index 0.
                // With 16 names that gives indices 1 to 15, so MiamiWorkshop, OpenAirWorkshop and
                // CustomLevel can also be picked.
                level = (Levels)Enum.Parse(typeof(Levels), clearedList[ random.Next(clearedList.Count-1)+1 ],true);
            }

            return level;
        }

        /// <summary>
        /// Load new level
        /// </summary>
        /// <param name="level"></param>
        public static void LoadLevel(Levels level) {
            Level = SetLevel(level);

            // Looks for a "Level" child under AssetRoot first, then anywhere in the scene.
            var assets = GameObject.Find("AssetRoot");
            var currentLvl = GOManager.GetChildByName(assets, "Level") ?? GameObject.Find("Level");
            if (currentLvl != null) {
                currentLvl.SetActive(false);
                // The rename stops the old object from matching "Level" in later lookups, which is
                // the name the new clip receives below.
                currentLvl.name = "Level (Base)";
            }

            // Removes the old level's pathfinding nodes so only the new level's Astar child
            // remains.
            var astar = GOManager.GetChildByName(currentLvl, "Astar");
            GOManager.Destroy(astar);
            if (_levelClip != null) {
                Destroy(_levelClip);
            }


            GameObject lvlClip;
            var levelPath = "Levels/";
            LevelMessage = "Objective: kill them all!";

            // Maps each level to a prefab. Some levels share a prefab: DevLv012MetroBonus loads
            // LevelCyberPunk and Lvl04SawmillBonus loads LevelHippy. Levels without a case load
            // Level1 through the default: Lvl02RoofBonus, Lvl03RanchoBonus, DevLvl07MiamiBonus,
            // DevLv010BusBonus, DevLv011CampusBonus and CustomLevel.
            switch (Level) {
                case Levels.Lvl01:
                    lvlClip = GOManager.LoadFromResources(levelPath + "Level1", assets);
                    break;
                case Levels.DevLvl01Dirt:

                    lvlClip = GOManager.LoadFromResources(levelPath + "Level1_Dirt", assets);
                    break;

                case Levels.Lvl02Roof:
                    lvlClip = GOManager.LoadFromResources(levelPath + "LevelRoof", assets);
                    break;

                case Levels.Lvl02Neon:
                    lvlClip = GOManager.LoadFromResources(levelPath + "LevelRoof_Neon", assets);
                    break;

                case Levels.Lvl03Rancho:
                    lvlClip = GOManager.LoadFromResources(levelPath + "LevelRancho", assets);
                    break;
                case Levels.DevLvl03Rancho2:
                    lvlClip = GOManager.LoadFromResources(levelPath + "LevelRancho_new", assets);
                    break;
                case Levels.Lvl04SawmillP:
                    lvlClip = GOManager.LoadFromResources(levelPath + "LevelSawmillP", assets);
                    break;

                case Levels.Lvl05Vegas:
                    lvlClip = GOManager.LoadFromResources(levelPath + "LevelVegas", assets);
                    break;

                case Levels.DevLvl06Yacht:
                    lvlClip = GOManager.LoadFromResources(levelPath + "LevelYacht", assets);
                    break;
                case Levels.DevLvl07Miami:
                    lvlClip = GOManager.LoadFromResources(levelPath + "LevelMiami", assets);
                    break;

                case Levels.DevLv08Tutorial:
                    lvlClip = GOManager.LoadFromResources(levelPath + "LevelTutorial", assets);
                    break;

                case Levels.DevLv09Halloween:
                    lvlClip = GOManager.LoadFromResources(levelPath + "LevelHalloween", assets);
                    break;
                case Levels.DevLv010Bus:
                    lvlClip = GOManager.LoadFromResources(levelPath + "LevelBus", assets);
                    break;

                case Levels.DevLv011Campus:
                    lvlClip = GOManager.LoadFromResources(levelPath + "LevelCampus", assets);
                    break;

                case Levels.DevLv012Metro:
                    lvlClip = GOManager.LoadFromResources(levelPath + "LevelMetro", assets);
                    break;
                case Levels.DevLv013CyberPunk:
                    lvlClip = GOManager.LoadFromResources(levelPath + "LevelCyberPunk", assets);
                    break;
                case Levels.DevLv014Hippy:
                    lvlClip = GOManager.LoadFromResources(levelPath + "LevelHippy", assets);
                    break;
                case Levels.DevLv012MetroBonus:
                    lvlClip = GOManager.LoadFromResources(levelPath + "LevelCyberPunk", assets);
                    break;
                case Levels.Lvl02NeonBonus:
                    lvlClip = GOManager.LoadFromResources(levelPath + "LevelRoof_NeonBonus", assets);
                    break;
                case Levels.Lvl04SawmillBonus:
                    lvlClip = GOManager.LoadFromResources(levelPath + "LevelHippy", assets);
                    break;
                case Levels.Lvl05VegasBonus:
                    lvlClip = GOManager.LoadFromResources(levelPath + "LevelVegasBonus", assets);
                    break;

                case Levels.DevLvl06YachtBonus:
                    lvlClip = GOManager.LoadFromResources(levelPath + "LevelYachtBonus", assets);
                    LevelMessage = "kill them all in 3 minutes";
                    // Timed level: the timer arguments match the three minutes in the message, and
                    // the game's lose handler is passed as the callback.
                    LevelTimerController.SetLevelTimer(3,0,GameController.Instance.LooseGame);
                    break;

                case Levels.Lvl01Bonus:
                    lvlClip = GOManager.LoadFromResources(levelPath + "Level1_DirtBonus", assets);
                    LevelMessage = "survive for 5 minutes";
                    // Survival level: the five-minute timer is given the win handler as its
                    // callback instead of the lose handler.
                    LevelTimerController.SetLevelTimer(5, 0, GameController.Instance.WinTimerGame);
                    break;

                case Levels.DevLv09HalloweenBonus:
                    lvlClip = GOManager.LoadFromResources(levelPath + "LevelHalloweenBonus", assets);
                    break;

                case Levels.MiamiWorkshop:
                    lvlClip = GOManager.LoadFromResources(levelPath + "LevelMiamiWorkshop", assets);
                    break;
                case Levels.OpenAirWorkshop:
                    lvlClip = GOManager.LoadFromResources(levelPath + "LevelOpenAirWorkshop", assets);
                    break;
                default:
                    lvlClip = GOManager.LoadFromResources(levelPath + "Level1", assets);
                    break;
            }

            // The name "Level" is how the next LoadLevel finds and retires this instance.
            lvlClip.name = "Level";
            lvlClip.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
            GOManager.SetZ(lvlClip, 0, true);

            LevelHeigh = GetLevelHight(lvlClip);

            // Expects the prefab to carry an "Astar" child holding "RoomNodesParent". Both are
            // reset to the origin and unit scale, so node positions line up with the level.
            var predefinedNodes = GOManager.GetChildByName(lvlClip, "Astar");

            var roomNodesParent = GOManager.GetChildByName(predefinedNodes, "RoomNodesParent");

            GOManager.SetPosition(predefinedNodes, Vector3.zero, true);
            GOManager.SetScale(predefinedNodes, Vector3.one);

            GOManager.SetPosition(roomNodesParent, Vector3.zero, true);
            GOManager.SetScale(roomNodesParent, Vector3.one);

            // The level is aligned at a 1:1 factor; without an Aligner it is only logged and left
            // in place.
            var levelClipAligner = lvlClip.GetComponent < Aligner>();
            if (levelClipAligner != null) {
                levelClipAligner.UpdatePosition(1f, 1f);
            } else {
                Debug.LogError("No aligner on the level");
            }
            _levelClip = lvlClip;
        }

        /// <summary>
        /// Returns early when the file could not be read. BackGroundName must exactly match a
        /// Levels member name, since Enum.Parse here is case-sensitive and throws otherwise.
        /// Outside the workshop the level is stored on the menu entry point; inside it the
        /// background is switched directly.
        /// </summary>
        public static void LoadWorkshopXmlObjects(string path) {
            LastLoadedData = WorkshopFileController.LoadXmlLevel(path);
            if (LastLoadedData == null)
                return;
            if(!GameController.Instance.IsWorkshop)
                AppLoaderMainMenu.enterPoint.Level = (LevelManager.Levels)Enum.Parse(typeof (Levels), LastLoadedData.BackGroundName);
            else
                ApploaderWorkshop.ChangeBackground((LevelManager.Levels)Enum.Parse(typeof(Levels), LastLoadedData.BackGroundName));
        }

        /// <summary>
        /// Targets and NPC spawners are collected as created objects, but UObject spawners are not.
        /// In the workshop, generated UObjects are added, and each collected object is registered
        /// as an editable item.
        /// </summary>
        public static void GeneretaWsItems() {
            Debug.Log("GeneretaWsItems" + LastLoadedData);
            if (LastLoadedData == null)
                return;
            var createdGo = new List<GameObject>();
            foreach (var target in LastLoadedData.TargetsList)
                createdGo.Add(TargetController.CreateTarget(target).gameObject);
            foreach (var uobject in LastLoadedData.UobjSpawnerList)
                SpawnerController.CreateUObjectSpawner(uobject);
            foreach (var npc in LastLoadedData.NpcSpawnerList) {
                var rez = SpawnerController.CreateNpcSpawner(npc);
                createdGo.Add(rez.gameObject);
                rez.ShowWsLayer(GameController.Instance.IsWorkshop);
            }
            if (GameController.Instance.IsWorkshop) {
                createdGo.AddRange(SpawnerController.Instance.WorkshopGenerateUobjects());
                foreach (var go in createdGo) {
                    var wsEdititem= new WorkshopEditItem(go, null) ;
                    WorkshopController.AddNewEditItem(wsEdititem);
                }
            }
        }

        /// <summary>
        /// Needs a tk2dSprite on the level root. The result is the full bounds height truncated to
        /// int; for example, extents.y = 384.6 gives 769.
        /// </summary>
        public static int GetLevelHight(GameObject lvl) {
            if (lvl == null) {
                Debug.LogError("Level is null");
                return 0;
            }

            var boundLvl = lvl.GetComponent<tk2dSprite>().GetBounds();

            var hight = (int) (2*boundLvl.extents.y);
            return hight;
        }

        /// <summary>
        /// Level 7 enables the 2x zoom and level 13 shows the credits. Levels 0, 7 and 13 are
        /// excluded from Twitch integration, the three-minute completion and the finish-level
        /// achievements. For example, level 5 passes all three, level 7 fails them but gets the
        /// zoom, and any unlisted flag returns false.
        /// </summary>
        public static bool CompareToStatus(int levelNum, LevelStatusE stat)
        {
            if(stat==LevelStatusE.CanBePlayer)
                return true;
            if (stat == LevelStatusE.ShowCredits)
                return levelNum==13;
            if (stat == LevelStatusE.ZoomFactor2x)
                return levelNum == 7;
            if (stat == LevelStatusE.TwitchIntegration)
                return levelNum != 0 && levelNum != 7 && levelNum != 13;
            if (stat == LevelStatusE.CanBeCompletedIn3Min)
                return levelNum != 0 && levelNum != 7 && levelNum != 13;
            if (stat == LevelStatusE.CanProcessFinishLevelAchievements)
                return levelNum != 0 && levelNum != 7 && levelNum != 13;
            return false;
        }

        #endregion
    }
}
