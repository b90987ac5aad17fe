using System;
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.Npc;

namespace Assets.Scripts.Controllers.Game.SaveGame
{
    [Serializable]
    public class SaveGameLevelData
    {
        /// <summary>
        /// levelNumber-  собственный номер уровня, игры, он не должен совпадать с номером сцены
        /// </summary>
        private int levelNumber;

        /// <summary>
        /// level - имя уровня из класса    LevelManager.Levels
        /// </summary>
        private LevelManager.Levels level;

        /// <summary>
        /// completed -паказывает завершен ли уровень в полном размере
        /// </summary>
        private bool completed;

        /// <summary>
        /// flyer - имя файла, с картинкой, для отображения на карте 
        /// </summary>
        private string flyerName;

        /// <summary>
        /// score= колчество очков за уровень
        /// </summary>
        private int score;

        /// <summary>
        ///время прохождения уровня
        /// </summary>
        private int time;

        /// <summary>
        /// Список типоов рыцарей, с которыми был пройден этот уровень для покупки предметов
        /// </summary>
        private List<NpcStatusData.PlayerTypeE> completedWithCharacter;

        /// <summary>
        /// Список типоов рыцарей, с которыми был пройден этот уровень для покупки предметов - обновленная версия без повторений
        /// </summary>
        private List<NpcStatusData.PlayerTypeE> completedWithCharacterNew;

        public SaveGameLevelData(int num, LevelManager.Levels lev, string flyer)
        {
            levelNumber = num;
            level = lev;
            flyerName = flyer;
            score = 0;
            time = 0;
            completedWithCharacter = new List<NpcStatusData.PlayerTypeE>();
            completedWithCharacterNew = new List<NpcStatusData.PlayerTypeE>();
        }

        public int LevelNumber
        {
            get { return levelNumber; }
        }

        public LevelManager.Levels Level
        {
            get { return level; }
        }

        public bool IsCompleted
        {
            get { return completed; }
        }

        public string FlyerName
        {
            get { return flyerName; }
        }

        public void CompleteLevel()
        {
            completed = true;
        }

        public int Score
        {
            get { return score; }
            set
            {
                if (value > score)
                {
                    score = value;
                }
            }
        }

        /// <summary>
        /// время прохождения уровня, хранит самое быстрое время
        /// </summary>
        public int Time
        {
            get { return time; }
            set
            {
                if (time == 0)
                {
                    time = value;
                }
                else if (value > 0 && value < time)
                {
                    time = value;
                }
            }
        }

        /// <summary>
        /// Возвращает список типоов рыцарей, с которыми был пройден этот уровень для покупки предметов, использовать его нельзя
        ///  необходимо использовать метод   GetUniqueCompletedWithCharacterList()
        /// </summary>
        public List<NpcStatusData.PlayerTypeE> CompletedWithCharacter
        {
            get { return completedWithCharacterNew; }
        }

        /// <summary>
        /// Возвращает список типоов рыцарей, с которыми был пройден этот уровень для покупки предметов
        /// </summary>
        public List<NpcStatusData.PlayerTypeE> GetUniqueCompletedWithCharacterList()
        {
            if (completedWithCharacterNew == null)
            {
                completedWithCharacterNew = new List<NpcStatusData.PlayerTypeE>();
            }
            
            List<NpcStatusData.PlayerTypeE> uniqueList = new List<NpcStatusData.PlayerTypeE>();

            completedWithCharacterNew.ForEach(npc =>
            {
                if (!uniqueList.Contains(npc))
                {
                    uniqueList.Add(npc);
                }
            });
            return uniqueList;
        }

        /// <summary>
        /// (Только обновленная версия работает)Добавляет в список совершенных уровней тип рыцаря с которым был завершен уровнь
        /// </summary>
        public void AddCompletedCharacter(NpcStatusData.PlayerTypeE npc)
        {
            if (completedWithCharacterNew == null)
            {
                completedWithCharacterNew = new List<NpcStatusData.PlayerTypeE>();
            }

            if (npc.Equals(NpcStatusData.PlayerTypeE.Common))
            {
                return;
            }

            if (!completedWithCharacterNew.Contains(npc))
            {
                completedWithCharacterNew.Add(npc);
            }
        }

        public static SaveGameLevelData NullSaveGameLevelData()
        {
            return new SaveGameLevelData(0, LevelManager.Levels.Lvl01, string.Empty);
        }
    }
}
