/*
 * Gathers every kText2D and kText3D component in this object's children into the text2Ds and
 * text3Ds arrays, skipping duplicates. In play mode it then passes itself to each of them through
 * SetTextLayer. In edit mode it instead fills an empty cameras list with the first kCameraControl
 * whose culling mask includes this object's layer. IsVisibleOnCamera then answers whether a camera
 * is in that cameras list.
 */
using System;
using UnityEngine;

[Serializable]
[ExecuteInEditMode]
public class TextLayer : MonoBehaviour {
	public kCameraControl[] cameras = new kCameraControl[0];
	public kText2D[] text2Ds = new kText2D[0];
	public kText3D[] text3Ds = new kText3D[0];

	public virtual void Start () {
		int i = 0;
		Component[] components;

		components = GetComponentsInChildren(typeof(kText2D));
		for (i = 0 ; i < components.Length ; i++) AddText2D(components[i] as kText2D);

		components = GetComponentsInChildren(typeof(kText3D));
		for (i = 0 ; i < components.Length ; i++) AddText3D(components[i] as kText3D);

		if (Application.isPlaying) {
			for (i = 0 ; i < text2Ds.Length ; i++) text2Ds[i].SetTextLayer(this);
			for (i = 0 ; i < text3Ds.Length ; i++) text3Ds[i].SetTextLayer(this);
		} else {
			// The single entry is null when no managed camera renders this layer, and cameras
			// already assigned are kept.
			if (cameras.Length == 0) cameras = new kCameraControl[1]{GetCameraControlByLayer(gameObject.layer)};
		}
	}

	public virtual kCameraControl GetCameraControlByLayer (int _layer) {
		kCameraManager cameraManager = (kCameraManager)FindObjectOfType(typeof(kCameraManager));
		int i = 0;
		// Returns the first match in the manager's array order, so if two cameras render the
		// layer, the earlier one wins.
		for (i = 0 ; i < cameraManager.cameras.Length ; i++) {
			if (cameraManager.IsLayerOnLayerMask(_layer, cameraManager.cameras[i].camera.cullingMask)) return cameraManager.cameras[i];
		}
		return null;
	}

	public virtual bool IsVisibleOnCamera (kCameraControl _cameraControl) {
		int i = 0;
		for (i = 0 ; i < cameras.Length ; i++) {
			if (_cameraControl == cameras[i]) return true;
		}
		return false;
	}

	public virtual void AddText2D (kText2D _text2D) {
		int i = 0;
		bool exists = false;

		for (i = 0 ; i < text2Ds.Length ; i++) {
			if (text2Ds[i] == _text2D) {
				exists = true;
				break;
			}
		}

		if (!exists) text2Ds = text2Ds.AddItem(_text2D);
	}

	public virtual void AddText3D (kText3D _text3D) {
		int i = 0;
		bool exists = false;

		for (i = 0 ; i < text3Ds.Length ; i++) {
			if (text3Ds[i] == _text3D) {
				exists = true;
				break;
			}
		}

		if (!exists) text3Ds = text3Ds.AddItem(_text3D);
	}

	public virtual void Update () {
	}

	public virtual void Main () {
	}
}
