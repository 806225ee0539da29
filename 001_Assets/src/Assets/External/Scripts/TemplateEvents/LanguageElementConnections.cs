using System.Collections.Generic;
using UnityEngine;

// What the scene's language elements are connected to: the layers a camera renders, the cameras a control button's
// template event goes to, and the quizzes of a button.
public class LanguageElementConnections : MonoBehaviour {
	public virtual bool IsLayerRendered(Camera cam, int layer) {
		return cam != null && kUtils.IsLayerInLayerMask(layer, cam.cullingMask);
	}

	// The cameras of the state case's events and of the linked events; else the event's own camera move.
	public virtual Camera[] GetCamerasByButton(TemplateEvent _event) {
		List<Camera> cameras = new List<Camera>();
		List<TemplateEvent> events = new List<TemplateEvent>(_event.linkedEvents);
		TemplateEventCaseGlobalState state = _event.GetComponent<TemplateEventCaseGlobalState>();
		if (state != null) {
			events.AddRange(state.isEnabled);
			events.AddRange(state.isDisabled);
			foreach (TemplateEventGlobalStateCase stateCase in state.projectIdGlobalState) events.AddRange(stateCase.events);
			foreach (TemplateEventGlobalStateCase stateCase in state.languageGlobalState) events.AddRange(stateCase.events);
			foreach (TemplateEventGlobalStateCase stateCase in state.templateManagerGlobalState.caseEvent) events.AddRange(stateCase.events);
		}
		foreach (TemplateEvent linked in events) cameras.AddRange(GetCamerasByButton(linked));
		TemplateEventCamera move = _event.GetComponent<TemplateEventCamera>();
		if (cameras.Count == 0 && move != null && move.cameraTo != null) cameras.Add(move.cameraTo);
		return cameras.ToArray();
	}

	public virtual string[] GetQuizIdsByButton(TemplateEvent _event) {
		List<string> ids = new List<string>();
		if (_event != null) foreach (WindowQuiz quiz in FindObjectsOfType<WindowQuiz>()) if (kUtils.StringsEqual(quiz.buttonId, _event.id)) ids.Add(quiz.quizId);
		return ids.ToArray();
	}
}
