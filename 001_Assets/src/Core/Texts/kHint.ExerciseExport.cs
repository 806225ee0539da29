using UnityEngine;

// A hint to show: its label, text, time up, width and language.
public class HintStruct {
	public kAsset parent;
	public string rawText = string.Empty;
	public float uptime;
	public float maxWidth;
	public TextLanguageMode languageMode = TextLanguageMode.Primary;
}

// The hint bubble shows one hint at a time by its label, and raises the hint events.
public partial class kHint {
	HintStruct hint;

	public virtual HintStruct GetHint() { return hint; }

	public virtual void Show(HintStruct _hint) {
		hint = _hint;
		k.events.DoHintShow(_hint);
	}

	public virtual void HideImmediate() {
		HintStruct shown = hint;
		hint = null;
		if (shown != null) k.events.DoHintHide(shown);
	}

	public virtual void OnGUI() {
		if (hint == null || !hint.parent) return;
		Vector3 position = hint.parent.GetScreenPosition();
		GUI.Label(new Rect(position.x, Screen.height - position.y, hint.maxWidth > 0 ? hint.maxWidth : 200, 30), hint.rawText);
	}
}
