// The display state: full screen, running inside Valdatro Book, screenshot (freeze) mode.
public static partial class kGlobals {
	public static bool fullScreen;
	public static bool mozabook;
	public static bool screenshot;
}
