// The exercise window's texts that the screenshot restyles; a plain window has none.
public partial class kWindow {
	public virtual kAsset[] GetTextsByCurrentCamera() { return new kAsset[0]; }
	public virtual kAsset GetSelectedTextRight() { return null; }
	public virtual kAsset[] GetSelectedTextWrong() { return new kAsset[0]; }
}
