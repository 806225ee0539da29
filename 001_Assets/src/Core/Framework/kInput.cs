// The input service (k.input): what the camera controls are told about the pointer.
public partial class kInput : kAsset {
	// true while a GUI element (the camera angle switcher's bar) is dragged: the camera controls leave that drag alone
	public bool guiDragging;

	public virtual void SetGUIDragging(bool dragging) {
		guiDragging = dragging;
	}
}
