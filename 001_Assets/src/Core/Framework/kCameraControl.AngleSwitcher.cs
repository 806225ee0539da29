using UnityEngine;

// The places a camera control started from: its camera's and its target's, taken the first time they are asked for.
public class kCameraOriginals {
	public Place cameraTransform;
	public Place targetTransform;

	public class Place {
		public Vector3 position;

		public Place(Transform transform) {
			position = transform.position;
		}
	}
}

public partial class kCameraControl {
	kCameraOriginals originals;

	public virtual kCameraOriginals GetOriginals() {
		if (originals == null)
			originals = new kCameraOriginals { cameraTransform = new kCameraOriginals.Place(transform), targetTransform = new kCameraOriginals.Place(target) };
		return originals;
	}
}
