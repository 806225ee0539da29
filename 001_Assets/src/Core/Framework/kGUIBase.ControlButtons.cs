using System.Collections;
using LitJson;

// The members of the control buttons that their component overrides.
public partial class kGUIBase {
	public virtual ControlButtonStruct GetButton(string id) { return null; }
	public virtual JsonData GetButtonData(JsonData jsonData, string id) { return null; }
	public virtual string GetButtonInfo(JsonData jsonData, string id) { return string.Empty; }
	public virtual void SetText(string id, string text) {}
	public virtual string GetText(string id) { return string.Empty; }
	public virtual void SetVisible(string id, bool visible) {}
	public virtual bool GetVisible(string id) { return false; }
	public virtual void SetState(string id, bool state) {}
	public virtual bool GetState(string id) { return false; }
	public virtual void ResetStates() {}
	public virtual void SetCurrentButton(ControlButtonStruct button) {}
	public virtual ControlButtonStruct GetCurrentButton() { return null; }
	public virtual void UpdateTexts() {}
	public virtual IEnumerator UpdateRects() { yield break; }
	public virtual void UpdateIcons() {}
	public virtual void UpdateFallbackButton() {}
	public virtual void HideLastSeparator() {}
	public virtual void ClickControlButton(int index) {}
	public virtual void ClickControlButton(int index, int lastIndex) {}
	public virtual int GetNextControlButtonIndex(int index) { return index; }
	public virtual int GetPreviousControlButtonIndex(int index) { return index; }
	public virtual void SwitchToNextButton() {}
	public virtual void SwitchToPreviousButton() {}
	public virtual bool InitInProgress() { return false; }
	public virtual void DeactivateRelatedButtons() {}
	public virtual void DeactivateRelatedButtons(ControlButtonStruct exception) {}
	public new virtual IEnumerator OnLanguageChanged() { yield break; }
	public virtual void OnSkinChanged() {}
}
