/*
 * Holds the player's serializable progress: a pool of level records, item unlock flags, character
 * unlock flags, the current level index and two version stamps. The constructor builds all three
 * pools with fixed contents, and later calls find entries by level number, item id or character
 * type with linear scans. Unlocking items or characters, resetting and migrating call
 * SaveGameController.Instance.Save() themselves, while the level-completion methods only change
 * the records. A level counts as open when its record is marked completed, so NextLevel moves
 * forward by completing both the current and the following level number.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.Npc;

namespace Assets.Scripts.Controllers.Game.SaveGame
{
    [Serializable]
    public class SaveGameData
    {
        /// <summary>
        /// константы, версии файла сохранения, для совместимости,и принудительного удаление старых сохранений
        /// </summary>
        public enum SaveVersionList
        {
            /// <summary>
            /// CheckForUpdates compares these values with &lt;, so their declaration order def &lt;
            /// v1 &lt; v2 is what defines older and newer; a newer version has to be appended after
            /// v2.
            /// </summary>
            def,//<-default
            v1,
            v2,
        };

        /// <summary>
        /// Общая версия сбоки, ее нужно поднимать при большихизменениях, и ломающих совместимость
        /// </summary>
        private const SaveVersionList VERSION = SaveVersionList.v2;
        /// <summary>
        /// Checked for exact equality against currentAssembleVesion, so a stored stamp of 9 or 11
        /// both make NeedRewriteSavegameAndLoosAllProgress return true; only 10 returns false.
        /// </summary>
        private const int ASSEMBLE_VERSION = 10;
        
        /// <summary>
        /// Последний уровен в который играли
        /// </summary>
        private int playedLevelNum;

        /// <summary>
        /// Индекс текущего уровня, - необходим для отслеживания в каком мы игравьом уровне находимся
        /// </summary>
        private int currentLevelNum;

        /// <summary>
        /// Список пройденных уровней
        /// </summary>
        private List<int> completedLevels;

        /// <summary>
        /// Пул, уровней, со всеми атрибутами, какие открыт, какие нет
        /// </summary>
        private List<SaveGameLevelData> levelPool;

        /// <summary>
        /// Пул покупаемых предметов, какие открыты, какие нет
        /// </summary>
        private List<SaveGameItemData> itemPool;

        /// <summary>
        /// Unlock flags per playable character; GenerateCharacterPool fills it with five entries of
        /// which only Common starts open.
        /// </summary>
        private List<SaveGameCharacterData> characterPool;

        /// <summary>
        /// Format version of this save. It is set to v2 on creation and raised to v2 by
        /// UpdateToVersion2 when CheckForUpdates finds an older value.
        /// </summary>
        private SaveVersionList currentVersion;
        private int currentAssembleVesion;

        /// <summary>
        /// Each list is created before its Generate method runs, because those methods only Add to
        /// an existing list. A new object gets the v2 format and the current build stamp, so
        /// CheckForUpdates does nothing for it.
        /// </summary>
        public SaveGameData()
        {
            levelPool = new List<SaveGameLevelData>();
            GenerateLevelPool();
            completedLevels = new List<int>();

            itemPool = new List<SaveGameItemData>();
            GenerateItemPool();

            characterPool = new List<SaveGameCharacterData>();
            GenerateCharacterPool();

            currentVersion = SaveVersionList.v2;
            currentAssembleVesion = ASSEMBLE_VERSION;
        }

        /// <summary>
        /// Сброс сохранений до изначальных
        /// </summary>
        public void ResetSaveGameToDefault()
        {
            // Only the completed list, the level pool and the current index are reset;
            // playedLevelNum, the item pool and the character pool keep their values.
            if (completedLevels != null)
            {
                completedLevels.Clear();
            }
            completedLevels = new List<int>();

            if (levelPool != null)
            {
                levelPool.Clear();
            }
            levelPool = new List<SaveGameLevelData>();

            currentLevelNum = 0;
            // Runs on the new empty list, so the pool again holds exactly the 21 default records,
            // none completed, before Save() writes the reset out.
            GenerateLevelPool();
            Controllers.Game.SaveGame.SaveGameController.Instance.Save();
        }

        public List<SaveGameLevelData> LevelPool
        {
            get { return levelPool; }
        }

        /// <summary>
        /// Генерация уровней, уровни необходимо располагать в том же порядке, что обнаружательных файлов
        /// </summary>
        public void GenerateLevelPool()
        {
            // Appends records numbered 0 to 20 in this order; the number is the game's own
            // sequence, separate from the LevelManager.Levels value and the flyer image name.
            // Calling it on a non-empty pool adds duplicates, and first-match lookups such as
            // GetLevel and FindLevelData then return the earlier copy.
            SaveGameLevelData data0 = new SaveGameLevelData(0, LevelManager.Levels.DevLv08Tutorial, "Flyer_House");
            levelPool.Add(data0);
            SaveGameLevelData data1 = new SaveGameLevelData(1, LevelManager.Levels.Lvl01, "Flyer_House");
            levelPool.Add(data1);
            SaveGameLevelData data2 = new SaveGameLevelData(2, LevelManager.Levels.Lvl03Rancho, "Flyer_Biker");
            levelPool.Add(data2);
            SaveGameLevelData data3 = new SaveGameLevelData(3, LevelManager.Levels.Lvl05Vegas, "Flyer_Casino");
            levelPool.Add(data3);
            SaveGameLevelData data4 = new SaveGameLevelData(4, LevelManager.Levels.Lvl02Neon, "Flyer_Pool");
            levelPool.Add(data4);
            SaveGameLevelData data5 = new SaveGameLevelData(5, LevelManager.Levels.DevLvl06Yacht, "Flyer_Boat");
            levelPool.Add(data5);
            SaveGameLevelData data6 = new SaveGameLevelData(6, LevelManager.Levels.DevLvl07Miami, "Flyer_Miami");
            levelPool.Add(data6);
            SaveGameLevelData data7 = new SaveGameLevelData(7, LevelManager.Levels.DevLv010Bus, "Flyer_Bus");
            levelPool.Add(data7);
            SaveGameLevelData data8 = new SaveGameLevelData(8, LevelManager.Levels.Lvl04SawmillP, "Flyer_OpenAir");
            levelPool.Add(data8);
            SaveGameLevelData data9 = new SaveGameLevelData(9, LevelManager.Levels.Lvl02Roof, "Flyer_Neon");
            levelPool.Add(data9);
            SaveGameLevelData data10 = new SaveGameLevelData(10, LevelManager.Levels.DevLv09Halloween, "Flyer_Halloween");
            levelPool.Add(data10);
            SaveGameLevelData data11 = new SaveGameLevelData(11, LevelManager.Levels.DevLv011Campus, "Flyer_Campus");
            levelPool.Add(data11);
            SaveGameLevelData data12 = new SaveGameLevelData(12, LevelManager.Levels.DevLv012Metro, "Flyer_Metro");
            levelPool.Add(data12);
            SaveGameLevelData data13 = new SaveGameLevelData(13, LevelManager.Levels.DevLvl01Dirt, "Flyer_House");
            levelPool.Add(data13);
            SaveGameLevelData data14 = new SaveGameLevelData(14, LevelManager.Levels.DevLv012MetroBonus, "Flyer_House");
            levelPool.Add(data14);
            SaveGameLevelData data15 = new SaveGameLevelData(15, LevelManager.Levels.Lvl02NeonBonus, "Flyer_Biker");
            levelPool.Add(data15);
            SaveGameLevelData data16 = new SaveGameLevelData(16, LevelManager.Levels.Lvl04SawmillBonus, "Flyer_Casino");
            levelPool.Add(data16);
            SaveGameLevelData data17 = new SaveGameLevelData(17, LevelManager.Levels.Lvl05VegasBonus, "Flyer_Pool");
            levelPool.Add(data17);
            SaveGameLevelData data18 = new SaveGameLevelData(18, LevelManager.Levels.DevLvl06YachtBonus, "Flyer_Boat");
            levelPool.Add(data18);
            SaveGameLevelData data19 = new SaveGameLevelData(19, LevelManager.Levels.Lvl01Bonus, "Flyer_Miami");
            levelPool.Add(data19);
            SaveGameLevelData data20 = new SaveGameLevelData(20, LevelManager.Levels.DevLv09HalloweenBonus, "Flyer_Bus");
            levelPool.Add(data20);
        }

        public void GenerateItemPool()
        {
            // Both purchasable items start locked, because the SaveGameItemData constructor sets
            // open to false.
            itemPool.Add(new SaveGameItemData(Assets.Scripts.Item.ItemTemplate.ItemTidE.Baton));
            itemPool.Add(new SaveGameItemData(Assets.Scripts.Item.ItemTemplate.ItemTidE.BombWithRemoteControll));
        }

        public void GenerateCharacterPool()
        {
            // characterPool[0] is the Common entry only because the constructor calls this on an
            // empty list; Common is the one character open from the start.
            characterPool.Add(new SaveGameCharacterData(NpcStatusData.PlayerTypeE.Common));
            characterPool[0].OpenCharacter();
            characterPool.Add(new SaveGameCharacterData(NpcStatusData.PlayerTypeE.Policeman));
            characterPool.Add(new SaveGameCharacterData(NpcStatusData.PlayerTypeE.Ninja));
            characterPool.Add(new SaveGameCharacterData(NpcStatusData.PlayerTypeE.Girl));
            characterPool.Add(new SaveGameCharacterData(NpcStatusData.PlayerTypeE.Woodman));
        }

        /// <summary>
        /// Marks every record whose number equals currentLevelNum as completed without saving, with
        /// the same effect as CompleteLevel().
        /// </summary>
        public void CompleteCurrentLevel()
        {
            levelPool.ForEach(e =>
            {
                if (e.LevelNumber == currentLevelNum)
                {
                    e.CompleteLevel();
                }
            });
        }

        /// <summary>
        /// Every entry with a matching id is opened, and Save() runs even when no entry matched;
        /// OpenCharacter follows the same pattern for character types.
        /// </summary>
        public void OpenItem(Assets.Scripts.Item.ItemTemplate.ItemTidE tid)
        {
            itemPool.ForEach(e =>
            {
                if (e.ItemTid == tid)
                {
                    e.OpenItem();
                }
            });
            Controllers.Game.SaveGame.SaveGameController.Instance.Save();
        }

        public void OpenCharacter(NpcStatusData.PlayerTypeE type)
        {
            characterPool.ForEach(e =>
            {
                if (e.CharacterType == type)
                {
                    e.OpenCharacter();
                }
            });
            Controllers.Game.SaveGame.SaveGameController.Instance.Save();
        }

        /// <summary>
        /// Returns the flag of the first entry with this id; an id that is not in the pool reads as
        /// locked.
        /// </summary>
        public bool IsOpenItem(Assets.Scripts.Item.ItemTemplate.ItemTidE tid)
        {
            foreach (SaveGameItemData item in itemPool)
            {
                if (item.ItemTid == tid)
                {
                    return item.IsOpen;
                }
            }
            return false;
        }
        public bool IsOpenCharacter(NpcStatusData.PlayerTypeE type)
        {
            foreach (SaveGameCharacterData data in characterPool)
            {
                if (data.CharacterType == type)
                {
                    return data.IsOpen;
                }
            }
            return false;
        }

        /// <summary>
        /// Does nothing for saves already at v2. For older ones it migrates and then saves once
        /// more after the migration has finished.
        /// </summary>
        public void CheckForUpdates()
        {
            if (currentVersion < SaveVersionList.v2)
            {
                UpdateSaveGameData();
                SaveGameController.Instance.Save();
            }
        }

        /// <summary>
        /// def and v1 both go straight to v2. The trailing CheckForUpdates re-checks the version,
        /// and because UpdateToVersion2 has set it to v2 that check returns without recursing
        /// further.
        /// </summary>
        private void UpdateSaveGameData()
        {
            switch (currentVersion)
            {
                case SaveVersionList.def:
                case SaveVersionList.v1:
                    {
                        UpdateToVersion2();
                        break;
                    }

            }
            CheckForUpdates();
        }

        /// <summary>
        /// обновление файла, до второй версии
        /// </summary>
        private void UpdateToVersion2()
        {
            // The version is raised and saved first, then the seven bonus records 14 to 20 are
            // appended; the Save() in CheckForUpdates that follows this migration writes the pool
            // including them.
            Debug.Log("UpdateToVersion2");
            currentVersion = SaveVersionList.v2;
            SaveGameController.Instance.Save();
            SaveGameLevelData data14 = new SaveGameLevelData(14, LevelManager.Levels.DevLv012MetroBonus, "Flyer_House");
            levelPool.Add(data14);
            SaveGameLevelData data15 = new SaveGameLevelData(15, LevelManager.Levels.Lvl02NeonBonus, "Flyer_Biker");
            levelPool.Add(data15);
            SaveGameLevelData data16 = new SaveGameLevelData(16, LevelManager.Levels.Lvl04SawmillBonus, "Flyer_Casino");
            levelPool.Add(data16);
            SaveGameLevelData data17 = new SaveGameLevelData(17, LevelManager.Levels.Lvl05VegasBonus, "Flyer_Pool");
            levelPool.Add(data17);
            SaveGameLevelData data18 = new SaveGameLevelData(18, LevelManager.Levels.DevLvl06YachtBonus, "Flyer_Boat");
            levelPool.Add(data18);
            SaveGameLevelData data19 = new SaveGameLevelData(19, LevelManager.Levels.Lvl01Bonus, "Flyer_Miami");
            levelPool.Add(data19);
            SaveGameLevelData data20 = new SaveGameLevelData(20, LevelManager.Levels.DevLv09HalloweenBonus, "Flyer_Bus");
            levelPool.Add(data20);            
        }

        /// <summary>
        /// освсех текущих сохранений в случае ошибки, или изменения нужно обновить сборку
        /// </summary>
        /// <returns></returns>
        public bool NeedRewriteSavegameAndLoosAllProgress()
        {
            if (currentAssembleVesion == ASSEMBLE_VERSION)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Completes the current level, advances the index, then completes the new current level so
        /// IsLevelOpen reports it open. Example: with currentLevelNum 2, records 2 and 3 become
        /// completed and the index becomes 3. The increment bypasses the CurrentLevelNum setter, so
        /// playedLevelNum is unchanged, and nothing is saved here.
        /// </summary>
        public void NextLevel()
        {
            CompleteLevel();
            currentLevelNum++;
            CompleteLevel();
            Debug.Log("NextLevel=" + currentLevelNum);
        }

        /// <summary>
        /// A current number with no record, such as 21 after NextLevel from 20, yields
        /// LevelManager.Levels.Random.
        /// </summary>
        public LevelManager.Levels GetLevel()
        {
            foreach (SaveGameLevelData data in levelPool)
            {
                if (data.LevelNumber == currentLevelNum)
                {
                    return data.Level;
                }
            }
            return LevelManager.Levels.Random;
        }

        public void CompleteLevel()
        {
            foreach (SaveGameLevelData data in levelPool)
            {
                if (data.LevelNumber == currentLevelNum)
                {
                    data.CompleteLevel();
                }
            }
        }

        public void CompleteLevel(int num)
        {
            foreach (SaveGameLevelData data in levelPool)
            {
                if (data.LevelNumber == num)
                {
                    data.CompleteLevel();
                }
            }
        }

        /// <summary>
        /// Open means completed here: true only when some record with this Levels value has
        /// IsCompleted set. The int overload does the same by level number.
        /// </summary>
        public bool IsLevelOpen(LevelManager.Levels level)
        {
            foreach (SaveGameLevelData data in levelPool)
            {
                if (data.Level == level && data.IsCompleted)
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsLevelOpen(int level)
        {
            foreach (SaveGameLevelData data in levelPool)
            {
                if (data.LevelNumber == level && data.IsCompleted)
                {
                    return true;
                }
            }
            return false;
        }



        /// <summary>
        /// Returns the live list, the same one LevelPool exposes, so changes made by callers go
        /// straight into the saved data.
        /// </summary>
        public List<SaveGameLevelData> GetLevelPool()
        {
            return levelPool;
        }

        public int CurrentLevelNum
        {
            get { return currentLevelNum; }
            // Setting the current level also records it as the last played one.
            set 
            { 
                currentLevelNum = value;
                PlayedLevelNum = value;
            }
        }

        public int PlayedLevelNum
        {
            set { playedLevelNum = value; }
            get { return playedLevelNum; }
        }

        /// <summary>
        /// Returns null when no record has the current number, unlike FindLevelData.
        /// </summary>
        public SaveGameLevelData GetCurrentLevelData()
        {
            foreach (SaveGameLevelData data in levelPool)
            {
                if (data.LevelNumber == currentLevelNum)
                {
                    return data;
                }
            }
            return null;
        }

        /// <summary>
        /// A missing number yields a new placeholder record (number 0, Lvl01, empty flyer name)
        /// instead of null, so callers can read it without a null check; changes to it do not reach
        /// the pool.
        /// </summary>
        public SaveGameLevelData FindLevelData(int index)
        {
            foreach (SaveGameLevelData data in levelPool)
            {
                if (data.LevelNumber == index)
                {
                    return data;
                }
            }
            return SaveGameLevelData.NullSaveGameLevelData();
        }
    }
}
