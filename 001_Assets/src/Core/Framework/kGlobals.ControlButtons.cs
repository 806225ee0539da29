// The control buttons' global state.
public static partial class kGlobals {
	public static string currentButtonId = string.Empty;
	public static bool kioskMode;
	public static bool projectStarted;
}
