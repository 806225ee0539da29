using UnityEngine;

// The window manager (k.windowManager): the screen areas (GUI coordinates) of the windows shown.
public partial class kWindowManager : kAsset {
	public Rect[] windowRects = new Rect[0];

	public virtual Rect[] GetWindowRects() {
		return windowRects;
	}
}
