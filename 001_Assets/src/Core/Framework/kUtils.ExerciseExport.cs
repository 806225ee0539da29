using UnityEngine;

// Array and rect helpers of the exercise window.
public static partial class kUtils {
	public static bool IsStringInArray(string text, string[] array, bool ignoreCase) {
		foreach (string item in array) if (StringsEqual(text, item, ignoreCase)) return true;
		return false;
	}

	public static T[] RemoveItemFromArrayAtIndex<T>(T[] array, int index) {
		System.Collections.Generic.List<T> list = new System.Collections.Generic.List<T>(array);
		list.RemoveAt(index);
		return list.ToArray();
	}

	// A GUI rect (origin top left) in screen space (origin bottom left), to test against the mouse position.
	public static Rect ReverseYAndHeight(Rect rect) {
		return new Rect(rect.x, Screen.height - rect.y - rect.height, rect.width, rect.height);
	}
}
