using System;
using UnityEngine;

// The map quiz ("click on the map"): its settings and, per category, the map regions' renderers coloured together.
public class LogicQuizClickTortTopoCsatak : MonoBehaviour {
	public LogicQuizEditSettings edit = new LogicQuizEditSettings();
	public LogicQuizColorData[] colorData = new LogicQuizColorData[0];
}

[Serializable]
public class LogicQuizEditSettings {
	// the parent of the map regions' meshes
	public GameObject meshParent;
}

[Serializable]
public class LogicQuizColorData {
	public Renderer[] renderers = new Renderer[0];

	public override string ToString() {
		return "[" + string.Join(", ", Array.ConvertAll(renderers, r => r.name)) + "]";
	}
}
