/*
 * Each frame, Text2DStickAreaManager reads the window rectangles, sorts them into screen regions,
 * and moves active stuck kText2D labels using raycasts against colliders under colliderParent.
 * Text2DStickAreaManagerRectData holds the geometry. It places two helper transforms under
 * colliderParent at the screen positions of a label and of its first line. This turns pixel
 * coordinates into world points inside that parent. A ray is then cast from the line toward the
 * label, lengthened by half the label's size, and the nearest hit sets the label's stuck position.
 * Start must run before Update, because it creates colliderParent and passes it on.
 */
using System;
using UnityEngine;

[Serializable]
public class Text2DStickAreaManagerRectData {
	/// <summary>
	/// Screen-space rectangles with y measured from the top; UpdateRects skips any with zero width
	/// or height.
	/// </summary>
	public Rect[] blockingRects = new Rect[0];
	public kText2D[] text2Ds = new kText2D[0];

	/// <summary>
	/// Region results of ExpandRect; UpdateRects clears them each pass, and a later blocking rect
	/// in the same region overwrites an earlier one.
	/// </summary>
	public Rect leftTopRect;
	public Rect leftBottomRect;
	public Rect rightTopRect;
	public Rect rightBottomRect;

	public Rect leftRect;
	public Rect rightRect;
	public Rect topRect;
	public Rect bottomRect;
	
	bool rectOnLeft;
	bool rectOnRight;
	bool rectOnTop;
	bool rectOnBottom;
	
	float offsetX;
	float offsetY;

	Transform colliderParent;

	Transform lineTransform;
	Transform textTransform;

	Vector3 textScreenPosition;
	Vector3 lineScreenPosition;

	Vector3 raycastFromPosition;
	Vector3 raycastToPosition;
	Vector3 raycastDirection;

	/// <summary>
	/// Paired segment ends for UpdateDebugLines, rebuilt on each raycast pass with two segments per
	/// label.
	/// </summary>
	Vector3[] debugFromPositions = new Vector3[0];
	Vector3[] debugToPositions = new Vector3[0];

	kCameraControl activeCamera;

	Vector3 textRectOffset = Vector3.zero;

	#region Functions
	public virtual void SetColliderParent(Transform _colliderParent) {
		colliderParent = _colliderParent;
	}

	public virtual void UpdateRaycast () {
		text2Ds = new kText2D[0];
		// Rebuilt from scratch, keeping only labels whose GameObject is active and which are
		// marked stuck.
		for (int i = 0 ; i < k.textManager.text2Ds.Length ; i++) if (k.textManager.text2Ds[i].gameObject.activeSelf && k.textManager.text2Ds[i].stuck) text2Ds = text2Ds.AddItem(k.textManager.text2Ds[i]);
		UpdateRaycast(text2Ds);
	}

	public virtual void UpdateRaycast (kText2D[] _texts) {
		activeCamera = k.cameraManager.GetCurrentCamera();
		debugFromPositions = new Vector3[0];
		debugToPositions = new Vector3[0];
		for (int i = 0 ; i < _texts.Length ; i++) {
			// The ray starts at lines[0], so labels with no lines or a null first line are left
			// untouched.
			if (_texts[i].lines.Length > 0 && _texts[i].lines[0] != null) UpdateRaycast(_texts[i]);
		}
	}

	public virtual void UpdateDebugLines () {
		for (int i = 0 ; i < debugToPositions.Length && i < debugFromPositions.Length ; i++) {
			Debug.DrawLine(debugFromPositions[i], debugToPositions[i], Color.white);
		}
	}

