using UnityEngine;

// The info page (k.infoPage): the info text of the current control button, one block a paragraph (a line of the text);
// clicking a block selects it or leaves it. The exercise window makes a cloze exercise of the selected blocks' bold words.
public class kInfoPage : kPage {
	int[] selected = new int[0];

	public override void Awake() {
		type = PageType.Info;
	}

	public virtual bool HasInfo() {
		return kJson.JsonContainsKey(kData.language.dbinit, "infos");
	}

	string[] GetBlocks() {
		ControlButtonStruct button = k.controlButtons.GetCurrentButton();
		string text = button == null ? null : kJson.JsonToString(kJson.JsonGetData(k.infos.GetInfo(button.infoId), "text"));
		return string.IsNullOrEmpty(text) ? new string[0] : text.Split('\n');
	}

	public virtual string GetSelectedText() {
		string[] blocks = GetBlocks();
		string text = string.Empty;
		foreach (int id in selected) if (id < blocks.Length) text += (text.Length > 0 ? " " : string.Empty) + blocks[id];
		return text;
	}

	public virtual int[] GetSelectedTextParagraphIds() { return selected; }

	public virtual bool HasBoldTagInSelected() { return GetSelectedText().Contains("<b>"); }

	public virtual void SelectInfoPageBlockTextWithBoldTag() {
		string[] blocks = GetBlocks();
		for (int i = 0; i < blocks.Length; i++)
			if (blocks[i].Contains("<b>")) { selected = new int[] { i }; return; }
	}

	public virtual void UpdateExerciseReady() {
		k.windowExerciseExport.SetReady(HasBoldTagInSelected());
	}

	public virtual void OnGUI() {
		if (k.pageManager.GetCurrentPage() != this) return;
		string[] blocks = GetBlocks();
		for (int i = 0; i < blocks.Length; i++) {
			bool isSelected = System.Array.IndexOf(selected, i) >= 0;
			if (GUI.Toggle(new Rect(10, 40 + i * 30, 400, 30), isSelected, blocks[i]) == isSelected) continue;
			selected = isSelected ? System.Array.FindAll(selected, id => id != i) : selected.AddItem(i);
			UpdateExerciseReady();
		}
	}

	public override void OnControlButtonClick(object[] _params) {
		selected = new int[0];
	}
}
