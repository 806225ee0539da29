using UnityEngine;

// Hides the windows shown, so that a drawing or a screenshot has the scene to itself.
public partial class kWindowManager {
	public virtual void HideActiveWindowsForDrawing() {
		foreach (kWindow window in FindObjectsOfType(typeof(kWindow))) window.enabled = false;
		windowRects = new Rect[0];
	}
}