	public virtual void UpdateRaycast (kText2D text) {
		Rect rect = text.GetScreenRect();

		textScreenPosition = activeCamera.camera.WorldToScreenPoint(text.transform.position);
		// WorldToScreenPoint measures y from the bottom; flipping it gives the top-down pixel
		// space used by the rects, and z is zeroed to keep the helper on the parent's plane.
		textScreenPosition.y = Screen.height-textScreenPosition.y;
		textScreenPosition.z = 0;

		lineScreenPosition = activeCamera.camera.WorldToScreenPoint(text.lines[0].transform.position);
		lineScreenPosition.y = Screen.height-lineScreenPosition.y;
		lineScreenPosition.z = 0;

		if (colliderParent != null) {
			// Helpers are created once, and only after SetColliderParent has supplied a parent;
			// until then no label is raycast.
			if (lineTransform == null) {
				lineTransform = (new GameObject("lineTransform")).transform;
				lineTransform.SetParent(colliderParent);
			}
			if (textTransform == null) {
				textTransform = (new GameObject("textTransform")).transform;
				textTransform.SetParent(colliderParent);
			}
		}

		if (lineTransform != null && textTransform != null) {
			// Pixel coordinates are used as local positions, so the parent's transform maps them
			// into the world space where the colliders live.
			textTransform.localPosition = textScreenPosition;
			lineTransform.localPosition = lineScreenPosition;

			raycastToPosition = textTransform.position;
			raycastFromPosition = lineTransform.position;

			textRectOffset = Vector3.zero;

			raycastDirection = raycastToPosition - raycastFromPosition;

			// The offset takes the sign of the ray's direction; for a 200 by 80 label and a ray
			// going +x and -y, the offset is (100, -40), so the ray reaches the label's far edge.
			if (raycastDirection.x >= 0) textRectOffset.x = rect.width*0.5f;
			else textRectOffset.x = rect.width*-0.5f;

			if (raycastDirection.y >= 0) textRectOffset.y = rect.height*0.5f;
			else textRectOffset.y = rect.height*-0.5f;

			UpdateRaycast(text, raycastFromPosition, raycastToPosition, textRectOffset);
		}
	}

	public virtual bool UpdateRaycast (kText2D text, Vector3 raycastFromPosition, Vector3 raycastToPosition, Vector3 offset) {
		bool hit = false;
		activeCamera = k.cameraManager.GetCurrentCamera();
		RaycastHit[] hits = null;

		// The offset is added before measuring, so the ray's length runs exactly to the text
		// position plus the offset.
		raycastDirection = raycastToPosition+offset-raycastFromPosition;
		// Only colliders on colliderParent's layer are hit; the &31 keeps the shift inside 0 to
		// 31.
		hits = Physics.RaycastAll(raycastFromPosition, raycastDirection, raycastDirection.magnitude, 1 << ((colliderParent.gameObject.layer)&31));

		float maximumDistance = 0;
		int maximumIndex = -1;

		float minimumDistance = Mathf.Infinity;
		int minimumIndex = -1;

		for (int i = 0 ; i < hits.Length ; i++) {
			// Hits without a collider are ignored; minimumIndex ends at the nearest remaining hit,
			// or -1 if there is none.
			if ((bool)hits[i].collider) {
				if (hits[i].distance > maximumDistance) {
					maximumDistance = hits[i].distance;
					maximumIndex = i;
				}
				if (hits[i].distance < minimumDistance) {
					minimumDistance = hits[i].distance;
					minimumIndex = i;
				}
			}
		}

		if (minimumIndex > -1) {
			debugFromPositions = debugFromPositions.AddItem(raycastFromPosition);
			debugToPositions = debugToPositions.AddItem(hits[minimumIndex].point);

			debugFromPositions = debugFromPositions.AddItem(hits[minimumIndex].point);
			debugToPositions = debugToPositions.AddItem(hits[minimumIndex].point+offset);

			// Undoes the helper mapping when Start built the parent at (0,-10000,0) with scale
			// (-1,-1,1). A hit at (-300,-10200,0) with zero offset gives (-300,-200) relative to
			// the parent and (300,200) after negation. On a 1080-pixel screen y becomes 880, a
			// bottom-up screen y, and z becomes the label's depth from the camera.
			Vector3 stuckPosition = hits[minimumIndex].point-offset-colliderParent.position;
			stuckPosition.x = stuckPosition.x*-1;
			stuckPosition.y = stuckPosition.y*-1;
			stuckPosition.y = Screen.height-stuckPosition.y;
			stuckPosition.z = Vector3.Distance(activeCamera.transform.position, text.transform.position);

			text.SetExternalStuckHandling(true);
			text.SetStuckPosition(stuckPosition, true);

			hit = true;
		} else {
			debugFromPositions = debugFromPositions.AddItem(raycastFromPosition);
			debugToPositions = debugToPositions.AddItem(raycastToPosition);

			debugFromPositions = debugFromPositions.AddItem(raycastToPosition);
			debugToPositions = debugToPositions.AddItem(raycastToPosition+offset);

			text.SetExternalStuckHandling(true);
			// With no blocking collider the label keeps external handling but gets a zero position
			// with the flag false.
			text.SetStuckPosition(Vector3.zero, false);
		}

		return hit;
	}

