// The services of the dialogs and the scene access: the dialog manager, the access manager, the data source (the
// web server's addresses), the screen and the utilities.
public partial class kService {
	public static kWindowDialogManager windowDialogManager;
	public static GalvoDexSceneAccessManager galvoDexSceneAccessManager;
	public static kDataSource dataSource;
	public static kScreen screen;
	public static kUtilities utils;
}
