using UnityEngine;

// A camera of the scene under the camera manager (its Camera is on its object) and the target it looks at.
public partial class kCameraControl : kAsset {
	public Transform target;
}

// The kinds of camera controls: orbiting a target, fixed, free view.
public partial class kCameraOrbit : kCameraControl {
}

public partial class kCameraFixed : kCameraControl {
}

public partial class kCameraFreeview : kCameraControl {
}
