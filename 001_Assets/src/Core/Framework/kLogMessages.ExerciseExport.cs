// The exercise window's log message.
public static partial class kLogMessages {
	public const string ERR_DATA_MISSINGKEY_SERVICE_LANG = "kData: a key is missing from the language's service data";
}
