using System;
using UnityEngine;

[Serializable]
public class CameraPathCurveManagerSegmentStruct {
	public PathCurve cameraPathCurve;
	public PathCurve targetPathCurve;
	public float length;
	public KeyframeStructTangentType inTangentType;
	public KeyframeStructTangentType outTangentType;
	//these variables are for Debugging only
	public Color debugColor;
	public float calculatedCameraSpeed;
	public float relativeCameraSpeed;
	public float averageTargetDistance;
	public CameraPathCurveManagerSegmentStruct (){
		this.inTangentType = KeyframeStructTangentType.Constant;
		this.outTangentType = KeyframeStructTangentType.Constant;
		this.debugColor = Color.clear;
	}
}

[Serializable]
public class CameraPathCurveManagerDebugStruct {
	public Camera camera;
	private CameraPathCurveManager manager;
	public float anchorPointIndex;
	private float anchorPointCount;
	public float cameraPathProgress;
	public GameObject closestAnchorObject;
	public float anchorPointDummy;

	public virtual void SetManager(CameraPathCurveManager _manager) {
		manager = _manager;
	}
}

[Serializable]
[ExecuteInEditMode]
public class CameraPathCurveManager : MonoBehaviour {
	public kCameraControl animatedCamera;
	//the color that the debug path line is drawn with.
	public Color debugColor = Color.yellow;
	//the segments that make up the path, in order.
	public CameraPathCurveManagerSegmentStruct[] segments = new CameraPathCurveManagerSegmentStruct[0];
	public bool createAnimation;
	public AnimationAssembler cameraAnimationAssembler;

	public CameraPathCurveManagerDebugStruct debug = new CameraPathCurveManagerDebugStruct();


	public virtual void Awake() {
		debug.SetManager(this);
		//if the game is playing and there is a debug camera
		if (Application.isPlaying && debug.camera){
			//destroy the debug camera.
			debug.camera.enabled = false;
			if (debug.camera.targetTexture){
				debug.camera.targetTexture.Release();
				DestroyImmediate(debug.camera.targetTexture);
				debug.camera.targetTexture = null;
			}
			DestroyImmediate(debug.camera.gameObject);
		}
	}
}
