using UnityEngine;

// The orbit camera's zoom: a step (the mouse wheel or a pinch) moves the camera towards its zoom target (or its target),
// told first to the object that asked for it (OnZoom, e.g. a ZoomTargetManager moving the zoom target under the pointer).
public partial class kCameraOrbit {
	public Transform zoomTarget;
	public float zoomSpeed = 1f;
	public float zoomMinDistance = 1f;
	// the box the panned points stay in
	public Vector3 panMin = new Vector3(-Mathf.Infinity, -Mathf.Infinity, -Mathf.Infinity);
	public Vector3 panMax = new Vector3(Mathf.Infinity, Mathf.Infinity, Mathf.Infinity);
	GameObject zoomCallbackObject;

	public virtual void SetDoZoomCallbackObject(GameObject _object) {
		zoomCallbackObject = _object;
	}

	public virtual bool IsEnabled() {
		return enabled && camera && camera.enabled;
	}

	public virtual void ClampPan(Transform _transform) {
		_transform.position = Vector3.Max(panMin, Vector3.Min(panMax, _transform.position));
	}

	public virtual void Zoom(float yAxis) {
		if (zoomCallbackObject) zoomCallbackObject.SendMessage("OnZoom", new object[] { yAxis, zoomSpeed }, SendMessageOptions.DontRequireReceiver);
		Transform towards = zoomTarget ? zoomTarget : target;
		if (!towards) return;
		float distance = Vector3.Distance(transform.position, towards.position);
		transform.position = Vector3.MoveTowards(transform.position, towards.position, Mathf.Min(yAxis * zoomSpeed, distance - zoomMinDistance));
	}
}
