using UnityEngine;

// A change of camera under way: flying (the new camera moves from the old one's place to its own) or fading.
public class TransitionStruct {
	public kCameraControl fromCamera;
	public kCameraControl toCamera;
	// the layers shown while the transition runs (both cameras' layers)
	public int layerMask;
	public bool fading;
	public bool fadedOut;
	public float progress;
	public FlyingStruct flyingStruct = new FlyingStruct();
	public FadingStruct fadingStruct = new FadingStruct();
}

public class FlyingStruct {
	public kCameraControl interpolatedCamera;
	public Vector3 fromPosition, toPosition;
	public Quaternion fromRotation, toRotation;
}

public class FadingStruct {
	public kCameraControl fromCamera;
	public kCameraControl toCamera;
}

// The camera service (k.cameraManager): the scene's cameras, the current one, and the transitions between them.
public partial class kCameraManager : kAsset {
	public kCameraControl[] cameras = new kCameraControl[0];
	public kCameraControl startCamera;
	public float transitionTime = 1f;
	kCameraControl currentCamera;
	TransitionStruct transition;

	public override void Awake() {
		if (cameras.Length == 0) cameras = (kCameraControl[])FindObjectsOfType(typeof(kCameraControl));
		SetCurrentCamera(startCamera ? startCamera : cameras.Length > 0 ? cameras[0] : null);
	}

	public virtual kCameraControl GetCurrentCamera() {
		return currentCamera;
	}

	public virtual TransitionStruct GetCurrentTransition() {
		return transition;
	}

	public virtual bool IsFlying() {
		return transition != null && !transition.fading;
	}

	public virtual bool IsFading() {
		return transition != null && transition.fading;
	}

	public virtual bool IsLayerOnLayerMask(int layer, int layerMask) {
		return kUtils.IsLayerInLayerMask(layer, layerMask);
	}

	// Shows the camera at once: only its Camera renders.
	public virtual void SetCurrentCamera(kCameraControl camera) {
		currentCamera = camera;
		foreach (kCameraControl c in cameras)
			if (c && c.camera) c.camera.enabled = c == camera;
	}

	// Starts a transition to the camera (fading, or flying), told to the components before and after.
	public virtual void SwitchCamera(kCameraControl camera, bool fade) {
		if (!camera || camera == currentCamera || transition != null) return;
		kEvents.Send("OnBeforeCameraChange", new object[] { currentCamera, camera });
		TransitionStruct t = new TransitionStruct();
		t.fromCamera = t.fadingStruct.fromCamera = currentCamera;
		t.toCamera = t.fadingStruct.toCamera = camera;
		t.fading = fade || !currentCamera;
		t.layerMask = (currentCamera && currentCamera.camera ? currentCamera.camera.cullingMask : 0) | (camera.camera ? camera.camera.cullingMask : 0);
		if (!t.fading) {
			FlyingStruct f = t.flyingStruct;
			f.interpolatedCamera = camera;
			f.fromPosition = currentCamera.transform.position; f.fromRotation = currentCamera.transform.rotation;
			f.toPosition = camera.transform.position; f.toRotation = camera.transform.rotation;
			camera.transform.position = f.fromPosition; camera.transform.rotation = f.fromRotation;
			SetCurrentCamera(camera);
			currentCamera = t.fromCamera;
		}
		transition = t;
	}

	public override void Update() {
		if (transition == null) return;
		TransitionStruct t = transition;
		t.progress = Mathf.Clamp01(t.progress + Time.deltaTime / Mathf.Max(transitionTime, 0.0001f));
		if (t.fading && !t.fadedOut && t.progress >= 0.5f) {
			t.fadedOut = true;
			SetCurrentCamera(t.toCamera);
		}
		if (!t.fading) {
			Transform moving = t.flyingStruct.interpolatedCamera.transform;
			moving.position = Vector3.Lerp(t.flyingStruct.fromPosition, t.flyingStruct.toPosition, t.progress);
			moving.rotation = Quaternion.Slerp(t.flyingStruct.fromRotation, t.flyingStruct.toRotation, t.progress);
		}
		if (t.progress < 1f) return;
		transition = null;
		SetCurrentCamera(t.toCamera);
		kEvents.Send("OnCameraChanged", new object[] { t.fromCamera, t.toCamera });
	}
}
