// The events of windows, pages, hints, control icons and label clicks.
public partial class kEvents {
	public virtual void DoWindowShow(kWindow window) { Send("OnWindowShow", new object[] { window }); }
	public virtual void DoWindowHide(kWindow window) { Send("OnWindowHide", new object[] { window }); }
	public virtual void DoPageShow(kPage page) { Send("OnPageShow", new object[] { page }); }
	public virtual void DoPageHide(kPage page) { Send("OnPageHide", new object[] { page }); }
	public virtual void DoHintShow(HintStruct hint) { Send("OnHintShow", new object[] { hint }); }
	public virtual void DoHintHide(HintStruct hint) { Send("OnHintHide", new object[] { hint }); }
	public virtual void DoControlIconClick(ControlIconStruct icon) { Send("OnControlIconClick", new object[] { icon }); }
	public virtual void DoText2DClick(kAsset text) { Send("OnText2DClick", new object[] { text }); }
	public virtual void DoText3DClick(kAsset text) { Send("OnText3DClick", new object[] { text }); }
}
