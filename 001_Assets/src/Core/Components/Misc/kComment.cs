/*
 * Holds an editable text note on a scene object and draws a comment gizmo icon at its position.
 */
using System;
using UnityEngine;

[Serializable]
[AddComponentMenu("Teltatix Assets NG/Misc/Comment")]
public class kComment : kAsset {
	public string text = "Type your comment here...";

	public override void OnDrawGizmos () {
		Gizmos.DrawIcon(transform.position, "Gizmo Comment");
	}

	public override void Main () {
	}
}
