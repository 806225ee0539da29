using UnityEngine;

// A line from a label to the point it names (this object's position), with the symbols at its ends.
public partial class kLine : MonoBehaviour {
	public bool visible = true;
	public float lineAlpha = 1f;
	public float symbolsAlpha = 1f;
	// how far (a share of the screen) the point may run off the screen before the label stuck to its edge has faded out
	public float stuckOverRun = 0.5f;
	TextLayer textLayer;

	public virtual void SetVisible(bool _visible) {
		visible = _visible;
	}

	public virtual void SetLineAlpha(float alpha) {
		lineAlpha = alpha;
	}

	public virtual void SetSymbolsAlpha(float alpha) {
		symbolsAlpha = alpha;
	}

	public virtual void SetTextLayer(TextLayer _textLayer) {
		textLayer = _textLayer;
	}

	// 1 while the point is on the screen, falling to 0 as it runs off it.
	public virtual float GetStuckOverRunAlpha() {
		kCameraControl camera = k.cameraManager.GetCurrentCamera();
		if (!camera) return 1f;
		Vector3 point = camera.GetComponent<Camera>().WorldToViewportPoint(transform.position);
		if (point.z <= 0) return 0f;
		float overRun = Mathf.Max(0f, -point.x, point.x - 1f, -point.y, point.y - 1f);
		return Mathf.Clamp01(1f - overRun / stuckOverRun);
	}
}
