// The on-screen joystick of touch devices (k.virtualJoystick): attached on touch devices, off during a screenshot.
public partial class kVirtualJoystick : kGUIBase
{
    public bool attached;

    public virtual bool IsAttached() { return attached; }

    public virtual void SetActive(bool _active) { enabled = _active; }
}
