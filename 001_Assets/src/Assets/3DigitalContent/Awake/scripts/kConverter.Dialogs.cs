using System;

public static partial class kConverter {
	public static string EncodeBase64(string text) {
		return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(text));
	}
}
