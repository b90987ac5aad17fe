/*
 * Describes one serialisable position override. It holds a rule on display width or height (less
 * than, more than, or equal within DELTA pixels of a preset or custom size) and the x and/or y to
 * use when that rule holds. ObjectPositionScript applies these entries in OrderNum order. GetTitle
 * builds a label such as "Width < x800".
 */
using System;

namespace Assets.Scripts.Core.AlignManager
{
  [Serializable]
  public class ObjectPositionData
  {
    /// <summary>
    /// Tolerance for Equals: with a width of 1024, any value from 1019 to 1029 matches.
    /// </summary>
    private const int DELTA = 5;
    
    public bool IsActive = true;
    public bool IsFold = true;
    public bool IsGlobal;
    public bool IsNewX;
    public bool IsNewY;
    public float NewX;
    public float NewY;
    public CompareType Compare = CompareType.Equals;
    public OverrideType Override;
    public WidthType Width;
    public HeightType Height;
    public float CustomWidth;
    public float CustomHeight;
    public int OrderNum = 0;

    public enum CompareType
    {
      Less,
      More,
      Equals
    }

    public enum OverrideType
    {
      Width,
      Height
    }

    public enum WidthType
    {
      Custom,
      x480,
      x800,
      x960,
      x1024,
      x1280,
      x1920
    }

    public enum HeightType
    {
      Custom,
      x320,
      x480,
      x600,
      x640,
      x768,
      x800,
      x1536
    }

    /// <summary>
    /// Custom, and any unmatched value, fall through to CustomWidth.
    /// </summary>
    public float GetWidthValue()
    {
      if (Width == WidthType.x480) return 480;
      if (Width == WidthType.x800) return 800;
      if (Width == WidthType.x960) return 960;
      if (Width == WidthType.x1024) return 1024;
      if (Width == WidthType.x1280) return 1280;
      if (Width == WidthType.x1920) return 1920;

      return CustomWidth;
    }

    public float GetHeightValue()
    {
      if (Height == HeightType.x320) return 320;
      if (Height == HeightType.x480) return 480;
      if (Height == HeightType.x600) return 600;
      if (Height == HeightType.x640) return 640;
      if (Height == HeightType.x768) return 768;
      if (Height == HeightType.x800) return 800;
      if (Height == HeightType.x1536) return 1536;

      return CustomHeight;
    }

    /// <summary>
    /// Only an entry that overrides width can match. Less means the display value is below the
    /// preset and More means above it, while Equals uses DELTA. Example: Less with x800 matches 799
    /// but not 800.
    /// </summary>
    public bool IsEqualsWidth(float value)
    {
      if (Override != OverrideType.Width) return false;

      var val = GetWidthValue();
      if (Compare == CompareType.Less) return val > value;
      if (Compare == CompareType.More) return val < value;
      else  return value >= val - DELTA && value <= val + DELTA;
    }

    /// <summary>
    /// Height counterpart of IsEqualsWidth; true only when Override is Height.
    /// </summary>
    public bool IsEqualsHeight(float value)
    {
      if (Override != OverrideType.Height) return false;
      
      var height = GetHeightValue();
      if(Compare == CompareType.Less) return height > value;
      if (Compare == CompareType.More) return height < value;
      else  return value >= height - DELTA && value <= height + DELTA;
    }

    /// <summary>
    /// Custom sizes print as the number, for example "Height = 720" for a CustomHeight of 720.
    /// </summary>
    public string GetTitle()
    {
      var val = Override.ToString();
      if (Compare == CompareType.Equals) val += " = ";
      if (Compare == CompareType.Less) val += " < ";
      if (Compare == CompareType.More) val += " > ";

      if (Override == OverrideType.Width)
      {
        if (Width == WidthType.Custom)
        {
          val += CustomWidth;
        }
        else
        {
          val += Width.ToString();
        }
      }
      else
      {
        if (Height == HeightType.Custom)
        {
          val += CustomHeight;
        }
        else
        {
          val += Height.ToString();
        }
      }
      return val;
    }
  }
}
