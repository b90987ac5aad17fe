/*
 * Drives a 7×7 grid of dance-floor box sprites through static state. Init looks up the boxes named
 * "Box{r}_{c}" under the given dance-floor object and clears them, so it must run before any
 * colour call. Each LightEn value maps to a fixed Color32, applied with SpriteManager.SetColor to
 * one box at a time or to a whole frame through ShowPattern. SwitchColors recolours a frame array
 * without touching the scene, by shifting the hue encoded in the enum value.
 */
using Assets.Scripts.Core;
using Assets.Scripts.Core.SpriteManager;
using UnityEngine;
using GameObjectManager = Assets.Scripts.Core.GameObjectManager;

namespace Assets.Scripts.Controllers.Objects.NeonDancefloor {
	public class NeonDfBox {
		#region Constants
		private const int FloorWidth = 7;
		private const int FloorHeigth = 7;
		/// <summary>
		/// Distance between hue groups in LightEn; one shiftStep moves a colour to the next group.
		/// </summary>
		private const int Shift = 10;
		private static GameObject _dancefloor;
		#endregion

		#region LightEn Colors
		/// <summary>
		/// Blue-grey idle colour that Clear applies to every box, unlike the near-black Black that
		/// TurnOff uses.
		/// </summary>
		private static readonly Color32 None = new Color32(41, 74, 107, 255);
		private static readonly Color32 White = new Color32(238, 244, 248, 255);
		/// <summary>
		/// Within each hue, the 25, 50 and 75 variants use alpha 64, 128 and 192.
		/// </summary>
		private static readonly Color32 White25 = new Color32(255, 255, 255, 64);
		private static readonly Color32 White50 = new Color32(255, 255, 255, 128);
		private static readonly Color32 White75 = new Color32(255, 255, 255, 192);
		private static readonly Color32 Pink = new Color32(218, 137, 248, 255);
		private static readonly Color32 Pink25 = new Color32(201, 128, 216, 64);
		private static readonly Color32 Pink50 = new Color32(201, 128, 216, 128);
		private static readonly Color32 Pink75 = new Color32(201, 128, 216, 192);
		private static readonly Color32 Green = new Color32(104, 249, 205, 255);
		private static readonly Color32 Green25 = new Color32(88, 250, 198, 64);
		private static readonly Color32 Green50 = new Color32(88, 250, 198, 128);
		private static readonly Color32 Green75 = new Color32(88, 250, 198, 192);
		private static readonly Color32 Blue = new Color32(8, 217, 242, 255);
		private static readonly Color32 Blue25 = new Color32(30, 167, 244, 64);
		private static readonly Color32 Blue50 = new Color32(30, 167, 244, 128);
		private static readonly Color32 Blue75 = new Color32(30, 167, 244, 192);
		private static readonly Color32 Black = new Color32(15, 15, 30, 255);
		#endregion

		/// <summary>
		/// Indexed by row, then column, and filled by Init.
		/// </summary>
		private static readonly GameObject[,] Floor = new GameObject[FloorWidth, FloorHeigth];
		private static readonly tk2dSprite[,] FloorSp = new tk2dSprite[FloorWidth, FloorHeigth];

		public static void Init(GameObject df) {
			_dancefloor = df;
			for (var r = 0; r < FloorWidth; r++) {
				for (var c = 0; c < FloorHeigth; c++) {
					// Child names follow the pattern Box2_5 for row 2, column 5.
					Floor[r, c] = GameObjectManager.GOManager.GetChildByName(_dancefloor, "Box" + r + "_" + c);
					FloorSp[r, c] = Floor[r, c].GetComponent<tk2dSprite>();
				}
			}
			Clear();
		}

		public static void SetAllBoxColor(LightEn light) {
			for (var r = 0; r < FloorWidth; r++) {
				for (var c = 0; c < FloorHeigth; c++) {
					SetBoxColor(r, c, light);
				}
			}
		}

