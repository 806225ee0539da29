using System.Collections.Generic;
using LitJson;
using UnityEngine;

// The control icons (k.controlIcons): the icons of dbinit's "controlIcons" in a row at the top right; clicking one
// switches its state and raises the control icon event (the add-task icon opens and closes the exercise window).
public class kControlIcons : kGUIBase {
	public ControlIconStruct[] icons = new ControlIconStruct[0];

	public override void Initialize() {
		JsonData data = kJson.JsonGetData(kData.dbinit, "controlIcons");
		if (data != null)
			foreach (KeyValuePair<string, JsonData> item in data) {
				ControlIconStruct icon = new ControlIconStruct();
				icon.JsonToObject(item.Key, item.Value);
				icons = icons.AddItem(icon);
			}
		initialized = true;
	}

	// An icon by its style's name.
	public virtual ControlIconStruct GetIcon(string type) {
		foreach (ControlIconStruct icon in icons) if (kUtils.StringsEqual(icon.IconStyleToString(icon.style), type)) return icon;
		return null;
	}

	public virtual void ClickIcon(string type) {
		ControlIconStruct icon = GetIcon(type);
		if (icon == null) return;
		icon.SetState(!icon.state);
		k.events.DoControlIconClick(icon);
	}

	public virtual void OnGUI() {
		for (int i = 0; i < icons.Length; i++) {
			string type = icons[i].IconStyleToString(icons[i].style);
			if (icons[i].visible && GUI.Toggle(new Rect(Screen.width - 100 * (i + 1), 0, 100, 30), icons[i].state, type, GUI.skin.button) != icons[i].state) ClickIcon(type);
		}
	}
}
