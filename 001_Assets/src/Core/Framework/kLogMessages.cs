// The framework's log messages.
public static partial class kLogMessages {
	public const string ERR_DATA_LOAD_FAILED = "kData: could not load ";
	public const string ERR_DATA_PARSE_FAILED = "kData: could not read ";
	public const string ERR_DATA_MISSINGKEY_DBINIT = "kData: a key is missing from dbinit: ";
}
