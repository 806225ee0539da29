using UnityEngine;

public static partial class kUtils {
	// A screen point (y up, as Input.mousePosition) as a GUI point (y down), and back.
	public static Vector3 ReverseY(Vector3 point) {
		return new Vector3(point.x, Screen.height - point.y, point.z);
	}
}
