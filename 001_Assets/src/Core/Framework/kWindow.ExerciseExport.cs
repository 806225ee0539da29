using System.Collections;
using UnityEngine;

public enum WindowIconType { None, Quiz }

public enum WindowTitleAlign { Left, Center, Right }

// The window frame: a header with the title over the content, placed on the screen by its aligns; shown and hidden
// with the window events. The members of the exercise window that it overrides follow the frame.
public partial class kWindow {
	public int id;
	public bool origEnabled = true;
	public WindowIconType iconType = WindowIconType.None;
	public WindowTitleAlign titleAlign = WindowTitleAlign.Left;
	public HorizontalAlign horizontalAlign = HorizontalAlign.Center;
	public VerticalAlign verticalAlign = VerticalAlign.Center;
	public string rawTitle = string.Empty;
	public string title = string.Empty;
	public Rect windowRect;
	public Rect headerRect;
	public GUIStyle headerStyle = GUIStyle.none;
	public GUIStyle contentStyle = GUIStyle.none;
	Vector2 size;

	// A window whose original state is hidden (origEnabled false) is hidden when the scene is ready.
	public override void Awake() {
		origEnabled = enabled;
	}

	public override void Initialize() {
		if (!origEnabled) enabled = false;
		initialized = true;
	}

	public virtual void Reset() {}

	public virtual void SetSize(int width, int height) {
		size = new Vector2(width, height);
	}

	public virtual void Show() {
		enabled = true;
		k.events.DoWindowShow(this);
	}

	public virtual void Hide() {
		enabled = false;
		k.events.DoWindowHide(this);
	}

	// A window without a title (its texts not yet loaded) is not drawn.
	public virtual void OnGUI() {
		if (string.IsNullOrEmpty(title)) return;
		GUISkin skin = k.skinManager.GetCurrentGUISkin();
		if (skin) GUI.skin = skin;
		headerStyle = GUI.skin.GetStyle("Window Header");
		contentStyle = GUI.skin.GetStyle("Window Content");
		headerRect = new Rect(0, 0, size.x, headerStyle.CalcSize(new GUIContent(title)).y);
		float x = horizontalAlign == HorizontalAlign.Left ? kScreen.rect.left : horizontalAlign == HorizontalAlign.Right ? kScreen.rect.right - size.x : kScreen.rect.HorzCenter((int)size.x);
		float y = verticalAlign == VerticalAlign.Top ? kScreen.rect.top : verticalAlign == VerticalAlign.Bottom ? kScreen.rect.bottom - size.y : kScreen.rect.VertCenter((int)size.y);
		windowRect = GUI.Window(id, new Rect(x, y, size.x, size.y), DrawWindow, string.Empty, GetCurrentContentStyle());
	}

	void DrawWindow(int windowId) {
		headerStyle.alignment = titleAlign == WindowTitleAlign.Center ? TextAnchor.MiddleCenter : titleAlign == WindowTitleAlign.Right ? TextAnchor.MiddleRight : TextAnchor.MiddleLeft;
		GUI.Label(headerRect, title, headerStyle);
		Rect contentRect = new Rect(0, headerRect.height, size.x, size.y - headerRect.height);
		GUI.BeginGroup(contentRect, contentStyle);
		Content(new Rect(0, 0, contentRect.width, contentRect.height), k.data.IsRightToLeft(), Event.current);
		GUI.EndGroup();
	}

	protected virtual GUIStyle GetCurrentContentStyle() { return GUIStyle.none; }
	public virtual void Content(Rect rect, bool isRTL, Event @event) {}
	protected virtual void ContentMain(Rect rect, bool isRTL, Event @event) {}
	protected virtual void DrawPanel() {}

	public virtual bool IsMouseOverWindow() { return false; }
	public virtual bool IsTouchOverWindow() { return false; }

	// The exercise window's members (a plain window has no exercise).
	public virtual ExerciseExportType GetSelectedType() { return ExerciseExportType.None; }
	public virtual bool HasText2DWithHint() { return false; }
	public virtual void CreateExerciseExportItems() {}
	public virtual kAsset[] GetTextsByCamera(Camera _camera) { return new kAsset[0]; }
	public virtual bool IsTextVisible(kAsset _text) { return false; }
	public virtual bool HasText(kAsset _text) { return false; }
	public virtual IEnumerator SelectRandomTexts() { yield break; }
	public virtual void ShowRandomHint() {}
	public virtual void SetReady(bool _state) {}
	public virtual bool HasDefaultQuiz() { return false; }
	public virtual void CheckButtonAvailabilityByExerciseType() {}
	public virtual bool IsHintLocked() { return false; }

	// The framework's events that windows answer.
	public virtual void OnControlIconClick(object[] _params) {}
	public virtual void OnPageHide(object[] _params) {}
	public virtual void OnPageShow(object[] _params) {}
	public virtual void OnHintHide(object[] _params) {}
	public virtual void OnHintShow(object[] _params) {}
	public virtual void OnText3DClick(object[] _params) {}
	public virtual void OnText2DClick(object[] _params) {}
	public virtual void OnSelectedTypeChanged(object[] _params) {}
	public virtual void OnSkinChanged(object[] _params) {}
	public virtual void OnWindowShow(object[] _params) {}
	public virtual void OnWindowHide(object[] _params) {}
}
