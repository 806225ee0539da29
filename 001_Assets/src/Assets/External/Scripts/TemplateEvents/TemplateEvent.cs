using System;
using UnityEngine;

// A template event of the scene (a control button's camera move, a state case ...), named by its button's id; its
// linked events run with it.
public class TemplateEvent : MonoBehaviour {
	public string id = string.Empty;
	public TemplateEvent[] linkedEvents = new TemplateEvent[0];
}

// The event's camera move: the camera it goes to.
public class TemplateEventCamera : MonoBehaviour {
	public Camera cameraTo;
}

[Serializable]
public class TemplateEventGlobalStateCase {
	public TemplateEvent[] events = new TemplateEvent[0];
}

[Serializable]
public class TemplateManagerGlobalState {
	public TemplateEventGlobalStateCase[] caseEvent = new TemplateEventGlobalStateCase[0];
}

// An event that runs other events by a global state: enabled or disabled, the project, the language or the template
// manager's state case.
public class TemplateEventCaseGlobalState : MonoBehaviour {
	public TemplateEvent[] isEnabled = new TemplateEvent[0];
	public TemplateEvent[] isDisabled = new TemplateEvent[0];
	public TemplateEventGlobalStateCase[] projectIdGlobalState = new TemplateEventGlobalStateCase[0];
	public TemplateEventGlobalStateCase[] languageGlobalState = new TemplateEventGlobalStateCase[0];
	public TemplateManagerGlobalState templateManagerGlobalState = new TemplateManagerGlobalState();
}
