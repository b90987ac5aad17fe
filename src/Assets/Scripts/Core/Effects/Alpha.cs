/*
 * Fades a GameObject hierarchy by writing one alpha into the colour of every tk2d sprite, tk2d
 * text mesh and GeneratedMesh collected from it, leaving RGB unchanged. Fades are queued on a
 * private TaskExecutor as a run of SetAlpha steps followed by the optional completion callback,
 * and a new fade clears the queue first. The collected lists are a snapshot, so children created
 * later need AddChild or UpdateChilds.
 */
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.TaskManager;
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Utilites.MeshGenerator;

namespace Assets.Scripts.Core.Effects
{
	public class Alpha
	{
		private GameObject _clip;
		private List<tk2dBaseSprite> _spriteList = new List<tk2dBaseSprite>();
		private List<tk2dTextMesh> _textList = new List<tk2dTextMesh>();
		private List<GeneratedMesh> _meshList = new List<GeneratedMesh>();
		private double _alpha = 1;
		public Action OnFadeOut;
		public Action OnFadeIn;
		private TaskExecutor _taskExecutor = new TaskExecutor();

		public Alpha(GameObject clip)
		{
			_clip = clip;
			if (_clip == null)
			{
				return;
			}
			InitLists(_clip);
		}

		public void UpdateChilds()
		{
			_spriteList = new List<tk2dBaseSprite>();
			_textList = new List<tk2dTextMesh>();
			_meshList = new List<GeneratedMesh>();
			InitLists(_clip);
			SetAlpha(_alpha);
		}

		public void AddChild(GameObject child)
		{
			InitLists(child);
		}

		/// <summary>
		/// Each object lands in at most one list, checked as sprite, then text, then mesh, and the
		/// recursion covers every descendant. Nothing checks for duplicates, so adding an already
		/// collected child lists it twice.
		/// </summary>
		private void InitLists(GameObject parent)
		{
			tk2dBaseSprite sprite = parent.GetComponent<tk2dBaseSprite>();
			tk2dTextMesh text = parent.GetComponent<tk2dTextMesh>();
			GeneratedMesh gm = parent.GetComponent<GeneratedMesh>();
			if (sprite != null)
			{
				_spriteList.Add(sprite);
			}
			else if (text != null)
			{
				_textList.Add(text);
			}
			else if (gm != null)
			{
				_meshList.Add(gm);
			}
			foreach (Transform child in parent.transform)
			{
				InitLists(child.gameObject);
			}
		}

		public double GetCurrAlpha()
		{
			return _alpha;
		}

		/// <summary>
		/// Matches by instance ID and removes only the first entry per list for that exact object,
		/// not its descendants. The break ends each loop right after the removal.
		/// </summary>
		public void RemoveChild(GameObject instance)
		{
			foreach (tk2dBaseSprite t in _spriteList)
			{
				if (t.gameObject.GetInstanceID() == instance.GetInstanceID())
				{
					_spriteList.Remove(t);
					break;
				}
			}
			foreach (tk2dTextMesh t in _textList)
			{
				if (t.gameObject.GetInstanceID() == instance.GetInstanceID())
				{
					_textList.Remove(t);
					break;
				}
			}
			foreach (GeneratedMesh t in _meshList)
			{
				if (t.gameObject.GetInstanceID() == instance.GetInstanceID())
				{
					_meshList.Remove(t);
					break;
				}
			}
		}

		public void SetAlpha(double alpha)
		{
			_alpha = alpha;
			Color c = new Color();
			foreach (tk2dBaseSprite sprite in _spriteList)
			{
				if (sprite == null)
				{
					continue;
				}
				c = sprite.color;
				sprite.color = new Color(c.r, c.g, c.b, (float)alpha);
			}
			foreach (GeneratedMesh gm in _meshList)
			{
				if (gm == null)
				{
					continue;
				}
				c = gm.ColorVerts;
				gm.ColorVerts = new Color(c.r, c.g, c.b, (float)alpha);
			}
			foreach (tk2dTextMesh text in _textList)
			{
				if (text == null)
				{
					continue;
				}
				c = text.color;
				text.color = new Color(c.r, c.g, c.b, (float) alpha);
				text.Commit();
			}
		}

		public void FadeIn(double finishAlpha, int frames, bool zero = true, int delay = 0)
		{
			if (zero)
			{
				SetAlpha(0);
			}
			// Returns before Clean when already at the target, so a fade still queued keeps
			// running.
			if (finishAlpha == _alpha)
			{
				return;
			}
			_taskExecutor.Clean();
			// Steps start from _alpha as read now. Going from 0 to 1 over 4 frames with no delay,
			// add is 0.25 and the tasks set 0, 0.25, 0.5, 0.75 and 1. The delay adds extra tasks
			// holding the start value. With frames 0 no step runs, and only the start value and
			// the callback are queued.
			double add = (finishAlpha - _alpha) / frames;
			for (int i = 0; i <= delay; i++)
			{
				_taskExecutor.AddInstantTask(new TaskAction(SetAlpha, _alpha));
			}
			for (int i = 1; i <= frames; i++)
			{
				_taskExecutor.AddInstantTask(new TaskAction(SetAlpha, _alpha + add*i));
			}
			if (OnFadeIn != null)
			{
				_taskExecutor.AddInstantTask(new TaskAction(OnFadeIn));
			}
		}

		public void FadeOut(double finishAlpha = 0, int frames = 20, int delay = 0)
		{
			if (finishAlpha == _alpha)
			{
				return;
			}
			_taskExecutor.Clean();
			double add = (finishAlpha - _alpha) / frames;
			for (int i = 0; i <= delay; i++)
			{
				_taskExecutor.AddInstantTask(new TaskAction(SetAlpha, _alpha));
			}
			for (int i = 1; i <= frames; i++)
			{
				_taskExecutor.AddInstantTask(new TaskAction(SetAlpha, _alpha + add*i));
			}
			if (OnFadeOut != null)
			{
				_taskExecutor.AddInstantTask(new TaskAction(OnFadeOut));
			}
		}

		public void Destruct()
		{
			// Leaves the objects fully opaque before the executor is destroyed.
			SetAlpha(1);
			_clip = null;
			if (_taskExecutor != null)
			{
				_taskExecutor.Destruct();
			}
			_taskExecutor = null;
		}

		public void SetActive(bool value)
		{
			GOManager.SetActive(_clip, value);
		}
	}
}
