/*
 * Drives a button built from a GameObject whose Bg child holds Over, Disable and Normal state
 * objects, plus Label, LabelShadow and optional Pict and UObjSign children. A TapGesture
 * registered in Gestures reports start, finish and cancel. Start shows Over and marks the button
 * selected. Finish fires the click callback only while Over is still shown. Cancel restores
 * Normal. A MouseOverHandler added to the clip calls MouseOver for hover highlighting. Active
 * gates the gesture paths and CanBeActive gates hover.
 */
using System;
using App.Core.InputManager;
using App.View;
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Core.ButtonsManager;
using Assets.Scripts.Core.GameObjectManager;
using UnityEngine;
using Object = UnityEngine.Object;

namespace App.Core.ButtonsManager
{
	public class GestureButton
	{
		public bool	Active;

		public bool Selected
		{
			get { return selected; }
		}

		public bool CanBeActive
		{
			get { return canBeActive; }
			set { canBeActive = value; }
		}

		public bool Visible
		{
			get { return visible; }
			set { visible = value; }
		}

		private GameObject _clip;
		private GameObject _bg;
		private GameObject _overClip;
		private GameObject _disableClip;
		private GameObject _normalClip;
		private GameObject _pict;
		private Action _onClick;
		private Action _onStart;
		private Action _onCancel;
		private TapGesture _gesture;
		private TKText _label;
		private TKText _labelShadow;
		private bool selected = false;
		public tk2dSpriteAnimator buttonAnimation;

		private bool canBeActive = true;
		private bool visible = true;

		private bool mouseOver = true;

		private Color labelColor;
		private Color labelShadowColor;

		private Color activeLabelColor;
		private Color activeLabelShadowColor;

		/// <summary>
		/// A null clip returns before anything is wired, leaving Active false and every reference
		/// null. Otherwise the final SetActivate(true) always takes effect because Active starts
		/// false, so Normal is shown and Disable hidden.
		/// </summary>
		public GestureButton(GameObject clip, Action onClick, Action onStart = null, Action onCancel = null)
		{
			if (clip == null)
			{
				return;
			}
			_onClick = onClick;
			_onCancel = onCancel;
			_onStart = onStart;
			_clip = clip;
			_bg = GOManager.GetChildByName(_clip, "Bg");
			_overClip = GOManager.GetChildByName(_bg, "Over");
			_disableClip = GOManager.GetChildByName(_bg, "Disable");
			_normalClip = GOManager.GetChildByName(_bg, "Normal");
			_pict = GOManager.GetChildByName(_clip, "Pict");
			_gesture = new TapGesture();
			_gesture.Target = _clip;
			_gesture.OnStart = StartGesture;
			_gesture.OnFinish = ClickGesture;
			_gesture.OnCancel = CancelGesture;
			Gestures.Add(_gesture);
			_label = new TKText(GOManager.GetChildByName(_clip, "Label"));
			_labelShadow = new TKText(GOManager.GetChildByName(_clip, "LabelShadow"));
			var mouseOverHandler = _clip.AddComponent<MouseOverHandler>();
			mouseOverHandler.Init(this);
			GameObject uobj_sign = GOManager.GetChildByName(_clip, "UObjSign");
			if (uobj_sign!=null)
			{
				buttonAnimation = uobj_sign.GetComponent<tk2dSpriteAnimator>();
			}
			 SetActivate(true);
		}

		private void StartGesture(GestureEvent evt)
		{
			if (Active)
			{
				GOManager.DeactivateAllChilds(_bg);
				_overClip.SetActive(true);
				selected = true;
				if (_onStart != null)
				{
					_onStart();
				}
			}
		}

		private void ClickGesture(GestureEvent evt)
		{
			// Over is turned on by StartGesture or by MouseOver; if neither has shown it, a
			// finishing tap changes nothing and no callback fires.
			if (Active && _overClip != null && _overClip.active)
			{
				GOManager.DeactivateAllChilds(_bg);
				if (_normalClip != null)
				{
					_normalClip.SetActive(true);
				}
				if (_onClick != null)
				{
					_onClick();
				}
			}
		}

		/// <summary>
		/// Click path that bypasses the gesture. It plays the GUI click sound and invokes the
		/// callback, turning Normal on without touching the other Bg children.
		/// </summary>
		public void OnClick()
		{
			if (Active) {
				AudioController.Instance.PlayAudio (AudioController.Instance.S_GUI_CLICK, AudioController.ChannelTypeE.Effects, false, false);
				if (_normalClip != null) {
					_normalClip.SetActive (true);
				}
				if (_onClick != null) {
					_onClick ();
				}
			}
		}

