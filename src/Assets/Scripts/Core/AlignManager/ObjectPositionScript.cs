/*
 * Applies a list of ObjectPositionData overrides to its GameObject at Start and whenever an entry
 * is added or removed, in edit mode too. Entries are walked in OrderNum order, so a later matching
 * entry overrides an earlier one.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core.DisplayManager;
using UnityEngine;

namespace Assets.Scripts.Core.AlignManager
{
  [ExecuteInEditMode]
  public class ObjectPositionScript : MonoBehaviour
  {
    public List<ObjectPositionData> Data = new List<ObjectPositionData>();

    public void Start()
    {
      UpdateView();
    }

    public void AddItem()
    {
      // Seeds the new entry with the current local x and y, so turning on IsNewX or IsNewY starts
      // from where the object already is.
      var itemPos = gameObject.transform.localPosition;
      var item = new ObjectPositionData();
      item.NewX = itemPos.x;
      item.NewY = itemPos.y;
      Data.Add(item);
      UpdateView();
    }

    public void RemoveItem(ObjectPositionData item)
    {
      Data.Remove(item);
      UpdateView();
    }

    public List<ObjectPositionData> GetData()
    {
      return Data;
    }   

    public void UpdateView()
    {
      // OrderBy is stable, so entries with equal OrderNum keep their list order.
      var sData = Data.OrderBy(e => e.OrderNum);
      foreach (ObjectPositionData item in sData)
      {
        if (item.IsActive)
        {
          // A global entry reads and writes world position, while the others use local position; a
          // non-matching entry writes back the value it read.
          var pos = item.IsGlobal ? gameObject.transform.position : gameObject.transform.localPosition;
          float n_x = pos.x;
          float n_y = pos.y;
          var z = pos.z;
          if (item.IsEqualsWidth(DisplayController.Width) || item.IsEqualsHeight(DisplayController.Height))
          {
            if (item.IsNewX)
            {
              n_x = item.NewX;
              // Global values are offset from the display's minimum: with MinX at -400 and NewX at
              // 50, x becomes -350.
              if (item.IsGlobal) n_x += DisplayController.MinX;
            }
            if (item.IsNewY)
            {
              n_y = item.NewY;
              if (item.IsGlobal) n_y += DisplayController.MinY;
            }
          }
          if (item.IsGlobal)
          {
            gameObject.transform.position = new Vector3(n_x, n_y, z);
          }
          else
          {
            gameObject.transform.localPosition = new Vector3(n_x, n_y, z);
          }
        }
      }
    }
  }
}
