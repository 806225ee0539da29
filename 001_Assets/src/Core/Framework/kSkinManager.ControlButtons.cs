// The development skin: its control icons load from the Resources folder of the GUI instead of the skin.
public partial class kSkinManager {
	public bool developmentSkin;
	public string developmentSkinPrefix = string.Empty;
}
