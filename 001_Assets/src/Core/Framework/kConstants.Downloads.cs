// The web server's API paths (after the base URL) and the download's fixed names.
public static partial class kConstants {
	public const string GALVODEX_MWID_REQUEST_API_URL = "/Mobile/api/mwid";
	public const string GALVODEX_SCENE_ACCESS_API_URL = "/Mobile/api/scene_access";
	public const string GALVODEX_LOG_OPEN_EVENT_URL = "/Mobile/api/log_open_event";
	public const string GALVODEX_INIT_M3D_APP_URL = "/Mobile/api/init_m3d_app";
	public const string GALVODEX_DATE_TIME_API_URL = "/Mobile/api/date_time";
	public const string GALVODEX_AUTHORIZATION_URL = "/Mobile/api/authorization";
	public const string GALVODEX_USER_REGISTRATION_URL = "/user.php?cmd=register_main";
	public const string GALVODEX_USER_LOGIN_URL = "/user.php?cmd=login";
	public const string PROTOCOL_FILE = "file://";
	// the name of the player's version in the session postfix of the URLs
	public const string RENDERPLAYER_VERSION_ID = "rpversion";
}
