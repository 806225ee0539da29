// The framework's fixed names and values.
public static partial class kConstants {
	// the scene's data files, in the data folder (language files in a sub-folder named by the language id)
	public const string DATA_DBINIT_FILE = "dbinit.json";
	public const string DATA_SERVICE_FILE = "service.json";
	public const string DATA_XML_FILE = "data.xml";
	public const string FLAGS_FOLDER = "Flags/";
	public const string FLAG_SMALL = "_small";
	public const string FLAG_LARGE = "_large";
	public const string SKIN_FOLDER = "Skins/";
	public const string RENDERPLAYER_OBJECT = "RenderPlayer";
	public static readonly string[] RTL_LANGUAGES = { "ar", "fa", "he", "ur", "yi" };
}
