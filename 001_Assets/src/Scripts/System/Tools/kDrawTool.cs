// The draw tool (k.drawTool): whether drawing on the scene is on, and whether its panel shows.
public partial class kDrawTool : kGUIBase
{
    public bool drawMode;
    public bool visible;

    public virtual bool GetDrawMode() { return drawMode; }

    public virtual bool GetVisible() { return visible; }

    public virtual void SetVisible(bool _visible) { visible = _visible; }
}
