using System;
using LitJson;
using UnityEngine;

// One exercise type of the exercise window, from the service data's "windowExerciseExportItems": its id names the type
// (Choice, Place, Pair, Quiz, Complete), with its "order" and "visible"; the text comes from the language data.
[Serializable]
public class WindowExerciseExportItem {
	public string id = string.Empty;
	public ExerciseExportType type = ExerciseExportType.None;
	public int order;
	public bool visible;
	public bool state;
	public string text = string.Empty;
	public string rawText = string.Empty;
	public Texture iconInactive;
	public Texture iconActive;
	public Rect rect;

	public virtual void JsonToObject(string _id, JsonData jsonData) {
		id = _id;
		if (!Enum.TryParse(_id, true, out type)) type = ExerciseExportType.None;
		order = kJson.JsonToInt(kJson.JsonGetData(jsonData, "order"));
		visible = kJson.JsonToBoolean(kJson.JsonGetData(jsonData, "visible"));
		LoadIcon();
	}

	public virtual void LoadIcon() {
		iconInactive = k.skinManager.LoadTextureFromSkin("GUI Window Exercise Export Item " + id + " Inactive");
		iconActive = k.skinManager.LoadTextureFromSkin("GUI Window Exercise Export Item " + id);
	}
}
