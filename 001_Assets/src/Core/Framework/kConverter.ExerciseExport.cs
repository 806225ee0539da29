using System;
using System.Text;

// The exercise data's conversions: quote marks escaped for the hand-built JSON, and its transport form for the
// TelriLia host (curly and square brackets swapped, then Base64).
public static partial class kConverter {
	public static string ReplaceQuoteMarks(string text) {
		return text.Replace("\"", "\\\"");
	}

	public static string SwapBrackets(string text) {
		char[] chars = text.ToCharArray();
		for (int i = 0; i < chars.Length; i++) {
			int bracket = "{}[]".IndexOf(chars[i]);
			if (bracket >= 0) chars[i] = "[]{}"[bracket];
		}
		return new string(chars);
	}
}
