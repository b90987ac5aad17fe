using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Utilites.Debug
{
    /// <summary>
    /// Per-object log (an NPC's, while EnterPointMainMenu.LogNpc is on), kept on the object to be
    /// read in the inspector; nothing is printed.
    /// </summary>
    public class ObjectLogger : MonoBehaviour
    {
        public List<string> Log = new List<string>();

        public void AddLog(string log)
        {
            Log.Add(Time.frameCount + ": " + log);
        }

        public int GetLogCount()
        {
            return Log.Count;
        }

        public void ClearLog()
        {
            Log.Clear();
        }
    }
}