	public virtual void ExpandRect (Rect _rect) {
		Rect rect = new Rect(_rect.x, _rect.y, _rect.width, _rect.height);

		// The rect's centre is classified against 40% and 60% of the screen width. On a 1000-pixel
		// screen, x 100 and width 200 give a centre of 200, below 400, so it counts as left. It
		// then becomes x 0 and width 300.
		if (rect.x+rect.width*0.5f < Screen.width*0.4f) {
			rectOnLeft = true;
			rectOnRight = false;
		} else if (rect.x+rect.width*0.5f > Screen.width*0.6f) {
			rectOnLeft = false;
			rectOnRight = true;
		} else {
			rectOnLeft = false;
			rectOnRight = false;
		}

		if (rect.y+rect.height*0.5f < Screen.height*0.4f) {
			rectOnTop = true;
			rectOnBottom = false;
		} else if (rect.y+rect.height*0.5f > Screen.height*0.6f) {
			rectOnTop = false;
			rectOnBottom = true;
		} else {
			rectOnTop = false;
			rectOnBottom = false;
		}

		if (rectOnLeft) {
			offsetX = rect.x;
			rect.x = 0;
			rect.width = rect.width+offsetX;
		} else if (rectOnRight) {
			// A right-side rect keeps its x and is widened to reach the right screen edge.
			offsetX = Screen.width-(rect.x+rect.width);
			rect.width = rect.width+offsetX;
		} else {
			// A horizontally central rect is stretched across the full screen width.
			rect.x = 0;
			rect.width = Screen.width;
		}

		if (rectOnTop) {
			offsetY = rect.y;
			rect.y = 0;
			rect.height = rect.height+offsetY;
		} else if (rectOnBottom) {
			offsetY = Screen.height-(rect.y+rect.height);
			rect.height = rect.height+offsetY;
		} else {
			rect.y = 0;
			rect.height = Screen.height;
		}

		if (rectOnLeft) {
			if (rectOnTop) leftTopRect = rect;
			else if (rectOnBottom) leftBottomRect = rect;
			else leftRect = rect;
		} else if (rectOnRight) {
			if (rectOnTop) rightTopRect = rect;
			else if (rectOnBottom) rightBottomRect = rect;
			else rightRect = rect;
		} else {
			// A rect central on both axes is stored in no region.
			if (rectOnTop) topRect = rect;
			else if (rectOnBottom) bottomRect = rect;
		}
	}

	public virtual void UpdateRects () {
		leftTopRect = new Rect(0, 0, 0, 0);
		leftBottomRect = new Rect(0, 0, 0, 0);
		rightTopRect = new Rect(0, 0, 0, 0);
		rightBottomRect = new Rect(0, 0, 0, 0);

		leftRect = new Rect(0, 0, 0, 0);
		rightRect = new Rect(0, 0, 0, 0);
		topRect = new Rect(0, 0, 0, 0);
		bottomRect = new Rect(0, 0, 0, 0);

		for (int i = 0 ; i < blockingRects.Length ; i++) if (blockingRects[i].width > 0 && blockingRects[i].height > 0) ExpandRect(blockingRects[i]);
	}
	#endregion
}

[Serializable]
public class Text2DStickAreaManager : MonoBehaviour {
	public Text2DStickAreaManagerRectData rectData = new Text2DStickAreaManagerRectData();
	public Text2DStickAreaManagerColliderData colliderData = new Text2DStickAreaManagerColliderData();

	public Transform colliderParent;

	float currentTargetDistance;
	kCameraControl currentCamera;
	Vector3 screenPoint1;
	Vector3 screenPoint2;
	Vector3 screenPoint3;
	Vector3 screenPoint4;
	Vector3 worldPoint1;
	Vector3 worldPoint2;
	Vector3 worldPoint3;
	Vector3 worldPoint4;

