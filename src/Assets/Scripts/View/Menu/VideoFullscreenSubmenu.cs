/*
 * Offers a two-value fullscreen choice, "no" and "yes", backed by
 * GameOptionsController.Instance.Fullscreen. The constructor runs Init, which builds the base
 * children, fills the values, selects the stored option and wires Button0 to PreviousValue and
 * Button1 to NextValue. Each step writes the new value back and calls UpdateGameOptions.
 */
using UnityEngine;
using System;
using App.Core.ButtonsManager;
using App.View;
using Assets.Scripts.Core;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Controllers.Engine;

namespace Assets.Scripts.View.Menu
{
  public class VideoFullscreenSubmenu : SubmenuContext
  {
    public VideoFullscreenSubmenu(GameObject clip)
    {
      Init(clip);
    }

    public void Init(GameObject clip)
    {
      base.InitChilds(clip);

      availableValueList.Add("no");
      availableValueList.Add("yes");

      // Must follow the list fill, since the lookup searches availableValueList.
      ReadCurrentValueFromGameOptions();
      SetNewLabel(currentValue.ToUpper());

      if (_menuButtonsGO[0] != null)
      {
        var buttonPrev = new GestureButton(_menuButtonsGO[0], PreviousValue);
        buttonPrev.SetLabel(Lang.Transl("").ToUpper());
        _menuButtons.Add(buttonPrev);
      }
      else
      {
        Debug.Log("VideoFullscreenSubmenu::Init _menuButtonsGO[0]= null");
      }
      if (_menuButtonsGO[1] != null)
      {
        var buttonNext = new GestureButton(_menuButtonsGO[1], NextValue);
        buttonNext.SetLabel(Lang.Transl("").ToUpper());
        _menuButtons.Add(buttonNext);
      }
      else
      {
        Debug.Log("VideoFullscreenSubmenu::Init _menuButtonsGO[1]= null");
      }
    }

    /// <summary>
    /// Uses an exact string match; with no match, currentIndex and currentValue keep their prior
    /// values.
    /// </summary>
    public void ReadCurrentValueFromGameOptions()
    {
      int i = 0;
      var result = GameOptionsController.Instance.Fullscreen;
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

    override protected void ApplyChanges()
    {
      GameOptionsController.Instance.Fullscreen = currentValue;
      GameOptionsController.Instance.UpdateGameOptions();
    }

    /// <summary>
    /// Leaving hides the video/audio menu and shows the options menu.
    /// </summary>
    override protected void Back()
    {
      Gui.TitleScrn.videoAudioOptionsMenu.Hide();
      Gui.TitleScrn.optionsMenu.Show();
    }
  }
}
