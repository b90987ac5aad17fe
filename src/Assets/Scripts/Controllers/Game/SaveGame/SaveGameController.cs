/*
 * Process-wide singleton that holds one SaveGameData and persists it with BinaryFormatter to
 * savedGames.gd under Application.persistentDataPath. Load reads that file if it exists and
 * replaces the data with a fresh object when it asks for a rewrite; CheckForUpdates then runs on
 * it. Any exception while loading also yields fresh data. Save does nothing until Load or
 * CreateNewSaveGameData has produced data.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

namespace Assets.Scripts.Controllers.Game.SaveGame
{
    public class SaveGameController
    {
        private static SaveGameController instance = new SaveGameController();


        public static SaveGameController Instance
        {
            get { return instance; }
        }

        private SaveGameData saveGame;

        public void CreateNewSaveGameData()
        {
            saveGame = new SaveGameData();
            Save();
        }

        public SaveGameData GetSaveGameData()
        {
            return saveGame;
        }

        public bool SaveGameDataExists()
        {
            return saveGame != null;
        }

        public void Save()
        {
            if (saveGame == null)
                return;

            BinaryFormatter bf = new BinaryFormatter();
            String path = Application.persistentDataPath + "/savedGames.gd";

            // File.Create overwrites the existing save on every Save.
            FileStream file = File.Create(path);

            bf.Serialize(file, saveGame);
            file.Close();
        }

        public void Load()
        {
            try
            {
                // With no file, saveGame stays as it was, which is null on a first run, so
                // SaveGameDataExists reports false and the caller can create new data.
                if (File.Exists(Application.persistentDataPath + "/savedGames.gd"))
                {
                    BinaryFormatter bf = new BinaryFormatter();
                    using (FileStream file = File.Open(Application.persistentDataPath + "/savedGames.gd", FileMode.Open))
                    {
                        saveGame = (SaveGameData)bf.Deserialize(file);
                    }

                    // CheckForUpdates still runs when the loaded data has just been replaced with
                    // a fresh object.
                    if (saveGame.NeedRewriteSavegameAndLoosAllProgress())
                    {
                        saveGame = new SaveGameData();
                    }
                    saveGame.CheckForUpdates();
                }
            }
            catch (Exception e)
            {
                // The fallback data is held only in memory and reaches disk on the next Save.
                Debug.Log("Load save game exception" +e);
                saveGame = new SaveGameData();
            }
        }

        public void CheckOpenAfterPartyLevels()
        {
            if(saveGame == null)
                return;
            
            foreach (var levelData in saveGame.GetLevelPool())
            {
                // Completing level 12 also marks levels 13 and 14 completed and saves. This runs
                // for every matching entry, so duplicate level-12 entries cause repeated saves.
                if (levelData.LevelNumber == 12 && levelData.IsCompleted)
                {
                    saveGame.CompleteLevel(13);
                    saveGame.CompleteLevel(14);
                    Save();
                }
            }
        }
    }
}
