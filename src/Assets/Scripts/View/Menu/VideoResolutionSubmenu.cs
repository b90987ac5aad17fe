/*
 * Offers three fixed resolutions backed by GameOptionsController.Instance.Resolution. Init follows
 * the same order as the fullscreen picker: base children, value list, stored value lookup, label,
 * then the previous and next buttons on Button0 and Button1.
 */
using System;
using UnityEngine;
using App.Core.ButtonsManager;
using App.View;
using Assets.Scripts.Core;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Controllers.Engine;

namespace Assets.Scripts.View.Menu
{
  public class VideoResolutionSubmenu : SubmenuContext
  {
    public VideoResolutionSubmenu(GameObject clip)
    {
      Init(clip);
    }

    public void Init(GameObject clip)
    {
      base.InitChilds(clip);

      availableValueList.Add("1280x720");
      availableValueList.Add("1600x900");
      availableValueList.Add("1920x1080");

      ReadCurrentValueFromGameOptions();
      SetNewLabel(currentValue.ToUpper());

      // Both Button0 and Button1 must exist under Buttons, because the first two list entries are
      // used directly.
      var buttonPrev = new GestureButton(_menuButtonsGO[0], PreviousValue);
      buttonPrev.SetLabel(Lang.Transl("").ToUpper());
      _menuButtons.Add(buttonPrev);

      var buttonNext = new GestureButton(_menuButtonsGO[1], NextValue);
      buttonNext.SetLabel(Lang.Transl("").ToUpper());
      _menuButtons.Add(buttonNext);

    }
    override protected void ApplyChanges()
    {
      // Stores the selected string, e.g. "1600x900", then asks the controller to apply the
      // options.
      GameOptionsController.Instance.Resolution = currentValue;
      GameOptionsController.Instance.UpdateGameOptions();
    }

    /// <summary>
    /// Sets currentIndex to the position of the stored resolution; a value outside the three listed
    /// leaves the index and value unchanged.
    /// </summary>
    public void ReadCurrentValueFromGameOptions()
    {
      int i = 0;
      var result = GameOptionsController.Instance.Resolution;
      foreach (var e in availableValueList)
      {
        if (e.Equals(result))
        {
          currentIndex = i;
          currentValue = availableValueList[currentIndex];
          break;
        }
        i++;
      }
    }

    override protected void Back()
    {
      Gui.TitleScrn.videoAudioOptionsMenu.Hide();
      Gui.TitleScrn.optionsMenu.Show();
    }
  }
}
