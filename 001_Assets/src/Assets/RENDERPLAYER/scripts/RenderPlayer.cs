using System.Collections;
using System.IO;
using UnityEngine;

// The player that opens the learning scenes: its start object. It holds the player's identity (mode, version, base URL,
// language), the web session (session id and URL postfix, login token, special account, machine id) and the download
// manager; on start it asks the server for a machine id when it has none and has the self-updater check for updates.
public partial class RenderPlayer : MonoBehaviour {
	public static RenderPlayer renderPlayer;
	// The player's download manager: the same object as k.downloadManager.
	public static kDownloadManager downloadManager { get { return k.downloadManager; } set { k.downloadManager = value; } }

	public RenderPlayerMode playerMode = RenderPlayerMode.Unset;
	public string versionNumberPrefix = "1";
	public string versionNumber = "0";
	public string buildNumber = "0";
	public string baseUrl = string.Empty;
	public string languageId = "en";
	public bool forceSecureProtocol = true;
	public bool telriliaMode;
	public bool usingGalvodexApi = true;
	public string mwid = string.Empty;
	public string loginToken = string.Empty;
	public GameObject[] keepTheseObjects = new GameObject[0];
	public RenderPlayerSelfUpdater selfUpdater;
	private string sessionId = string.Empty;
	private string urlSessionPostFix = string.Empty;
	private string[] specialAccount = { string.Empty, string.Empty };
	private float wwwLoadTime;
	private float bundleLoadTime;

	public virtual void Awake() {
		renderPlayer = this;
		if (!downloadManager) {
			kDownloadManager own = GetComponent<kDownloadManager>();
			downloadManager = own ? own : gameObject.AddComponent<kDownloadManager>();
		}
	}

	public virtual void Start() {
		downloadManager.SetSecureProtocolForcing(forceSecureProtocol);
		if (!kUtils.StringEmpty(baseUrl) && kUtils.StringEmpty(mwid)) downloadManager.RequestNewMwId();
		if (selfUpdater) selfUpdater.InitSelfUpdateWithBaseUrl(baseUrl);
	}

	// The scene asks to be closed: back to the app that opened it; here, the program ends.
	public virtual IEnumerator OnQuitToApp(object[] _params) {
		yield return null;
		UnityEngine.Debug.Log("RenderPlayer: quit to app (" + (_params != null && _params.Length > 0 ? _params[0] : null) + ")");
		Application.Quit();
	}

	// Opens a learning scene ([scene folder, scene id]): its bundle for the player mode, downloaded from the scene's folder
	// on the server its other files come from (the app's download server, else the base URL), or the copy saved in the
	// persistent data folder when the app is offline; then the scene the bundle holds. A failed load shows the
	// load-failed dialog where the scene services are.
	public virtual IEnumerator LoadBundle(object[] _params) {
		string file = GetBundlePath((string)_params[0], (string)_params[1]);
		string url = app.offline && app.offline.IsOfflineModeActivated() ? kConstants.PROTOCOL_FILE + "/" + Path.Combine(Application.persistentDataPath, file)
			: (app.server ? app.server.CreateUrl(true) : baseUrl) + "/" + file;
		float start = Time.time;
		DownloadStruct download = downloadManager.CreateDownload(url, false);
		yield return StartCoroutine(download.WaitForDownload());
		wwwLoadTime = Time.time - start;
		if (!download.assetBundle) {
			bundleLoadFailedDisplay.details = download.url + "\n" + download.error;
			if (k.windowDialogManager) k.windowDialogManager.ShowLoadFailedDialog();
			yield break;
		}
		start = Time.time;
		Application.LoadLevel((string)_params[1]);
		yield return null;
		bundleLoadTime = Time.time - start;
	}

	// A scene's bundle for the player mode: "<scene folder>/<scene id>.<d3d, a3d or i3d>".
	public virtual string GetBundlePath(string _folder, string _sceneId) {
		return _folder + "/" + _sceneId + (playerMode == RenderPlayerMode.Unset ? ".d3d" : playerMode == RenderPlayerMode.GalvoDex_Ios ? ".i3d" : ".a3d");
	}

	public virtual string GetBaseUrl() { return baseUrl; }
	public virtual string GetLanguageID() { return languageId; }
	public virtual bool GetTelriliaMode() { return telriliaMode; }
	public virtual bool GetUsingGalvodexApi() { return usingGalvodexApi; }
	public virtual float GetWwwLoadTime() { return wwwLoadTime; }
	public virtual float GetBundleLoadTime() { return bundleLoadTime; }
	public virtual string GetLoginToken() { return loginToken; }
	public virtual string GetMwId() { return mwid; }
	public virtual void SetMwId(string _mwid) { mwid = _mwid; }
	public virtual string GetSessionID() { return sessionId; }
	public virtual void SetSessionID(string _sessionId) { sessionId = _sessionId; }
	public virtual string GetUrlSessionPostFix() { return urlSessionPostFix; }
	public virtual void SetUrlSessionPostFix(string _postFix) { urlSessionPostFix = _postFix; }

	public virtual bool HasUrlSessionIdInPostFix() {
		return !kUtils.StringEmpty(sessionId) && urlSessionPostFix.IndexOf("PHPSESSID=" + sessionId) > -1;
	}

	// A login sent with the next download only ([login name, password]).
	public virtual bool HasSpecialAccount() { return !kUtils.StringEmpty(specialAccount[0]); }
	public virtual string[] GetSpecialAccount() { return specialAccount; }
	public virtual void SetSpecialAccount(string[] _account) { specialAccount = _account; }
}
