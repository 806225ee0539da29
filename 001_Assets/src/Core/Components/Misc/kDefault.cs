/*
 * Adds a kAsset component whose Foo returns 0 and whose Main does nothing.
 */
using System;
using UnityEngine;

[Serializable]
[AddComponentMenu("Teltatix Assets NG/Misc/Default")]
public class kDefault : kAsset {
	public int foo;

	public kDefault () {
	}

	public override int Foo (int arg1, int arg2) {
		return 0;
	}

	public override void Main () {
	}
}
