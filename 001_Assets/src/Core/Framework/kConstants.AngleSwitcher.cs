// The skin's toggle icons: "<skin prefix><SETTING_TOGGLE_IMAGE_PREFIX> <DISABLED or ENABLED>".
public static partial class kConstants {
	public const string SETTING_TOGGLE_IMAGE_PREFIX = "Settings Toggle Icon";
	public const string DISABLED = "Disabled";
	public const string ENABLED = "Enabled";
}
