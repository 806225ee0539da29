using UnityEngine;

// The input service (k.input): what the camera controls are told about the pointer, and whether it is over the GUI or the labels.
public partial class kInput : kAsset {
	// true while a GUI element (the camera angle switcher's bar) is dragged: the camera controls leave that drag alone
	public bool guiDragging;

	public virtual void SetGUIDragging(bool dragging) {
		guiDragging = dragging;
	}

	// Over a window, or a GUI control or window drag is under way.
	public virtual bool IsTouchOverGUI() {
		Vector3 pointer = Pointer();
		if (guiDragging || GUIUtility.hotControl != 0) return true;
		if (k.windowManager)
			foreach (Rect rect in k.windowManager.GetWindowRects())
				if (rect.Contains(new Vector2(pointer.x, Screen.height - pointer.y))) return true;
		return false;
	}

	// Over none of the kinds named: GUI elements, 2D labels, 3D labels.
	public virtual bool IsTouchFree(FreeExclude[] excludes) {
		Vector3 pointer = Pointer();
		foreach (FreeExclude exclude in excludes) {
			if (exclude == FreeExclude.GUIElement) {
				foreach (GUIElement element in FindObjectsOfType(typeof(GUIElement)))
					if (element.HitTest(pointer)) return false;
			} else if (exclude == FreeExclude.Text2D) {
				foreach (kText2D text in FindObjectsOfType(typeof(kText2D)))
					if (text.GetScreenRect().Contains(pointer)) return false;
			} else if (exclude == FreeExclude.Text3D) {
				kCameraControl camera = k.cameraManager.GetCurrentCamera();
				RaycastHit hit;
				if (camera && Physics.Raycast(camera.GetComponent<Camera>().ScreenPointToRay(pointer), out hit) && hit.collider.GetComponent<kText3D>())
					return false;
			}
		}
		return true;
	}

	static Vector3 Pointer() {
		return Input.touchCount > 0 ? (Vector3)Input.GetTouch(0).position : Input.mousePosition;
	}
}