		private void CancelGesture(GestureEvent evt)
		{
			if (Active)
			{
				GOManager.DeactivateAllChilds(_bg);
				if (_normalClip != null)
				{
					_normalClip.SetActive(true);
				}
				if (_onCancel != null)
				{
					_onCancel();
				}
			}
		}

		public void SetLabel(string label)
		{
			_label.SetText(label);
			SetLabelShadow (label);
	
		}

		public void SetLabelShadow(string label)
		{
			_labelShadow.SetText(label);
		}

		

		/// <summary>
		/// Does nothing when the value is unchanged. Otherwise it hides every Bg child, including
		/// Over, and shows Normal when active or Disable when inactive.
		/// </summary>
		public void SetActivate(bool value)
		{
			if (value != Active)
			{
				Active = value;
				GOManager.DeactivateAllChilds(_bg);
				if (_normalClip != null)
				{
					_normalClip.SetActive(Active);
				}
				if (_disableClip != null)
				{
					_disableClip.SetActive(!Active);
				}
				
			}
		}

		public void SetVisible(bool value)
		{
			GOManager.SetActive(_clip, value);
		}

		/// <summary>
		/// Unlike the gesture paths this ignores Active, which MouseOverHandler checks instead. It
		/// swaps to the active label colours and fires the start callback on every call it
		/// receives.
		/// </summary>
		public void MouseOver()
		{
			if (!CanBeActive) {

				return;
			}
			_overClip.SetActive(true);
			selected = true;
			SetLableColor (activeLabelColor);
			SetLableShadowColor (activeLabelShadowColor);
			if (_onStart != null)
			{
				_onStart();
			}
		}

		public void MouseOut()
		{
			if (!CanBeActive) {
				return;
			}
			_overClip.SetActive(false);
			selected = false;
			SetLableColor (labelColor);
			SetLableShadowColor (labelShadowColor);
		}
		private void SetLableColor(Color color)
		{
			_label.SetColor(color);
		}
		private void SetLableShadowColor(Color color)
		{
			_labelShadow.SetColor(color);
		}
		/// <summary>
		/// Also resets the hover colours to Gui.GuiTextRed and Gui.GuiTextUltramarine. Call
		/// SetActiveLabelColors after this to keep custom hover colours.
		/// </summary>
		public void SetLabelColors(Color lColor, Color lShadowColor)
		{
			labelColor = lColor;
			_label.SetColor(labelColor);
			labelShadowColor = lShadowColor;
			_labelShadow.SetColor(labelShadowColor);

			activeLabelColor = Gui.GuiTextRed;
			activeLabelShadowColor = Gui.GuiTextUltramarine;
		}
		public void SetActiveLabelColors(Color lColor, Color lShadowColor)
		{
			activeLabelColor = lColor;
			activeLabelShadowColor = lShadowColor;
		}
		/// <summary>
		/// Unregisters the gesture before destroying it, then releases the callbacks, the Bg
		/// objects and both labels. Methods that use _bg, _overClip or the labels will find null
		/// afterwards; Pict and buttonAnimation are kept.
		/// </summary>
		public void Destruct()
		{
			Gestures.Remove(_gesture);
			if (_gesture != null)
			{
				_gesture.Destruct();
				_gesture = null;
			}
			_onClick = null;
			_onCancel = null;
			_onStart = null;
			_clip = null;
			_bg = null;
			_overClip = null;
			_disableClip = null;
			_normalClip = null;
			_label.Destruct();
			_label = null;
			_labelShadow.Destruct();
			_labelShadow = null;
		}

		public string GetClipName()
		{
			return _clip.name;
		}

		public void SetMouseOver(bool val)	{
			mouseOver = val;
		}
		public bool GetMouseOver()	{
			return mouseOver;
		}

		public void EnablePict() {
			_pict.SetActive (true);
		}

		public void DisablePict() {
			_pict.SetActive (false);
		}

		/// <summary>
		/// Plays only when the UObjSign animator exists and has a clip with that name; otherwise
		/// the call is ignored.
		/// </summary>
		public void SetAnimation(string animation)	{

			if (buttonAnimation!=null)	{
				if (buttonAnimation.GetClipByName(animation)!=null)
					buttonAnimation.Play(animation);
			}
		}
	}
}
