/*
 * Static screen metrics. Init measures the screen or an override size, picks a display class, and
 * computes a usable rectangle that can leave equal side margins on wide Normal screens. Mult,
 * FloatMult, GetMaxWidth and GetMaxHeight scale values by that class. SetOverride must come before
 * Init to affect the class. The bound properties hold zero until Init runs, except Width and
 * Height, which start as the raw Screen size.
 */
using UnityEngine;

namespace Assets.Scripts.Core.DisplayManager
{
	public static class DisplayController
	{
		public enum DisplayType
		{
			Normal,
			FullHd,
			Retina
		}

		public static DisplayController.DisplayType CurrentDisplayType = DisplayController.DisplayType.Normal;

		/// <summary>
		/// Starts true with FullHd, so unless SetOverride(false, ...) is called first, Init always
		/// ends with FullHd.
		/// </summary>
		private static bool
			_overrideDisplay = true;

		private static DisplayType
			_overrideDisplayType = DisplayType.FullHd;

		private static int _maxNativeWidth = 1280;
		private static int _maxNativeHeight = 800;

		private static int
			_currentWidth = 0,
			_currentHeight = 0,

			_minX = 0,
			_minY = 0,
			_maxX = 0,
			_maxY = 0,
			_centerX = 0,
			_centerY = 0;
		
		private static int
			_width = Screen.width,
			_height = Screen.height;

		private static bool	
			_isOverride	= false,
			_isRetina = false;

		public static int MinX
		{
			get{
				return _minX;
			}
		}
		public static int MinY
		{
			get{
				return _minY;
			}
		}
		public static int MaxX
		{
			get{
				return _maxX;
			}
		}
		public static int MaxY
		{
			get{
				return _maxY;
			}
		}
		public static int CenterX
		{
			get{
				return _centerX;
			}
		}
		public static int CenterY
		{
			get{
				return _centerY;
			}
		}
		public static bool IsOverride
		{
			get{
				return _isOverride;
			}
		}
		public static int Width
		{
			get{
				return _width;
			}
		}
		public static int Height
		{
			get{
				return _height;
			}
		}

		public static void SetOverride(bool overrideDisplay, DisplayType currentDisplayType)	{
			_overrideDisplay = overrideDisplay;
			_overrideDisplayType = currentDisplayType;
		}


		/// <summary>
		/// overrideDisplay here only replaces the measured size and camera zoom; the display class
		/// override comes from SetOverride.
		/// </summary>
		public static void Init(bool overrideDisplay = false, int width = 2048, int height = 1536, float zoom = 1)
		{
			if (overrideDisplay)
			{
                _currentWidth = width;
                _currentHeight = height;
                tk2dCamera camera = Camera.main.GetComponent<tk2dCamera>();
                camera.ZoomFactor = zoom;
			}
			else
			{
				_currentHeight = Screen.height;
				_currentWidth = Screen.width;
			}

			_isRetina = _currentWidth > 1600;

			CurrentDisplayType = DisplayController.DisplayType.Normal;

			// A width of exactly 2000, or of 1500 and below, stays Normal. A width of 1800 gives
			// FullHd and 2048 gives Retina.
			if (_currentWidth > 1500 && _currentWidth < 2000)  {
				CurrentDisplayType = DisplayController.DisplayType.FullHd;

			} else if (_currentWidth > 2000) {
				CurrentDisplayType = DisplayController.DisplayType.Retina;

			}

			if (_overrideDisplay) {
				CurrentDisplayType = _overrideDisplayType;
			}

            int horizontalOffset = 0;
            int verticalOffset = 0;

            if (NeedVerticalLines())
            {
                // Centres a 1280-wide area. 1366 gives ceil(43) = 43, so MinX is 43, MaxX 1323 and
                // Width 1280; 1367 gives ceil(43.5) = 44 and Width 1279.
                horizontalOffset = Mathf.CeilToInt((float)(_currentWidth - _maxNativeWidth) / 2);
            }


            _minX = 0 + horizontalOffset;
            _minY = 0;
            _maxX = _currentWidth - _minX;
            _maxY = _currentHeight - _minY;

            _centerX = _currentWidth / 2;
            _centerY = _currentHeight / 2;

            // True only when a side margin was applied, since MinY is always 0.
            _isOverride = ((_minX != 0) || (_minY != 0));

            _width = _maxX - _minX;
            _height = _maxY - _minY;
		}

		/// <summary>
		/// Rescales by origScreen/currScreen, so 100 with 2048 and 1024 gives 200. It returns 0
		/// instead of dividing by zero.
		/// </summary>
		public static float ValueToScreen(float value, int origScreen, int currScreen)
		{
			float retValue = 0;
			if (currScreen == 0) {
				return retValue;
			}
			retValue = value * ((float)origScreen / (float)currScreen);
			return retValue;
		}
        

		/// <summary>
		/// Rounds up after scaling: 7 stays 7 on Normal, becomes ceil(10.5) = 11 on FullHd and 14
		/// on Retina.
		/// </summary>
		public static int Mult(float value)
		{
			if(CurrentDisplayType == DisplayType.FullHd) {
				return Mathf.CeilToInt(value * 1.5f);
			} else if(CurrentDisplayType == DisplayType.Retina) {
				return Mathf.CeilToInt(value * 2);
			}
			
			return Mathf.CeilToInt(value);
		}

		public static float FloatMult(float value)
		{
			if(CurrentDisplayType == DisplayType.FullHd) {
				return value * 1.5f;
			} else if(CurrentDisplayType == DisplayType.Retina) {
				return value * 2f;
			}
			
			return value;
		}

        public static int GetMaxWidth()
        {
            if (CurrentDisplayType == DisplayType.FullHd)
            {
                return 1920;
            }
            else if (CurrentDisplayType == DisplayType.Retina)
            {
                return 2560;
            }
            return _maxNativeWidth;
        }

        public static int GetMaxHeight()
        {
            if (CurrentDisplayType == DisplayType.FullHd)
            {
                return 1200;
            }
            else if (CurrentDisplayType == DisplayType.Retina)
            {
                return 1600;
            }
            return _maxNativeHeight;
        }

        public static bool NeedVerticalLines()
        {
            return CurrentDisplayType == DisplayType.Normal && _currentWidth > _maxNativeWidth;
        }
	}
}
