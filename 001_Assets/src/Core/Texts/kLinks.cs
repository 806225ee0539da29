using System;
using UnityEngine;

// The links service (k.links): the translation ids of the texts that have related content, and whether their icons show.
public partial class kLinks : MonoBehaviour {
	public string[] ids = new string[0];
	public bool visible = true;

	public virtual bool HasLink(string translationId) {
		return !kUtils.StringEmpty(translationId) && Array.IndexOf(ids, translationId) >= 0;
	}

	public virtual bool GetVisible() {
		return visible;
	}
}
