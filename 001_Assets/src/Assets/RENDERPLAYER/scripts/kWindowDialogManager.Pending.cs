// Placeholder of the scene's dialog manager until kWindowDialogManager.cs (the dialogs) is in the build: never
// initialized, so nothing asks it for a dialog. This whole file goes when the real one comes in.
public class kWindowDialogManager : kAsset {
	public virtual void ShowCommonUpdateDialog() {}
}

public partial class kService {
	public static kWindowDialogManager windowDialogManager;
}

public static partial class kConstants {
	public const string WDIALOG_DIALOGMSG = "dialogMsg";
}
