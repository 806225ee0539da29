// Whether a window (the exercise window) has the label selected; none has by default.
public partial class kWindow {
	public virtual bool IsTextSelected(kAsset _text) {
		return false;
	}
}
