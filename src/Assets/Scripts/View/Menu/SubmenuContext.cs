/*
 * Drives a horizontal option picker: a subclass fills availableValueList, and two GestureButtons
 * step currentIndex through it. InitChilds must run first, since it finds the Submenu child, its
 * Button0 to Button9 objects and the label texts that every later call uses. Each step updates the
 * label and its shadow, calls the ApplyChanges hook and plays a click sound. SelectButtons and
 * DeselectButtons toggle the button highlight and move the submenu between z 0 and 0.5, and
 * ExitSubmenu routes to the Back hook.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using App.Core.ButtonsManager;
using App.View;
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Core;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Controllers.Engine;

namespace Assets.Scripts.View.Menu
{
  public class SubmenuContext
  {
    protected GameObject _clip;
    protected GameObject subMenu;
    /// <summary>
    /// Ordered choices; currentIndex indexes into this list and currentValue mirrors the entry at
    /// that index.
    /// </summary>
    protected List<string> availableValueList = new List<string>();
    protected string currentValue;
    protected int currentIndex;
    protected int _menuButtonWidth;
    protected List<GameObject> _menuButtonsGO = new List<GameObject>();
    protected List<GestureButton> _menuButtons = new List<GestureButton>();
    protected int _menuButtonsCount;
    protected GameObject _buttonsContainer;

    private TKText _label;
    private TKText _labelShadow;

    public SubmenuContext()
    {
    }

    protected void InitChilds(GameObject clip)
    {
      _clip = clip;

      subMenu = GOManager.GetChildByName(_clip, "Submenu");

      _menuButtonsGO = new List<GameObject>();
      _buttonsContainer = GOManager.GetChildByName(subMenu, "Buttons");
      var button = null as GameObject;
      // Probes Button0 to Button9 and skips missing names, so the list stays compact and
      // _menuButtonsCount equals its size.
      for (var i = 0; i < 10; i++)
      {
        button = GOManager.GetChildByName(_buttonsContainer, "Button" + i);
        if (button != null)
        {
          _menuButtonsGO.Add(button);
          _menuButtonsCount++;
        }
      }
      if (_menuButtonsGO.Count > 1)
      {
        // Spacing is the rounded-up x distance between the first two buttons, e.g. 120.2 gives
        // 121; with fewer than two buttons it stays 0.
        _menuButtonWidth = Mathf.CeilToInt(GOManager.Distance(_menuButtonsGO[0], _menuButtonsGO[1]).x);
      }
      _label = new TKText(GOManager.GetChildByName(subMenu, "Label"));
      _labelShadow = new TKText(GOManager.GetChildByName(subMenu, "LabelShadow"));

      // Starts at the same z that DeselectButtons sets, so the initial look matches the deselected
      // state.
      GOManager.SetZ(subMenu, 0.5f, true);
    }

    protected void DestructChilds()
    {
      _menuButtonsGO.Clear();
      // After this the lists are null, so the methods that call ForEach on _menuButtons must not
      // run again.
      _menuButtonsGO = null;
      _menuButtons.Clear();
      _menuButtons = null;
      _buttonsContainer = null;
    }

    public void NextValue()
    {
      // No wraparound: with three values at index 2 the test is 3 <= 2, so nothing changes and no
      // sound plays.
      if ((currentIndex + 1) <= availableValueList.Count - 1)
      {
        currentIndex++;
        currentValue = availableValueList[currentIndex];
        SetNewLabel(currentValue);
        ApplyChanges();
        AudioController.Instance.PlayAudio(AudioController.Instance.S_GUI_CLICK, AudioController.ChannelTypeE.Effects);
      }
    }

    public void PreviousValue()
    {
      if ((currentIndex - 1) >= 0)
      {
        currentIndex--;
        currentValue = availableValueList[currentIndex];
        SetNewLabel(currentValue);
        ApplyChanges();
        AudioController.Instance.PlayAudio(AudioController.Instance.S_GUI_CLICK, AudioController.ChannelTypeE.Effects);
      }
    }

    public void SetNewLabel(string text)
    {
      // SetLabel already copies the text to the shadow, so both end up with the translated,
      // upper-cased string.
      text = Lang.Transl(text).ToUpper();
      SetLabel(text.ToUpper());
      SetLabelShadow(text.ToUpper());
      SetLableColor(Color.white);
      SetLableShadowColor(Gui.GuiTextBlue);
    }
    public void SetLableColor(Color color)
    {
      _label.SetColor(color);
    }
    public void SetLableShadowColor(Color color)
    {
      _labelShadow.SetColor(color);
    }

    public void SetLabel(string label)
    {
      _label.SetText(label);
      SetLabelShadow(label);
    }
    public void SetLabelShadow(string label)
    {
      _labelShadow.SetText(label);
    }
    public void OnMouseOverAllButtons()
    {
      _menuButtons.ForEach((e) => e.MouseOver());
    }
    public string GetLabel()
    {
      return _label.GetText();
    }

    /// <summary>
    /// Runs after each step; the base does nothing.
    /// </summary>
    virtual protected void ApplyChanges() { }

    public void SelectButtons()
    {
      _menuButtons.ForEach((e) => { e.MouseOver(); e.EnablePict(); });
      GOManager.SetZ(subMenu, 0, true);
    }

    public void DeselectButtons()
    {
      _menuButtons.ForEach((e) => { e.MouseOut(); e.DisablePict(); });
      GOManager.SetZ(subMenu, 0.5f, true);
    }

    virtual protected void Back() { }

    public void ExitSubmenu()
    {
      Back();
    }
  }
}
