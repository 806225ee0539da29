using System;
using UnityEngine;

// An end of a line: the object it starts from.
[Serializable]
public class kLineEnd {
	public GameObject @object;
}

// The line's base: the label it is drawn from.
public partial class kLine {
	public kLineEnd @base = new kLineEnd();
}
