// The screenshot's size for exercises, and the labels left out of it.
public static partial class kConstants {
	public const float DEFAULT_WINDOW_WIDTH = 1024f;
	public const float DEFAULT_WINDOW_HEIGHT = 768f;
	public const string STRING_THIN_SPACE = "\u2009";
	public const float TEXT2D_SCREENSHOT_FADE_MINIMUM_ALPHA_THRESHOLD = 0.1f;
}
