// The dialogs' ids (their texts are windows/<id> in the language's service data), the keys of their texts and buttons,
// the placeholders in their messages, and the quit screen's object and message.
public static partial class kConstants {
	public const string WDIALOG_QUITWINDOW = "quitDialog";
	public const string WDIALOG_LOAD_FAILED_WINDOW = "loadFailedDialog";
	public const string WDIALOG_OPEN_RELATED = "openRelatedDialog";
	public const string WDIALOG_BACK_TO_MENU3D_WINDOW = "backToMenu3DDialog";
	public const string WDIALOG_ACCESS_FORBIDDEN = "accessForbiddenDialog";
	public const string WDIALOG_NAVIGATE_TO_MENU3D_WINDOW = "navigateToMenu3DDialog";
	public const string WDIALOG_NARRATION_LOADING_WINDOW = "narrationLoadingDialog";
	public const string WDIALOG_UNKNOWN_ERROR_CONTACT = "unknownErrorContactDialog";
	public const string WDIALOG_BIG_SCREEN = "bigScreenDialog";
	public const string WDIALOG_BIG_SCREEN_STUDENT = "bigScreenStudentDialog";
	public const string WDIALOG_BIG_SCREEN_FREE_USER = "bigScreenFreeUserDialog";
	public const string WDIALOG_BIG_SCREEN_BOOK_LICENCE = "bigScreenBookLicenceDialog";
	public const string WDIALOG_GALVODEX_FREE_LIMIT_REACHED = "galvodexFreeLimitReachedDialog";
	public const string WDIALOG_GALVODEX_OPEN_PREMIUM = "galvodexOpenPremiumContentDialog";
	public const string WDIALOG_GALVODEX_REGISTER_ACCOUNT = "galvodexRegisterNewAccountDialog";
	public const string WDIALOG_CRITICAL_UPDATE = "criticalUpdateDialog";
	public const string WDIALOG_COMMON_UPDATE = "commonUpdateDialog";
	public const string WDIALOG_UPDATE_FAILED = "updateFailedDialog";
	public const string WDIALOG_TITLEMSG = "titleMsg";
	public const string WDIALOG_DIALOGMSG = "dialogMsg";
	public const string WDIALOG_YESBUTTON = "yesButton";
	public const string WDIALOG_NOBUTTON = "noButton";
	public const string WDIALOG_CANCELBUTTON = "cancelButton";
	public const string GALVODEX_REMAINING_SCENE_NUMBER = "%remaining%";
	public const string GALVODEX_LIMIT_RESET_DATE = "%resetDate%";
	public const string QUIT_SCREEN_OBJECT = "QuitScreen";
	public const string QUIT_SCREEN_DOQUITSCREEN = "DoQuitScreen";
}
