using System.Collections.Generic;
using UnityEngine;

public static partial class kConverter {
	// Right-to-left text broken into lines that fit the width in the style (when wrapping), each line in the order a
	// left-to-right renderer shows it.
	public static string TextToRTL(string text, float width, GUIStyle style, bool _unused1, bool _unused2, bool wrap) {
		if (string.IsNullOrEmpty(text) || !wrap) return TextToRTL(text);
		List<string> lines = new List<string>();
		string line = string.Empty;
		foreach (string word in text.Split(' ')) {
			string longer = line.Length == 0 ? word : line + " " + word;
			if (line.Length > 0 && style.CalcSize(new GUIContent(longer)).x > width) { lines.Add(line); line = word; }
			else line = longer;
		}
		lines.Add(line);
		return TextToRTL(string.Join("\n", lines.ToArray()));
	}
}
