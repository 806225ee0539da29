/*
 * A kAsset component whose constructor and Main override are empty.
 */
using System;
using UnityEngine;

[Serializable]
[AddComponentMenu("Teltatix Assets NG/Misc/Test")]
public class kTest : kAsset {

	public kTest () {
	}

	public override void Main () {
	}
}
