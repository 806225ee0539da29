using System;
using UnityEngine;

// A camera's own fog, put in place of the scene's while it renders a screenshot.
[Serializable]
public class FogStruct {
	public bool overrideRenderSettings;
	public bool fog;
	public Color fogColor;
	public FogMode fogMode;
	public float fogDensity;
	public float linearFogStart;
	public float linearFogEnd;
}

// The camera's fog, and whether it is held still (screenshot mode).
public partial class kCameraControl {
	public FogStruct fogSettings = new FogStruct();
	public bool freezed;
}
