using System.Collections.Generic;

namespace Assets.Scripts.Controllers.Objects.NeonDancefloor {
	/// <summary>
	/// What the 7x7 neon dance floor shows: its animations and the 7-row font of their texts. Lit
	/// boxes are White; NeonDfAnim.SwithColors recolours them.
	/// </summary>
	public static class NeonDfData {
		/// <summary>Clear[0] is the blank floor.</summary>
		public static readonly NeonDfBox.LightEn[][,] Clear = { new NeonDfBox.LightEn[7, 7] };

		/// <summary>Every character of the texts in AllAnims; '_' stands for any other, ' ' spaces them.</summary>
		public static Dictionary<char, NeonDfBox.LightEn[,]> AllChars() {
			return new Dictionary<char, NeonDfBox.LightEn[,]> {
				{ 'A', Pattern(".###.", "#...#", "#...#", "#####", "#...#", "#...#", "#...#") },
				{ 'C', Pattern(".###.", "#...#", "#....", "#....", "#....", "#...#", ".###.") },
				{ 'D', Pattern("####.", "#...#", "#...#", "#...#", "#...#", "#...#", "####.") },
				{ 'E', Pattern("#####", "#....", "#....", "####.", "#....", "#....", "#####") },
				{ 'N', Pattern("#...#", "##..#", "##..#", "#.#.#", "#..##", "#..##", "#...#") },
				{ 'P', Pattern("####.", "#...#", "#...#", "####.", "#....", "#....", "#....") },
				{ 'R', Pattern("####.", "#...#", "#...#", "####.", "#.#..", "#..#.", "#...#") },
				{ 'T', Pattern("#####", "..#..", "..#..", "..#..", "..#..", "..#..", "..#..") },
				{ 'Y', Pattern("#...#", "#...#", ".#.#.", "..#..", "..#..", "..#..", "..#..") },
				{ '_', Pattern(".....", ".....", ".....", ".....", ".....", ".....", "#####") },
				{ ' ', Pattern(".", ".", ".", ".", ".", ".", ".") },
			};
		}

		public static List<NeonDfAnim> AllAnims() {
			var checker = new List<NeonDfBox.LightEn[,]>();
			for (var i = 0; i < 8; i++) {
				checker.Add(i % 2 == 0
					? Pattern("#.#.#.#", ".#.#.#.", "#.#.#.#", ".#.#.#.", "#.#.#.#", ".#.#.#.", "#.#.#.#")
					: Pattern(".#.#.#.", "#.#.#.#", ".#.#.#.", "#.#.#.#", ".#.#.#.", "#.#.#.#", ".#.#.#."));
			}
			var rings = new List<NeonDfBox.LightEn[,]> {
				Pattern(".......", ".......", ".......", "...#...", ".......", ".......", "......."),
				Pattern(".......", ".......", "..###..", "..#.#..", "..###..", ".......", "......."),
				Pattern(".......", ".#####.", ".#...#.", ".#...#.", ".#...#.", ".#####.", "......."),
				Pattern("#######", "#.....#", "#.....#", "#.....#", "#.....#", "#.....#", "#######"),
			};
			return new List<NeonDfAnim> {
				new NeonDfAnim("DANCE", 10),
				new NeonDfAnim("PARTY", 10),
				new NeonDfAnim(checker, 15),
				new NeonDfAnim(rings, 8),
			};
		}

		/// <summary>Rows of '#' (lit) and '.' (off), top row first.</summary>
		private static NeonDfBox.LightEn[,] Pattern(params string[] rows) {
			var boxes = new NeonDfBox.LightEn[rows.Length, rows[0].Length];
			for (var r = 0; r < rows.Length; r++) {
				for (var c = 0; c < rows[r].Length; c++) {
					boxes[r, c] = rows[r][c] == '#' ? NeonDfBox.LightEn.White : NeonDfBox.LightEn.None;
				}
			}
			return boxes;
		}
	}
}