		/// <summary>
		/// Black25, Black50 and Black75 have no case, so those values leave the box as it was.
		/// </summary>
		private static void SetBoxColor(int r, int c, LightEn light) {
			switch (light) {
				case LightEn.None:    SpriteManager.SetColor(Floor[r, c], None, false);    break;
				case LightEn.White:   SpriteManager.SetColor(Floor[r, c], White, false);   break;
				case LightEn.White25: SpriteManager.SetColor(Floor[r, c], White25, false); break;
				case LightEn.White50: SpriteManager.SetColor(Floor[r, c], White50, false); break;
				case LightEn.White75: SpriteManager.SetColor(Floor[r, c], White75, false); break;

				case LightEn.Pink:    SpriteManager.SetColor(Floor[r, c], Pink, false);    break;
				case LightEn.Pink25:  SpriteManager.SetColor(Floor[r, c], Pink25, false);  break;
				case LightEn.Pink50:  SpriteManager.SetColor(Floor[r, c], Pink50, false);  break;
				case LightEn.Pink75:  SpriteManager.SetColor(Floor[r, c], Pink75, false);  break;

				case LightEn.Green:   SpriteManager.SetColor(Floor[r, c], Green, false);   break;
				case LightEn.Green25: SpriteManager.SetColor(Floor[r, c], Green25, false); break;
				case LightEn.Green50: SpriteManager.SetColor(Floor[r, c], Green50, false); break;
				case LightEn.Green75: SpriteManager.SetColor(Floor[r, c], Green75, false); break;

				case LightEn.Blue:    SpriteManager.SetColor(Floor[r, c], Blue, false);    break;
				case LightEn.Blue25:  SpriteManager.SetColor(Floor[r, c], Blue25, false);  break;
				case LightEn.Blue50:  SpriteManager.SetColor(Floor[r, c], Blue50, false);  break;
				case LightEn.Blue75:  SpriteManager.SetColor(Floor[r, c], Blue75, false);  break;

				case LightEn.Black:   SpriteManager.SetColor(Floor[r, c], Black, false);   break;
			}
		}

		public static void Clear() {
			SetAllBoxColor(LightEn.None);
		}
		public static void TurnOff() {
			SetAllBoxColor(LightEn.Black);
		}
		/// <summary>
		/// Reads only the first 7×7 cells, so boxes must be at least that size.
		/// </summary>
		public static void ShowPattern(LightEn[,] boxes) {
			for (var r = 0; r < 7; r++) {
				for (var c = 0; c < 7; c++) {
					SetBoxColor(r, c, boxes[r, c]);
				}
			}
		}
		/// <summary>
		/// Keeps the units digit, which is the alpha step, and moves the tens digit by shiftStep
		/// hue groups; results above Blue75 wrap back by 40. Blue50 (42) with step 1 gives 52,
		/// which wraps to 12, White50. Green (30) with step 2 gives 50, which wraps to White (10).
		/// None cells stay None.
		/// </summary>
		public static LightEn[,] SwitchColors(LightEn[,] frame, int shiftStep) {
			var newFrame = new LightEn[7, 7];
			for (var i = 0; i < 7; i++) {
				for (var j = 0; j < 7; j++) {
					var n = 0;
					if (frame[i, j] != LightEn.None) {
						n = (int)frame[i, j] + (shiftStep * Shift);
						while (n > (int)LightEn.Blue75) n = n - 40;
						while (n < Shift) n = n + Shift;
					}
					newFrame[i, j] = (LightEn)n;
				}
			}
			return newFrame;
		}

		/// <summary>
		/// Lists the box GameObjects row by row, not their colours.
		/// </summary>
		public override string ToString() {
			var str = "{ ";
			for (var r = 0; r < 7; r++) {
				str += "( ";
				for (var c = 0; c < 7; c++) {
					str += Floor[r, c] + " ";
				}
				str += " ) ";
			}
			str += " }";
			return str;
		}

		/// <summary>
		/// The tens digit is the hue group and the units digit the alpha step, where 0 is full and
		/// 1 to 3 stand for 25, 50 and 75; SwitchColors depends on this layout.
		/// </summary>
		public enum LightEn {
			None = 0,
			White = 10, White25 = 11, White50 = 12, White75 = 13,
			Pink = 20, Pink25 = 21, Pink50 = 22, Pink75 = 23,
			Green = 30, Green25 = 31, Green50 = 32, Green75 = 33,
			Blue = 40, Blue25 = 41, Blue50 = 42, Blue75 = 43,
			Black = 50, Black25 = 51, Black50 = 52, Black75 = 53,
		}
	}
}
