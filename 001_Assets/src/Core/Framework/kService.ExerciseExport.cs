// The services of the exercise window: pages, infos, tool bar, control icons and the TelriLia host's inspector.
public partial class kService {
	public static kPageManager pageManager;
	public static kInfoPage infoPage;
	public static kInfos infos;
	public static kToolBar toolBar;
	public static kControlIcons controlIcons;
	public static kTelriLiaJsonInspector telriLiaJsonInspector;
}
