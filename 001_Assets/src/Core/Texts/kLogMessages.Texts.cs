// The scene labels' log messages.
public static partial class kLogMessages {
	public const string ERR_TEXT2D_TEXT_CREATE_FAILED = "kText2D: could not create the text";
	public const string ERR_TEXT2D_BACKGROUND_CREATE_FAILED = "kText2D: could not create the background";
	public const string ERR_TEXT2D_FLAG_CREATE_FAILED = "kText2D: could not create the flag";
	public const string ERR_TEXT2D_HINT_CREATE_FAILED = "kText2D: could not create the hint";
	public const string ERR_TEXT3D_FLAG_CREATE_FAILED = "kText3D: could not create the flag";
	public const string ERR_TEXT3D_HINT_CREATE_FAILED = "kText3D: could not create the hint";
}
