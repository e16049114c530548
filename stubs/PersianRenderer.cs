// Stand-in for the Persian text renderer: it reverses the characters so that right-to-left text reads in
// order on a left-to-right label; contextual letter shaping is not rebuilt.
using System;

public static class PersianRenderer {
	public static string RenderStr(string text) {
		char[] characters = text.ToCharArray();
		Array.Reverse(characters);
		return new string(characters);
	}
}
