// The scene labels' global settings: the skin's size, the font size (percent) and whether the related-links icons show.
public static partial class kGlobals {
	public static float skinSize = 1f;
	public static int fontSize = 100;
	public static bool relatedVisible = true;
}
