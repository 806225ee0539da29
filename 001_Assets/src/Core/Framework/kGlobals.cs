// The scene's global state.
public static partial class kGlobals {
	public static string languageId = string.Empty;
}
