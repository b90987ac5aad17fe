/*
 * Places its GameObject at a screen edge, centre or corner taken from DisplayController's bounds,
 * plus a pixel offset. That offset can be scaled by how the current display size compares with a
 * reference resolution. The component registers with AlignerController on Start and on OnEnable,
 * and unregisters on destroy. In edit mode it moves only when UpdateInEditor is set.
 */
using Assets.Scripts.Core.DisplayManager;
using UnityEngine;

namespace Assets.Scripts.Core.AlignManager
{
  [ExecuteInEditMode]
  public class Aligner : MonoBehaviour
  {
    public enum HorizontalPosition
    {
      Left,
      Middle,
      Right
    }

    public enum RelativeToScreen
    {
      ToX,
      ToY,
      ToXY,
      False
    }

    public enum VerticalPosition
    {
      Top,
      Center,
      Bottom
    }

    public HorizontalPosition Horizontal;
    public VerticalPosition Vertical;
    public RelativeToScreen Relative = RelativeToScreen.False;

    public int OffsetX;
    public int OffsetY;

    public bool UpdateInEditor = false;
    /// <summary>
    /// Reference size for scaling offsets; when left at zero, Awake fills it with the current
    /// screen size.
    /// </summary>
    public Vector2 ScreenResolution;

    public bool UpdateAligner = true;

    private void Awake()
    {
      if (ScreenResolution == Vector2.zero)
        ScreenResolution = new Vector2(Screen.width, Screen.height);
    }

    private void Start()
    {
      UpdatePosition(1, 1);
      AlignerController.Add(this);
    }

    private void OnEnable()
    {
      UpdatePosition(1, 1);
      AlignerController.Add(this);
    }

    public void OnDestroy()
    {
      AlignerController.Remove(this);
    }

    /// <summary>
    /// Recomputes the position from DisplayController on each call and keeps the current z.
    /// </summary>
    public void UpdatePosition(double factorX, double factorY)
    {
      if (!Application.isPlaying && !UpdateInEditor) return;
      
      int posX = DisplayController.MinX;
      int posY = DisplayController.MinY;

      if (Horizontal == HorizontalPosition.Middle)
        posX = DisplayController.CenterX;
      else if (Horizontal == HorizontalPosition.Right)
        posX = DisplayController.MaxX;

      // Top maps to MaxY, so y grows upward.
      if (Vertical == VerticalPosition.Center)
        posY = DisplayController.CenterY;
      else if (Vertical == VerticalPosition.Top)
        posY = DisplayController.MaxY;

      var posYY = 0;
      var posXX = 0;
      if (Relative == RelativeToScreen.ToX  ||  Relative == RelativeToScreen.ToXY)
      {
        // Simplifies to OffsetX * Width / ScreenResolution.x, truncated to int: an offset of 100
        // at a reference width of 800 on a 1600-wide display gives 200.
        posXX = (int)(OffsetX - (OffsetX - OffsetX * (DisplayController.Width / ScreenResolution.x)));
      }
      if (Relative == RelativeToScreen.ToY || Relative == RelativeToScreen.ToXY)
      {
        // Same scaling for y but negated, so a scaled OffsetY moves down, while the unscaled
        // OffsetY used by False and ToX moves up.
        posYY = -(int)(OffsetY - (OffsetY - OffsetY * (DisplayController.Height / ScreenResolution.y)));
      }


      
      if (Relative == RelativeToScreen.ToX)
      {
        posX += posXX;
        posY += OffsetY;
      }
      else if (Relative == RelativeToScreen.ToY)
      {
        posY += posYY;
        posX += OffsetX;
      }
      else if (Relative == RelativeToScreen.ToXY)
      {
        posY += posYY;
        posX += posXX;
      }
      else if (Relative == RelativeToScreen.False)
      {
        posX += OffsetX;
        posY += OffsetY;
      }
      gameObject.transform.position = new Vector3(posX, posY, gameObject.transform.position.z);
     
      
    }
  }
}
