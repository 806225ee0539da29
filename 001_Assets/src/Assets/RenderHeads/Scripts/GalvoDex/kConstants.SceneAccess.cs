// The API addresses that are not the GalvoDex API (learning portal, update server), and the open event's tries.
public static partial class kConstants {
	public static readonly string[] GALVODEX_API_URL_EXCLUSIONS = { "//learningportal.example", "//editor.updates.example" };
	public const int GALVODEX_LOG_OPEN_EVENT_RETRY_COUNT = 3;
}
