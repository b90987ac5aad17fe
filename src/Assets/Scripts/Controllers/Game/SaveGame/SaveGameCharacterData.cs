/*
 * Serializable record of one playable character type and whether it is unlocked; it starts locked,
 * and OpenCharacter only ever sets it to open. BinaryFormatter stores these private fields by
 * name, so renaming them affects reading existing saves.
 */
using System;
using Assets.Scripts.Npc;
using UnityEngine;

namespace Assets.Scripts.Controllers.Game.SaveGame
{
    [Serializable]
    public class SaveGameCharacterData
    {
        private NpcStatusData.PlayerTypeE characterType;

        private bool open;

        public SaveGameCharacterData(NpcStatusData.PlayerTypeE type)
        {
            characterType = type;
            open = false;
        }

        public void OpenCharacter()
        {
            Debug.Log("OpenCharacter="+characterType);
            open = true;
        }

        public NpcStatusData.PlayerTypeE CharacterType
        {
            get { return characterType; }
        }

        public bool IsOpen
        {
            get { return open; }
        }
    }
}
