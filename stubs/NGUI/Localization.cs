// Stand-in for NGUI's Localization: Get(key) reads Resources/Localization.csv (first row KEY and the
// languages, then a row a key); an unknown language falls back to the first one, an unknown key gives the key.
// decideFontProperties is this project's own addition to it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Localization {
	public static string language = "English";
	static string[] mLanguages;
	static Dictionary<string, string[]> mDictionary;

	public static string Get(string key) {
		if (mDictionary == null)
			Load();
		string[] values;
		if (!mDictionary.TryGetValue(key, out values))
			return key;
		return values[Math.Max(0, Array.IndexOf(mLanguages, language))];
	}

	static void Load() {
		string[] rows = ((TextAsset)Resources.Load("Localization")).text.Replace("\r", "").Split('\n');
		mLanguages = rows[0].Split(',').Skip(1).ToArray();
		mDictionary = new Dictionary<string, string[]>();
		foreach (string row in rows.Skip(1).Where(row => row.Length > 0)) {
			string[] cells = row.Split(',');
			mDictionary[cells[0]] = cells.Skip(1).ToArray();
		}
	}

	// Persian and Arabic read right to left: their labels are right-aligned
	public static void decideFontProperties(UILabel label) {
		if (language == "Persian" || language == "Arabic")
			label.alignment = NGUIText.Alignment.Right;
		else
			label.alignment = NGUIText.Alignment.Automatic;
	}
}
