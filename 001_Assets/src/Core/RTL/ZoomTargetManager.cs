/*
 * Moves this transform, a kCameraOrbit's zoom target, to the world point under the pointer when a
 * zoom starts after the pointer has moved. Start finds the orbit targeting this transform and
 * registers this object for its zoom callback, which reaches DoZoom through OnZoom. DoZoom only
 * arms a flag, and Update tracks the pointer and performs the move.
 */
using System;
using UnityEngine;

[Serializable]
public class ZoomTargetManager : MonoBehaviour {
	kCameraOrbit cameraOrbit;
	Vector3 mousePosition;
	float targetDistance;
	Vector3 targetWorldPoint;
	Touch touch0;
	Touch touch1;
	float zoomTimeout;
	float zoomTimeoutDelay = 0.2f;
	float mouseSpeed;
	float mouseSpeedLimit = 1;
	bool moveTarget;
	bool freeInput;

	bool mouseMoved;

	#region Functions
	public virtual void Start () {
		// cameraOrbit stays set only when a match breaks the loop.
		for (int i = 0 ; i < k.cameraManager.cameras.Length ; i++) {
			cameraOrbit = k.cameraManager.cameras[i].gameObject.GetComponent(typeof(kCameraOrbit)) as kCameraOrbit;
			if (cameraOrbit != null) {
				if (cameraOrbit.zoomTarget == transform) {
					break;
				} else {
					cameraOrbit = null;
				}
			}
		}

		if (cameraOrbit != null) cameraOrbit.SetDoZoomCallbackObject(gameObject);
	}

	public virtual void OnZoom (object[] @params) {
		float yAxis = Convert.ToSingle(@params[0]);
		float multiplier = Convert.ToSingle(@params[1]);

		DoZoom(yAxis, multiplier);
	}

	public virtual void DoZoom (float yAxis, float multiplier) {
		// Update counts zoomTimeout down, so only the first zoom call after a 0.2 second pause can
		// arm a move, and continuous scrolling keeps resetting it.
		if (!(zoomTimeout > 0)) {
			if (mouseMoved) {
				moveTarget = true;
				mouseMoved = false;
			}
		}

		zoomTimeout = zoomTimeoutDelay;
	}

	public virtual void Update () {
		if (cameraOrbit != null && cameraOrbit.IsEnabled()) {
			zoomTimeout -= Time.deltaTime;

			if (cameraOrbit.target != null) targetDistance = Vector3.Distance(cameraOrbit.transform.position, cameraOrbit.target.position);

			// Half the Manhattan pixel movement since the last frame, e.g. moving 3 px across and
			// 1 px up gives 2, above the limit of 1.
			mouseSpeed = (Mathf.Abs(mousePosition.x-Input.mousePosition.x)+Mathf.Abs(mousePosition.y-Input.mousePosition.y))*0.5f;
			mousePosition = Input.mousePosition;
			if (mouseSpeed > mouseSpeedLimit) mouseMoved = true;

			freeInput = k.input.IsTouchFree(new FreeExclude[]{FreeExclude.GUIElement, FreeExclude.Text2D, FreeExclude.Text3D});
			if (freeInput) freeInput = !k.input.IsTouchOverGUI();

			if (Input.touchCount > 0) {
				touch0 = Input.GetTouch(0);
				mousePosition = touch0.position;
			}

			if (Input.touchCount > 1) {
				touch1 = Input.GetTouch(1);
				mousePosition = Vector3.Lerp(touch1.position, touch0.position, 0.5f);
			}

			mousePosition.z = targetDistance;
			targetWorldPoint = cameraOrbit.camera.ScreenToWorldPoint(mousePosition);

			if (!freeInput) moveTarget = false;
			if (moveTarget) {
				transform.position = targetWorldPoint;
				cameraOrbit.ClampPan(transform);
				moveTarget = false;
			}
		}
	}
	#endregion
}
