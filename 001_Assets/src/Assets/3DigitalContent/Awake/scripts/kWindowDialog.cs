using UnityEngine;

// A dialog window of the scene (made by the dialog manager): a title, a message and up to three buttons (yes, no,
// cancel; a button without text is not shown), in the middle of the screen. It is shown while enabled: added hidden,
// ShowDialog shows it. A pressed button goes to the dialog manager by its key; a closable dialog also has a close
// button. Hiding it tells the scene that it closed (the OnWindowDialogClosed event with its id), unless hidden at once.
public partial class kWindowDialog : kWindow {
	public string windowId = string.Empty;
	public Rect windowRect;
	string titleMsg = string.Empty, dialogMsg = string.Empty, yesButton = string.Empty, noButton = string.Empty, cancelButton = string.Empty;
	string lexikonId = string.Empty;
	int minWidth = 250;
	bool closable;

	public override void Awake() {
		enabled = false;
	}

	public virtual void SetMinWidth(int _minWidth) { minWidth = _minWidth; }
	public virtual void SetClosable(bool _closable) { closable = _closable; }
	public virtual void SetLexikonId(string _lexikonId) { lexikonId = _lexikonId; }
	public virtual string GetLexikonId() { return lexikonId; }
	public virtual void SetDialogMsg(string _dialogMsg) { dialogMsg = _dialogMsg ?? string.Empty; }
	public virtual string GetDialogMsg() { return dialogMsg; }

	public virtual void UpdateText(string _titleMsg, string _dialogMsg, string _yesButton, string _noButton, string _cancelButton) {
		titleMsg = _titleMsg; dialogMsg = _dialogMsg; yesButton = _yesButton; noButton = _noButton; cancelButton = _cancelButton;
	}

	// As wide as the message (at least the minimum width), centred on the screen.
	public virtual void UpdateDialogSize() {
		Vector2 size = GUI.skin.label.CalcSize(new GUIContent(dialogMsg));
		float width = Mathf.Max(minWidth, size.x + 20f), height = size.y + 90f;
		windowRect = new Rect((Screen.width - width) / 2f, (Screen.height - height) / 2f, width, height);
	}

	public virtual void ShowDialog() {
		UpdateDialogSize();
		enabled = true;
	}

	public virtual void Hide() {
		Hide(true, true);
	}

	// There is no hiding animation here (_animated); _notify tells the scene that the shown dialog closed.
	public virtual void Hide(bool _animated, bool _notify) {
		bool shown = enabled;
		enabled = false;
		if (shown && _notify) k.events.DoCustomEvent("OnWindowDialogClosed", new object[] { windowId });
	}

	public virtual void HideImmediate() {
		Hide(false, false);
	}

	public virtual void OnGUI() {
		Rect r = windowRect;
		GUI.Box(r, titleMsg);
		if (closable && GUI.Button(new Rect(r.xMax - 30f, r.y + 5f, 25f, 20f), "X")) Hide();
		GUI.Label(new Rect(r.x + 10f, r.y + 30f, r.width - 20f, r.height - 80f), dialogMsg);
		string[] texts = { yesButton, noButton, cancelButton };
		string[] keys = { kConstants.WDIALOG_YESBUTTON, kConstants.WDIALOG_NOBUTTON, kConstants.WDIALOG_CANCELBUTTON };
		float x = r.x + 10f, width = (r.width - 40f) / 3f;
		for (int i = 0; i < texts.Length; i++) {
			if (kUtils.StringEmpty(texts[i])) continue;
			if (GUI.Button(new Rect(x, r.yMax - 40f, width, 30f), texts[i])) k.windowDialogManager.ProcessButtonPress(this, keys[i]);
			x += width + 10f;
		}
	}
}
