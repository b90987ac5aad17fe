/*
 * Holds a singleton list of registered Aligners and the display size it last recorded. Init
 * records DisplayController's size. UpdateEditorScene repositions every active Aligner found in
 * the scene, registered or not. Add removes before adding, so an Aligner that is started and
 * enabled is listed only once.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.DisplayManager;
using UnityEngine;

namespace Assets.Scripts.Core.AlignManager
{
  public class AlignerController
  {
    private static readonly AlignerController _instance = new AlignerController();

    private List<Aligner> _list = new List<Aligner>();
    private int _screenWidth;
    private int _screenHeight;

    private bool _overrideAligner = false;

    private AlignerController()
    {
    }

    public static AlignerController Instance { get { return _instance; } }

    public static void Init()
    {
      Instance.UpdateScreenSize();
    }

    public static void UpdateEditorScene()
    {
      var objects = GameObject.FindSceneObjectsOfType(typeof(GameObject));
      foreach (GameObject anObject in objects)
      {
        var aligner = anObject.GetComponent<Aligner>();
        // Goes by the component's active flag and passes 0,0 as factors.
        if (aligner != null && aligner.active)
        {
          aligner.UpdatePosition(0,0);
        }
      }
    }

    public static void Add(Aligner aligner)
    {
      Remove(aligner);
      Instance._list.Add(aligner);
    }

    public static void Remove(Aligner aligner)
    {
      Instance._list.Remove(aligner);
    }

    private void UpdateScreenSize()
    {
      _screenWidth = DisplayController.Width;
      _screenHeight = DisplayController.Height;
    }

    /// <summary>
    /// Compares Unity's Screen size with the cached size; the factors use the old cache, read
    /// before UpdateScreenSize overwrites it, and then every listed aligner is repositioned.
    /// </summary>
    private void UpdatePosition()
    {
      // Re-layout happens when either screen dimension differs from the cached size.
      if (Screen.width == _screenWidth && Screen.height == _screenHeight) return;

      var factorX = DisplayController.Width/_screenWidth;
      var factorY = DisplayController.Height/_screenHeight;
      UpdateScreenSize();

      _list.ForEach(al => al.UpdatePosition(factorX, factorY));
    }
  }
}
