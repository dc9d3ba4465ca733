// Stands in for ArabicSupport's ArabicFixer: Arabic letters joined into their contextual forms
// (Unicode Arabic Presentation Forms-B) and each line turned for left-to-right drawing.
using System.Collections.Generic;
using System.Text;

namespace ArabicSupport
{
	public static class ArabicFixer
	{
		// Forms of U+0621..U+064A from U+FE80 on: 1 isolated only, 2 isolated/final (right-joining),
		// 4 isolated/final/initial/medial (dual-joining), 0 none.
		const string formCounts = "12222424244444222244444444000000" + "4444444224";
		static readonly int[] firstForm = new int[formCounts.Length];
		const string alefs = "\u0622\u0623\u0625\u0627";
		const string mirrored = "()[]{}<>\u00ab\u00bb";

		static ArabicFixer ()
		{
			for (int i = 0, form = 0xFE80; i < formCounts.Length; form += formCounts [i++] - '0')
				firstForm [i] = form;
		}

		public static string Fix (string text)
		{
			return Fix (text, false, false);
		}

		public static string Fix (string text, bool tashkeel, bool hinduNumbers)
		{
			if (text == null)
				return text;
			string[] lines = text.Split ('\n');
			for (int i = 0; i < lines.Length; i++) {
				if (HasArabic (lines [i]))
					lines [i] = FixLine (lines [i], tashkeel, hinduNumbers);
			}
			return string.Join ("\n", lines);
		}

		static bool HasArabic (string line)
		{
			foreach (char c in line) {
				if (c >= '\u0600' && c <= '\u06FF')
					return true;
			}
			return false;
		}

		static bool IsMark (char c)
		{
			return c >= '\u064B' && c <= '\u065F' || c >= '\u0610' && c <= '\u061A' || c == '\u0670';
		}

		// 0 not joining, 1 isolated only, 2 right-joining, 4 dual-joining (tatweel joins both sides too).
		static int Joining (char c)
		{
			if (c == '\u0640')
				return 4;
			return c >= '\u0621' && c <= '\u064A' ? formCounts [c - 0x621] - '0' : 0;
		}

		static bool IsRtl (char c)
		{
			return (c >= '\u0600' && c <= '\u06FF' || c >= '\uFB50' && c <= '\uFDFF' || c >= '\uFE70' && c <= '\uFEFF')
				&& !(c >= '\u0660' && c <= '\u0669' || c >= '\u06F0' && c <= '\u06F9');
		}

		static bool IsLtr (char c)
		{
			return char.IsLetterOrDigit (c) && !IsRtl (c);
		}

		static string FixLine (string line, bool tashkeel, bool hinduNumbers)
		{
			// Base letters and the marks that follow each one.
			List<char> bases = new List<char> ();
			List<string> marks = new List<string> ();
			foreach (char ch in line) {
				char c = hinduNumbers && ch >= '0' && ch <= '9' ? (char)(ch - '0' + 0x660) : ch;
				if (IsMark (c) && bases.Count > 0) {
					if (tashkeel)
						marks [marks.Count - 1] += c;
				} else if (!IsMark (c) || tashkeel) {
					bases.Add (c);
					marks.Add (string.Empty);
				}
			}
			// Shaped clusters in logical order.
			List<string> clusters = new List<string> ();
			for (int i = 0; i < bases.Count; i++) {
				char c = bases [i];
				bool joinsBefore = i > 0 && Joining (bases [i - 1]) == 4;
				int n = Joining (c);
				string mark = marks [i];
				if (c == '\u0644' && i + 1 < bases.Count && alefs.IndexOf (bases [i + 1]) >= 0) {
					c = (char)(0xFEF5 + 2 * alefs.IndexOf (bases [i + 1]) + (joinsBefore ? 1 : 0));
					mark += marks [++i];
				} else if (n > 0 && c != '\u0640') {
					bool joinsAfter = n == 4 && i + 1 < bases.Count && Joining (bases [i + 1]) >= 2;
					int form = n == 1 ? 0 : joinsBefore && joinsAfter ? 3 : joinsAfter ? 2 : joinsBefore ? 1 : 0;
					c = (char)(firstForm [c - 0x621] + form);
				}
				clusters.Add (c + mark);
			}
			// Right-to-left: clusters reversed, runs of Latin letters and digits kept in their order.
			StringBuilder sb = new StringBuilder ();
			for (int k = clusters.Count - 1; k >= 0;) {
				if (IsLtr (clusters [k] [0])) {
					int start = k;
					for (int m = k - 1; m >= 0 && !IsRtl (clusters [m] [0]); m--) {
						if (IsLtr (clusters [m] [0]))
							start = m;
					}
					for (int m = start; m <= k; m++)
						sb.Append (clusters [m]);
					k = start - 1;
				} else {
					int mirror = mirrored.IndexOf (clusters [k] [0]);
					sb.Append (mirror >= 0 ? mirrored [mirror ^ 1].ToString () : clusters [k]);
					k--;
				}
			}
			return sb.ToString ();
		}
	}
}