	#region Functions
	public virtual void Start() {
		// The created parent sits at y -10000 with a mirrored x and y scale; UpdateRaycast's
		// negation of x and y relies on that scale and on zero rotation.
		if (colliderParent == null) {
			colliderParent = (new GameObject("text2DStickAreaManagerColliderParent")).transform;
			colliderParent.transform.localPosition = new Vector3(0, -10000, 0);
			colliderParent.transform.localEulerAngles = Vector3.zero;
			colliderParent.transform.localScale = new Vector3(-1, -1, 1);

			k.temporary.Attach(colliderParent);
		}

		rectData.SetColliderParent(colliderParent);
		colliderData.SetText2DStickAreaManager(this);
	}

	public virtual void UpdateWindowRects () {
		rectData.blockingRects = k.windowManager.GetWindowRects();
	}

	/// <summary>
	/// Rects must be refreshed from this frame's window list before the raycasts; debug segments
	/// are drawn last so they show the pass just made.
	/// </summary>
	public virtual void Update () {
		colliderData.Update();

		UpdateWindowRects();
		rectData.UpdateRects();
		rectData.UpdateRaycast();
		rectData.UpdateDebugLines();
		
		for (int i = 0 ; i < rectData.blockingRects.Length ; i++) DrawVirtualScreenRect(rectData.blockingRects[i], Color.yellow);
		DrawVirtualScreenRect(rectData.leftTopRect, Color.red);
		DrawVirtualScreenRect(rectData.leftBottomRect, Color.red);
		DrawVirtualScreenRect(rectData.rightTopRect, Color.red);
		DrawVirtualScreenRect(rectData.rightBottomRect, Color.red);
	}

	/// <summary>
	/// Draws a top-down pixel rect as a world-space outline, placed at the distance of the camera's
	/// target; nothing is drawn without a camera or target.
	/// </summary>
	public virtual void DrawVirtualScreenRect (Rect rect, Color color) {
		currentCamera = k.cameraManager.GetCurrentCamera();

		if (currentCamera != null && currentCamera.target != null) {
			currentTargetDistance = Vector3.Distance(currentCamera.transform.position, currentCamera.target.position);

			// Y is flipped back to bottom-up for ScreenToWorldPoint, and z sets the depth of the
			// plane the outline lies on.
			screenPoint1 = new Vector3(rect.x, Screen.height-rect.y, currentTargetDistance);
			screenPoint2 = new Vector3(rect.x+rect.width, Screen.height-rect.y, currentTargetDistance);
			screenPoint3 = new Vector3(rect.x+rect.width, Screen.height-(rect.y+rect.height), currentTargetDistance);
			screenPoint4 = new Vector3(rect.x, Screen.height-(rect.y+rect.height), currentTargetDistance);

			worldPoint1 = currentCamera.camera.ScreenToWorldPoint(screenPoint1);
			worldPoint2 = currentCamera.camera.ScreenToWorldPoint(screenPoint2);
			worldPoint3 = currentCamera.camera.ScreenToWorldPoint(screenPoint3);
			worldPoint4 = currentCamera.camera.ScreenToWorldPoint(screenPoint4);

			Debug.DrawLine(worldPoint1, worldPoint2, color);
			Debug.DrawLine(worldPoint2, worldPoint3, color);
			Debug.DrawLine(worldPoint3, worldPoint4, color);
			Debug.DrawLine(worldPoint4, worldPoint1, color);
		}
	}

	public virtual void DrawVirtualScreenRect (VirtualScreenRect virtualScreenRect, Color color) {
		Rect rect = new Rect(0, 0, 0, 0);
			
		// Edge values become position and size; left 10 and right 110 give x 10 and width 100.
		rect.x = 0+virtualScreenRect.left;
		rect.width = (virtualScreenRect.right-virtualScreenRect.left);

		rect.y = 0+virtualScreenRect.top;
		rect.height = (virtualScreenRect.bottom-virtualScreenRect.top);

		DrawVirtualScreenRect(rect, color);
	}
	#endregion
}
