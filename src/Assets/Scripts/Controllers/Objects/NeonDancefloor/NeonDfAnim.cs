/*
 * Holds a 7×7 dance-floor light animation as a list of LightEn frames plus a playback rate. It is
 * built from ready frames, from a wide 7-row panorama that scrolls in from the right, or from a
 * text message turned into such a panorama. For a message, the text is uppercased and each
 * character becomes its glyph from NeonDfData.AllChars, falling back to the '_' glyph, with a ' '
 * glyph after every character. SwithColors derives a recoloured copy through
 * NeonDfBox.SwitchColors.
 */
using System.Linq;
using Assets.Scripts.Controllers.Objects.NeonDancefloor;
using System.Collections.Generic;

namespace Assets.Scripts.Controllers.Objects.NeonDancefloor {
	public class NeonDfAnim {
		#region Public Properties, Indexers
		public List<NeonDfBox.LightEn[,]> Frames { get; private set; }
		public int Rate { get; set; }
		public string Name { get; set; }
		public bool IsPanorama { get; private set; }
		public NeonDfBox.LightEn[,] Panorama { get; private set; }
		public bool IsMessage { get; private set; }
		public string Message { get; private set; }
		/// <summary>
		/// Zero when Frames is null.
		/// </summary>
		public int FramesCount() { return Frames != null ? Frames.Count : 0; }
		public NeonDfBox.LightEn[,] this[int i] {
			get { return Frames[i]; }
			set { Frames[i] = value; }
		}
		#endregion
		public NeonDfAnim(List<NeonDfBox.LightEn[,]> frames, int rate = 20) {
			IsPanorama = false;
			IsMessage = false;
			Frames = frames;
			Rate = rate;
		}
		public NeonDfAnim(NeonDfBox.LightEn[,] panoram, int rate = 20) {
			IsPanorama = true;
			IsMessage = false;
			Panorama = panoram;
			Rate = rate;
			Frames = FramesFromPanorama();
		}
		public NeonDfAnim(string message, int rate = 20) {
			IsMessage = true;
			// A message is also handled as a panorama, so both flags are true.
			IsPanorama = true;
			Rate = rate;
			Message = message;
			Name = message;
			// Panorama has to exist before FramesFromPanorama runs, because that method reads it.
			Panorama = PanoramaFromMessage();
			Frames = FramesFromPanorama();
		}
		/// <summary>
		/// The copy goes through the frames constructor, so Name, Panorama and the panorama and
		/// message flags are not carried over.
		/// </summary>
		public NeonDfAnim SwithColors(int shiftStep) {
			var frames = Frames.Select(frame => NeonDfBox.SwitchColors(frame, shiftStep)).ToList();
			return new NeonDfAnim(frames, Rate);
		}
		/// <summary>
		/// Produces width + 6 frames. Frame i shows panorama column i in the rightmost slot, with
		/// the six columns before it to its left, and None beyond either edge. For a 3-column
		/// panorama there are 9 frames: frame 0 has column 0 at the right edge, and frame 8 has
		/// column 2 at the left edge with every other cell None. Panorama must have 7 rows.
		/// </summary>
		private List<NeonDfBox.LightEn[,]> FramesFromPanorama() {
			var frames = new List<NeonDfBox.LightEn[,]>();
			var notEmptyCols = 0;
			for (var i = 0; i < Panorama.GetLength(1) + 6; i++) {
				var frame = new NeonDfBox.LightEn[7, 7];
				SetLastCol(frame, 0);
				for (var j = 1; j <= notEmptyCols; j++) {
					ShiftAndSetCol(frame, j);
				}
				notEmptyCols++;
				frames.Add(frame);
			}
			return frames;
		}
		private void SetLastCol(NeonDfBox.LightEn[,] frame, int col) {
			for (var i = 0; i < 7; i++) {
				frame[i, 6] = col < Panorama.GetLength(1) ? Panorama[i, col] : NeonDfBox.LightEn.None;
			}
		}
		/// <summary>
		/// After the loop, columns 0 to 5 hold the old columns 1 to 6, and column 6 holds panorama
		/// column col, or None past its end.
		/// </summary>
		private void ShiftAndSetCol(NeonDfBox.LightEn[,] frame, int col) {
			for (var j = 0; j < 6; j++) {
				for (var i = 0; i < 7; i++) {
					frame[i, j] = frame[i, j + 1];
					frame[i, j + 1] = col < Panorama.GetLength(1) ? Panorama[i, col] : NeonDfBox.LightEn.None;
				}
			}
		}
		private NeonDfBox.LightEn[,] PanoramaFromMessage() {
			var pan = new NeonDfBox.LightEn[7, 0];
			var chars = NeonDfData.AllChars();
			var msg = Message.ToUpper();
			foreach (var ch in msg) {
				pan = chars.ContainsKey(ch) ? CombinePanoramas(pan, chars[ch]) : CombinePanoramas(pan, chars['_']);
				pan = CombinePanoramas(pan, chars[' ']);
			}
			return pan;
		}
		/// <summary>
		/// Appends pan2's columns after pan1's; both are read as 7 rows.
		/// </summary>
		private static NeonDfBox.LightEn[,] CombinePanoramas(NeonDfBox.LightEn[,] pan1, NeonDfBox.LightEn[,] pan2) {
			var panN = new NeonDfBox.LightEn[7, pan1.GetLength(1) + pan2.GetLength(1)];
			for (var i = 0; i < 7; i++) {
				for (var j = 0; j < pan1.GetLength(1); j++) panN[i, j] = pan1[i, j];
				for (var j = 0; j < pan2.GetLength(1); j++) panN[i, j + pan1.GetLength(1)] = pan2[i, j];
			}
			return panN;
		}
	}
}
