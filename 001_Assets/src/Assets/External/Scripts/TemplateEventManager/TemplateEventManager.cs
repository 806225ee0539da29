using UnityEngine;

// The scene's template events (on the object named "templateManager"): a button click by id goes to that control button.
public partial class TemplateEventManager : MonoBehaviour
{
    public virtual void ButtonClick(string id)
    {
        k.controlBar.ClickOnButton(id);
    }
}
