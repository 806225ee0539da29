// The exercise window's id, the add-task control icon and the longest bold word made a blank.
public static partial class kConstants {
	public const int EE_WINDOW_ID = 9;
	public const string CI_TYPE_ADDTASK = CI_STYLE_ADDTASK;
	public const int EXERCISE_INFOPAGE_BOLD_CHARACTER_LIMIT = 30;
}
