using System;
using UnityEngine;

// The scene labels' helpers.
public static partial class kUtils {
	// The array with the item added at its end.
	public static T[] AddItem<T>(this T[] array, T item) {
		T[] result = new T[array.Length + 1];
		array.CopyTo(result, 0);
		result[array.Length] = item;
		return result;
	}

	// The middle of the lines' points.
	public static Vector3 AveragePosition(kLine[] lines) {
		Vector3 sum = Vector3.zero;
		int count = 0;
		foreach (kLine line in lines) {
			if (!line) continue;
			sum += line.transform.position;
			count++;
		}
		return count > 0 ? sum / count : Vector3.zero;
	}

	// A screen y counted from the other edge.
	public static float ReverseY(float y) {
		return Screen.height - y;
	}

	public static float GetMinimumValue(float[] values) {
		return Mathf.Min(values);
	}

	public static float GetMaximumValue(float[] values) {
		return Mathf.Max(values);
	}

	// Where the value lies between min and max, 0 to 1.
	public static float NormalizeMinMax(float value, float min, float max) {
		return max > min ? Mathf.Clamp01((value - min) / (max - min)) : 0f;
	}

	// The scale of the transform with all its parents'.
	public static Vector3 GetObjectParentsScale(Transform transform) {
		return transform.lossyScale;
	}

	public static int GetLineCount(string text) {
		return StringEmpty(text) ? 0 : text.Split('\n').Length;
	}

	public static int GetLongestLineLength(string text) {
		int longest = 0;
		if (!StringEmpty(text)) foreach (string line in text.Split('\n')) longest = Math.Max(longest, line.Length);
		return longest;
	}
}
