using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

// The skin textures of one kind of labels (Resources/Texts/Text2D or Text3D; blank art here).
[Serializable]
public class kTextResources {
	public Texture2D backgroundGrey;
	public Texture2D backgroundColored;
	public Texture2D backgroundSelectedNormal;
	public Texture2D backgroundSelectedWrong;
	public Texture2D hintTexture;
	public Texture2D linkTexture;

	public virtual Texture2D GetLinkTexture() {
		return linkTexture;
	}

	public virtual void Load(string folder) {
		if (!backgroundGrey) backgroundGrey = Load(folder, "Background Grey");
		if (!backgroundColored) backgroundColored = Load(folder, "Background Colored");
		if (!backgroundSelectedNormal) backgroundSelectedNormal = Load(folder, "Background Selected Normal");
		if (!backgroundSelectedWrong) backgroundSelectedWrong = Load(folder, "Background Selected Wrong");
		if (!hintTexture) hintTexture = Load(folder, "Hint");
		if (!linkTexture) linkTexture = Load(folder, "Link");
	}

	static Texture2D Load(string folder, string name) {
		return (Texture2D)Resources.Load(folder + name, typeof(Texture2D));
	}
}

// The text manager (k.textManager): the scene's 2D and 3D labels and lines, their skin textures and fade speed. When the
// scene's data is in, it gives the labels their texts from the language's data, sets them up and shows those seen by the
// current camera; after a camera change it shows and hides them for the new camera.
public partial class kTextManager : kAsset {
	public kText2D[] text2Ds = new kText2D[0];
	public kText3D[] text3Ds = new kText3D[0];
	public kLine[] lines = new kLine[0];
	public kTextResources text2DResources = new kTextResources();
	public kTextResources text3DResources = new kTextResources();
	// the show/hide fade's rate per second
	public float fadeSpeed = 4f;
	GUITexture[] selections = new GUITexture[0];
	HashSet<kAsset> shown = new HashSet<kAsset>();
	Dictionary<kAsset, string> contents = new Dictionary<kAsset, string>();

	// The labels are collected before their Start hides them.
	public override void Awake() {
		text2Ds = (kText2D[])FindObjectsOfType(typeof(kText2D));
		text3Ds = (kText3D[])FindObjectsOfType(typeof(kText3D));
		lines = (kLine[])FindObjectsOfType(typeof(kLine));
		text2DResources.Load(kConstants.TEXT2D_TEXTURES);
		text3DResources.Load(kConstants.TEXT3D_TEXTURES);
	}

	public override void Initialize() {
		foreach (kText2D text in text2Ds)
			if (text) SetUp(text, text.loadFromDataFile ? Load(text, text.GetText(), text.dataType, text.xmlParentIndex, text.xmlChildIndex, text.jsonDataGroupId, text.jsonDataId, text.jsonDataIndex) : text.GetText());
		foreach (kText3D text in text3Ds)
			if (text && text.GetTextMesh()) SetUp(text, text.loadFromDataFile ? Load(text, text.GetTextMesh().text, text.dataType, text.xmlParentIndex, text.xmlChildIndex, text.jsonDataGroupId, text.jsonDataId, text.jsonDataIndex) : text.GetTextMesh().text);
		initialized = true;
		UpdateTexts();
	}

	// A label's text and hint from the current language's data: the "text" and "hint" of its dbinit's entry at
	// "<group id>/<id>" (a list's item at the index), with the translation id "<group id>.<id>"; or the attributes of
	// the element of its data XML at the parent and child indexes. What the data does not hold stays the view's.
	string Load(kAsset text, string content, DataType type, int parent, int child, string group, string id, int index) {
		Dictionary<string, string> entry = new Dictionary<string, string>();
		if (type == DataType.XML) {
			XMLNode[] elements = kData.language.dataXML.children;
			if (parent < elements.Length && child < elements[parent].children.Length) entry = elements[parent].children[child].attributes;
		}
		else {
			JsonData data = kJson.JsonGetData(kData.language.dbinit, group + "/" + id);
			if (data != null && data.IsArray) data = data[index];
			foreach (string key in new[] { "text", "hint" }) if (kJson.JsonContainsKey(data, key)) entry[key] = kJson.JsonToString(data[key]);
			text.SetTranslationId(group + "." + id);
		}
		string value;
		if (entry.TryGetValue("hint", out value)) text.SetHint(value);
		return entry.TryGetValue("text", out value) ? value : content;
	}

	void SetUp(kAsset text, string content) {
		text.SkinSizeMultiply();
		text.UpdateFont();
		text.UpdateTextures();
		text.CheckLinks();
		contents[text] = content;
		text.SetText(content);
		text.SetMode(TextMode.Common);
	}

	// A background colour other than a grey takes the coloured background texture.
	public virtual bool IsBackgroundColored(Color color) {
		return !(Mathf.Approximately(color.r, color.g) && Mathf.Approximately(color.g, color.b));
	}

	// A free selection frame for a 2D label (given back by hiding it), or a new one.
	public virtual GUITexture GetGUISelectionComponent() {
		foreach (GUITexture selection in selections)
			if (selection && !selection.gameObject.activeSelf && !selection.texture) return selection;
		GameObject go = (GameObject)Instantiate(Resources.Load(kConstants.TEXT2D_PREFAB_BACKGROUND, typeof(GameObject)));
		if (!go) return null;
		go.name = kConstants.TEXT2D_OBJECT_SELECTION;
		k.temporary.Attach(go, kConstants.TEXT2D_OBJECT_SELECTION);
		selections = selections.AddItem(go.GetComponent<GUITexture>());
		return selections[selections.Length - 1];
	}

	// Shows the labels seen by the current camera, hides the others.
	// Each label gets its own text back (a screenshot's question mark goes) and shows as the current camera sees it.
	public virtual void UpdateTexts() {
		if (!initialized) return;
		kCameraControl camera = k.cameraManager.GetCurrentCamera();
		foreach (kText2D text in text2Ds) if (text) Show(text, text.IsVisibleOnCamera(camera));
		foreach (kText3D text in text3Ds) if (text) Show(text, text.IsVisibleOnCamera(camera));
	}

	void Show(kAsset text, bool visible) {
		string content;
		if (contents.TryGetValue(text, out content)) text.SetText(content);
		if (visible == shown.Contains(text)) return;
		if (visible) shown.Add(text);
		else shown.Remove(text);
		text.SetActive(visible);
	}

	public override IEnumerator OnCameraChanged(object[] _params) {
		UpdateTexts();
		yield break;
	}
}
