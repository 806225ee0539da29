using System;
using UnityEngine;

// An end of a line: the object it sits on, the line's width and colour there and the size of its symbol.
[Serializable]
public class kLineEnd {
	public GameObject @object;
	public float lineWidth = 1f;
	public float symbolScale = 1f;
	public Color color = Color.white;
}

// A line's two ends (the peak at the point, the base at its label), drawn by its LineRenderer; its visibility kept
// aside while a screenshot hides it, and the colours of its end symbols.
[RequireComponent(typeof(LineRenderer))]
public partial class kLine {
	public kLineEnd peak = new kLineEnd();
	public kLineEnd @base = new kLineEnd();
	public Color peakSymbolColor = Color.white;
	public Color baseSymbolColor = Color.white;
	bool storedVisible = true;

	public virtual void StoreVisible() {
		storedVisible = visible;
	}

	public virtual bool GetStoredVisible() {
		return storedVisible;
	}

	public virtual void SetSymbolsColor(Color _peak, Color _base) {
		peakSymbolColor = _peak;
		baseSymbolColor = _base;
	}
}
