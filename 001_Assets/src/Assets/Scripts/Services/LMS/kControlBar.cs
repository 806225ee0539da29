using UnityEngine;

// The control bar (k.controlBar): shows the visible control buttons in a row at the bottom of the screen, marks the
// current one, and turns a click on a button into the scene's control button click event.
public partial class kControlBar : kGUIBase
{
    public float height = 30f;
    public float separatorWidth = 10f;
    public Rect currentRect = kConstants.NULLRECT;

    // Lays the visible buttons out from the left, each as wide as its text.
    public virtual void UpdateGUI()
    {
        float x = 0f;
        foreach (ControlButtonStruct button in kControlButtons.buttons)
        {
            if (!button.visible) continue;
            float width = button.IsButton() ? GUI.skin.button.CalcSize(new GUIContent(button.text)).x + 20f : separatorWidth;
            button.rect = new Rect(x, Screen.height - height, width, height);
            x += width;
        }
        MoveCurrentButton();
    }

    public virtual void MoveCurrentButton()
    {
        ControlButtonStruct current = k.controlButtons.GetCurrentButton();
        currentRect = current != null && current.visible ? current.rect : kConstants.NULLRECT;
    }

    public virtual void ClickOnButton(string id)
    {
        ClickOnButton(k.controlButtons.GetButton(id));
    }

    public virtual void ClickOnButton(ControlButtonStruct button)
    {
        if (button != null) k.events.DoControlButtonClick(button, k.controlButtons.GetCurrentButton());
    }

    // A clicked toggle button switches; another button becomes the current one.
    public override void OnControlButtonClick(object[] _params)
    {
        ControlButtonStruct button = (ControlButtonStruct)_params[0];
        if (button.toggle) button.SetState(!button.state);
        else k.controlButtons.SetCurrentButton(button);
    }

    public virtual void OnGUI()
    {
        if (!k.controlButtons.initialized) return;
        foreach (ControlButtonStruct button in kControlButtons.buttons)
            if (button.visible && button.rect == kConstants.NULLRECT) UpdateGUI();
        foreach (ControlButtonStruct button in kControlButtons.buttons)
            if (button.visible && button.IsButton() && GUI.Toggle(button.rect, button.state, button.text, GUI.skin.button) != button.state)
                ClickOnButton(button);
    }
}
