using UnityEngine;

// The scene's template events (on the object named "templateManager"): a button click by id goes to that control button;
// a control button's click, however it comes, runs its template event.
public partial class TemplateEventManager : MonoBehaviour
{
    public virtual void ButtonClick(string id)
    {
        k.controlBar.ClickOnButton(id);
    }

    public virtual void OnControlButtonClick(object[] _params)
    {
        RunEvent(GetButtonByName(((ControlButtonStruct)_params[0]).id));
    }

    // The event's camera move, through the camera manager, and its linked events with it.
    void RunEvent(TemplateEvent _event)
    {
        if (_event == null) return;
        TemplateEventCamera move = _event.GetComponent<TemplateEventCamera>();
        if (move != null && move.cameraTo != null) k.cameraManager.SwitchCamera(move.cameraTo.GetComponent<kCameraControl>(), false);
        foreach (TemplateEvent linked in _event.linkedEvents) RunEvent(linked);
    }
}
