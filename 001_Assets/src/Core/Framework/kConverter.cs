using System;
using System.Globalization;
using System.Text.RegularExpressions;

// Conversions of the framework's values.
public static partial class kConverter {
	static readonly Regex leftToRightRun = new Regex(@"[A-Za-z0-9\u00C0-\u024F](?:[A-Za-z0-9\u00C0-\u024F .,:%+\-/]*[A-Za-z0-9\u00C0-\u024F])?");

	public static int StringToInt(string text) {
		int value;
		return int.TryParse((text ?? string.Empty).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
	}

	// Right-to-left text in the order a left-to-right renderer shows it: each line reversed, with its runs of
	// left-to-right text (latin words, numbers) kept in their order and the brackets mirrored.
	public static string TextToRTL(string text) {
		if (string.IsNullOrEmpty(text)) return text;
		string[] lines = text.Split('\n');
		for (int i = 0; i < lines.Length; i++) {
			char[] chars = lines[i].ToCharArray();
			Array.Reverse(chars);
			for (int c = 0; c < chars.Length; c++) {
				int bracket = "()[]{}<>".IndexOf(chars[c]);
				if (bracket >= 0) chars[c] = ")(][}{><"[bracket];
			}
			lines[i] = leftToRightRun.Replace(new string(chars), m => { char[] run = m.Value.ToCharArray(); Array.Reverse(run); return new string(run); });
		}
		return string.Join("\n", lines);
	}

	// The same, for a caller that names what the text belongs to.
	public static string TextToRTL(string text, object cacheKey) {
		return TextToRTL(text);
	}
}
