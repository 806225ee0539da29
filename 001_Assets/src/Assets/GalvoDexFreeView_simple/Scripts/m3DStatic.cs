// The GalvoDex app's UI helpers (used through the type and through app.m3).
using UnityEngine;
using UnityEngine.UI;

public partial class m3DStatic
{
	// The first object of this name under the root (the root itself included), active or not; null if there is none.
	public static GameObject FindObject(GameObject root, string name)
	{
		if (root == null) return null;
		if (root.name == name) return root;
		foreach (Transform child in root.transform)
		{
			GameObject found = FindObject(child.gameObject, name);
			if (found != null) return found;
		}
		return null;
	}

	public static void DestroyAllChildren(GameObject parent)
	{
		if (parent == null) return;
		foreach (Transform child in parent.transform) Object.Destroy(child.gameObject);
	}

	// Puts the text on the reading direction's side: right for right-to-left languages, left otherwise.
	public static void ReverseTextAlignment(Text text)
	{
		int column = (int)text.alignment % 3;
		if (column != 1 && (column == 2) != app.language.isRTL) text.alignment = (TextAnchor)((int)text.alignment - column + 2 - column);
	}

	public static GUIStyle GetDefaultStyle(Text text)
	{
		GUIStyle style = new GUIStyle();
		style.font = text.font;
		style.fontSize = text.fontSize;
		style.wordWrap = true;
		return style;
	}

	// The text as much of it fits the Text's rect, ending in "..." when cut.
	public static string FitTextToRectWithDots(string value, Text text)
	{
		Rect rect = text.rectTransform.rect;
		text.text = "X";
		int lines = Mathf.Max(1, (int)(rect.height / text.preferredHeight));
		string fitted = value;
		for (text.text = value; text.preferredWidth > rect.width * lines && fitted.Length > 0; text.text = fitted + "...")
			fitted = fitted.Substring(0, fitted.Length - 1);
		return text.text;
	}
}
