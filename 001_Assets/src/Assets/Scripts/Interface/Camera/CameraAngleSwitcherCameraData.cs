using System;

// A camera of a CameraAngleSwitcher group: the name shown for it, and its angle and distance from the current camera.
[Serializable]
public class CameraAngleSwitcherCameraData {
	public string name;
	public kCameraControl cameraControl;
	private float currentAngle;
	private float currentDistance;
	private bool theClosest;

	public CameraAngleSwitcherCameraData(kCameraControl _cameraControl) {
		cameraControl = _cameraControl;
		name = _cameraControl.name;
	}

	public virtual float GetCurrentAngle() {
		return currentAngle;
	}

	public virtual void SetCurrentAngle(float angle) {
		currentAngle = angle;
	}

	public virtual float GetCurrentDistance() {
		return currentDistance;
	}

	public virtual void SetCurrentDistance(float distance) {
		currentDistance = distance;
	}

	public virtual void SetTheClosest(bool closest) {
		theClosest = closest;
	}
}
