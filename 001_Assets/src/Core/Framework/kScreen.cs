using UnityEngine;

// A rectangle of the screen in GUI coordinates (y down), with the places of things of a given size in it.
public class VirtualScreenRect {
	public float left, right, top, bottom;

	public VirtualScreenRect(float left, float top, float right, float bottom) {
		this.left = left; this.top = top; this.right = right; this.bottom = bottom;
	}

	public float Left(int offset) { return left + offset; }
	public float Top(int offset) { return top + offset; }
	public float Right(int width) { return right - width; }
	public float Bottom(int height) { return bottom - height; }
	public float HorzCenter(int width) { return (left + right - width) / 2f; }
	public float VertCenter(int height) { return (top + bottom - height) / 2f; }
}

// The screen the scene is shown on.
public partial class kScreen : MonoBehaviour {
	public static VirtualScreenRect rect {
		get { return new VirtualScreenRect(0f, 0f, Screen.width, Screen.height); }
	}
}
