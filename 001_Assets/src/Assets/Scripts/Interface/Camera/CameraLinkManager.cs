using UnityEngine;

// Switches the scene's current camera to a camera named by a link (e.g. an icon of the camera angle switcher),
// through the camera manager's transition.
public class CameraLinkManager : MonoBehaviour {
	public virtual void SwitchCamera(string cameraName) {
		foreach (kCameraControl camera in k.cameraManager.cameras) {
			if (camera && camera.name == cameraName) {
				k.cameraManager.SwitchCamera(camera, false);
				return;
			}
		}
		UnityEngine.Debug.LogWarning("CameraLinkManager: no camera " + cameraName);
	}
}
