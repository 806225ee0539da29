// The menu button bar (k.menuButtonBar): hidden while a screenshot is taken.
public partial class kMenuButtonBar : kGUIBase
{
    public bool visible = true;

    public virtual void HideImmediate() { visible = false; }

    public virtual void Show() { visible = true; }
}
