using System;
using UnityEngine;

// The boxes the stick-area manager's rays hit: the screen areas of the windows (grown to the screen edges) and bands
// around the screen, as colliders under its collider parent, in screen pixels (x right, y down).
[Serializable]
public class Text2DStickAreaManagerColliderData {
	// how far the bands around the screen reach out
	public float borderSize = 1000f;
	Text2DStickAreaManager manager;
	BoxCollider[] boxes = new BoxCollider[0];

	public virtual void SetText2DStickAreaManager(Text2DStickAreaManager _manager) {
		manager = _manager;
	}

	public virtual void Update() {
		if (!manager || !manager.colliderParent) return;
		Text2DStickAreaManagerRectData d = manager.rectData;
		float w = Screen.width, h = Screen.height, b = borderSize;
		Rect[] rects = {
			d.leftTopRect, d.leftBottomRect, d.rightTopRect, d.rightBottomRect, d.leftRect, d.rightRect, d.topRect, d.bottomRect,
			new Rect(-b, -b, w + 2 * b, b), new Rect(-b, h, w + 2 * b, b), new Rect(-b, 0, b, h), new Rect(w, 0, b, h)
		};
		while (boxes.Length < rects.Length) {
			GameObject go = new GameObject("stickArea" + boxes.Length);
			go.layer = manager.colliderParent.gameObject.layer;
			go.transform.SetParent(manager.colliderParent, false);
			boxes = boxes.AddItem(go.AddComponent<BoxCollider>());
		}
		for (int i = 0; i < rects.Length; i++) {
			boxes[i].transform.localPosition = new Vector3(rects[i].center.x, rects[i].center.y, 0);
			boxes[i].size = new Vector3(rects[i].width, rects[i].height, 10f);
			boxes[i].enabled = rects[i].width > 0 && rects[i].height > 0;
		}
	}
}
