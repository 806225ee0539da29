// The scene's download manager, the player's own (RenderPlayer.downloadManager).
public partial class kService {
	public static kDownloadManager downloadManager;
}
