using System.Collections;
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
		RenderSharp.Debug.Log("RenderPlayer: quit to app (" + (_params != null && _params.Length > 0 ? _params[0] : null) + ")");
		Application.Quit();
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
