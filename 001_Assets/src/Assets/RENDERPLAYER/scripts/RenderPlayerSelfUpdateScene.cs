/*
 * Checks a remote JSON version file against the running build and then, depending on the platform
 * and on flags in that file, downloads and silently launches an updater executable, loads an
 * update scene, or shows an update dialog. RenderPlayerSelfUpdater is the entry point:
 * InitSelfUpdateWithBaseUrl starts one check coroutine, guarded by the static updateChecked flag,
 * choosing CheckForUpdates on Windows players and CheckUpdateForOtherPlatforms elsewhere. Static
 * fields carry the updater URL and language across a scene load. RenderPlayerSelfUpdateScene
 * fetches the version file itself to open a store link or to fetch and run the updater.
 * RenderPlayerUpdateAvailable, once enabled, waits for the window dialog manager and then shows
 * the common update dialog.
 */
using System.IO;
using System.Diagnostics;
using UE = UnityEngine;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityScript.Lang;

[System.Serializable]
public class RenderPlayerSelfUpdateScene : MonoBehaviour
{
	public string store_url;
	public string updater_url;
	public string UPDATER_FILE_NAME;
	/// <summary>
	/// Shared by Start, OpenStore and DownloadUpdater, so each new download replaces the handle of
	/// the previous one.
	/// </summary>
	public DownloadStruct www;
	public LitJson.JsonData versionObject;
	
	/// <summary>
	/// Unity applies serialized inspector values after construction, so this name is only the
	/// default for new components.
	/// </summary>
	public RenderPlayerSelfUpdateScene() {
		UPDATER_FILE_NAME = "updater.exe";
	}
	
	/// <summary>
	/// Parses the version file only when the download reports no error; on failure versionObject
	/// keeps its previous value, null at first.
	/// </summary>
	public virtual IEnumerator Start()
	{
		www = k.downloadManager.CreateDownload("https://editor.updates.example/elnono3D/service_ng/install/update/version.txt");
		yield return StartCoroutine(www.WaitForDownload());
		if (string.IsNullOrEmpty(www.error))
		{
			versionObject = LitJson.JsonMapper.ToObject<LitJson.JsonData>(kJson.CleanJsonDataString(www.text));
			store_url = "market://details?id=com.example.viewer3d";
		}
		yield break;
	}
	
	/// <summary>
	/// Reads the store link from the GalvoDex/Android/store_url path, opens it and quits; when the
	/// download fails it quits without opening anything.
	/// </summary>
	public virtual IEnumerator OpenStore()
	{
		www = k.downloadManager.CreateDownload("https://editor.updates.example/elnono3D/service_ng/install/update/version.txt");
		yield return StartCoroutine(www.WaitForDownload());
		if (string.IsNullOrEmpty(www.error))
		{
			versionObject = LitJson.JsonMapper.ToObject<LitJson.JsonData>(kJson.CleanJsonDataString(www.text));
			updater_url = kJson.JsonGetData(versionObject, "GalvoDex" + "/" + "Android" + "/" + "store_url").ToString();
			Application.OpenURL(updater_url);
			Application.Quit();
		}
		Application.Quit();
	}
	
	/// <summary>
	/// Needs updater_url to be set beforehand; with null nothing happens, and a failed download
	/// ends the coroutine without a log.
	/// </summary>
	public virtual IEnumerator DownloadUpdater()
	{
		if (updater_url != null)
		{
			www = k.downloadManager.CreateDownload(updater_url);
			yield return StartCoroutine(www.WaitForDownload());
			if (string.IsNullOrEmpty(www.error))
			{
				// Any earlier updater at the same path is deleted before the new bytes are written
				// there and handed to DoUpdate.
				if (System.IO.File.Exists(Application.dataPath + "/" + UPDATER_FILE_NAME))
				{
					System.IO.File.Delete(Application.dataPath + "/" + UPDATER_FILE_NAME);
				}
				System.IO.File.WriteAllBytes(Application.dataPath + "/" + UPDATER_FILE_NAME, www.bytes);
				UnityEngine.Debug.Log("Updater: Download completed.");
				DoUpdate();
			}
		}
	}
	
	/// <summary>
	/// Starts the updater with the argument "/S" and quits the player at once, without waiting for
	/// the updater process.
	/// </summary>
	public virtual void DoUpdate()
	{
		System.Diagnostics.ProcessStartInfo processStartInfo;
		processStartInfo = new System.Diagnostics.ProcessStartInfo(Application.dataPath + "/" + UPDATER_FILE_NAME);
		processStartInfo.Arguments = "/S";
		System.Diagnostics.Process.Start(processStartInfo);
		Application.Quit();
	}
	
	public virtual void Main()
	{
	}
}

[System.Serializable]
public class RenderPlayerSelfUpdater : MonoBehaviour
{
	/// <summary>
	/// VERSION_FILE_SUBPATH is appended to baseURL, and UPDATER_FILE_NAME starts with a slash so it
	/// can be appended directly to Application.dataPath.
	/// </summary>
	private string VERSION_FILE_SUBPATH;
	private string UPDATER_FILE_NAME;
	private string baseURL;	
	/// <summary>
	/// Set only by the Windows check, whether or not the update is critical; OnReady reads it to
	/// start the download again.
	/// </summary>
	private bool hasNewVersion;
	public bool hasUpdate;
	public bool hasCriticalVersion;
	private LitJson.JsonData versionObject;
	[System.NonSerialized]
	public static bool updateChecked;
	[System.NonSerialized]
	public static string updaterURL = string.Empty;
	public RenderPlayerUpdateAvailable commonUpdateDialog;
	public RenderPlayerCriticalUpdateAvailable criticalUpdateDialog;
	[System.NonSerialized]
	public static string languageID = string.Empty;
	
	public RenderPlayerSelfUpdater() {
		VERSION_FILE_SUBPATH = "/elnono3D/service_ng/install/update/version.txt";
		UPDATER_FILE_NAME = "/updater.exe";
		baseURL = string.Empty;
	}
	
	/// <summary>
	/// Hides the common dialog first, so it shows only when a check finds a non-critical mobile
	/// update; commonUpdateDialog must be assigned.
	/// </summary>
	public virtual void InitSelfUpdateWithBaseUrl(string recievedBaseUrl)
	{
		commonUpdateDialog.gameObject.SetActive(false);
		if (!updateChecked)
		{
			baseURL = recievedBaseUrl;
			UnityEngine.Debug.Log("Updater: Looking for version file (" + baseURL + VERSION_FILE_SUBPATH + ")");
			if (IsUpdateEnabled() && !string.IsNullOrEmpty(baseURL))
			{
				// RuntimePlatform.WindowsPlayer excludes the Windows editor, so the editor and
				// every non-Windows platform take CheckUpdateForOtherPlatforms.
				StartCoroutine_Auto(Application.platform == RuntimePlatform.WindowsPlayer ? CheckForUpdates() : CheckUpdateForOtherPlatforms());
			}
			else
			{
				UnityEngine.Debug.Log("Updater: Disabled. (disable.selfupdate)");
			}
		}
	}
	
	public virtual bool IsUpdateEnabled()
	{
		return true;
	}
	
	/// <summary>
	/// Returning false means the "_beta" platform suffix is never added unless a subclass overrides
	/// this.
	/// </summary>
	public virtual bool IsBetaTestingEnabled()
	{
		return false;
	}
	
	/// <summary>
	/// Example: with latest_version 120, minimum_version 100 and build "115", 120 &gt; 115 and 115
	/// &gt;= 100, so there is an update; a build "90" fails the minimum test and only logs that
	/// there is no update.
	/// </summary>
	public virtual IEnumerator CheckForUpdates()
	{
		DownloadStruct www;
		
		www = RenderPlayer.downloadManager.CreateDownload(baseURL + VERSION_FILE_SUBPATH);
		www.SetReadOnly(true);
		yield return StartCoroutine(www.WaitForDownload());
		if (string.IsNullOrEmpty(www.error))
		{
			versionObject = LitJson.JsonMapper.ToObject<LitJson.JsonData>(kJson.CleanJsonDataString(www.text));
			if (kJson.JsonToInt(ReadVersionFileValue("latest_version")) > kConverter.StringToInt(RenderPlayer.renderPlayer.buildNumber) && kConverter.StringToInt(RenderPlayer.renderPlayer.buildNumber) >= kJson.JsonToInt(ReadVersionFileValue("minimum_version")))
			{
				// Reads the fixed path GalvoDex/Windows_updater/critical whatever the player mode
				// is; the key must exist and its text must parse as a bool, or this line throws.
				hasCriticalVersion = bool.Parse(ReadVersionFileValue("GalvoDex", "Windows_updater", "critical").ToString());
				hasNewVersion = true;
				if (hasCriticalVersion)
				{
					updaterURL = ReadVersionFileValue("GalvoDex", "Windows_updater", "download_page_url").ToString();
					// The download page URL goes into the static field before LoadLevel replaces
					// the current scene.
					Application.LoadLevel("UpdateScene");
				}
				else
				{
					StartCoroutine_Auto(DownloadUpdate());
				}
			}
			else
			{
				UnityEngine.Debug.Log("Updater: No update available for this version.");
			}
		}
		else
		{
			UnityEngine.Debug.Log("Updater: Error during the download (" + www.error + ")");
		}
		// Set after both a successful and a failed download, so a failed check is not retried in
		// this process.
		updateChecked = true;
	}
	
	/// <summary>
	/// Always reads the GalvoDex/Android keys. hasUpdate is never reset, so once it is true it
	/// stays true for later checks on this component.
	/// </summary>
	public virtual IEnumerator CheckUpdateForOtherPlatforms()
	{
		DownloadStruct www;
		www = RenderPlayer.downloadManager.CreateDownload(baseURL + VERSION_FILE_SUBPATH);
		www.SetReadOnly(true);
		yield return StartCoroutine(www.WaitForDownload());
		if (string.IsNullOrEmpty(www.error))
		{
			versionObject = LitJson.JsonMapper.ToObject<LitJson.JsonData>(kJson.CleanJsonDataString(www.text));
			if (!object.ReferenceEquals(versionObject, null))
			{
				if (kJson.JsonToInt(ReadVersionFileValue("GalvoDex", "Android", "latest_version")) > kConverter.StringToInt(RenderPlayer.renderPlayer.buildNumber))
				{
					hasUpdate = true;
				}
				if (hasUpdate)
				{
					hasCriticalVersion = bool.Parse(ReadVersionFileValue("GalvoDex", "Android", "critical").ToString());
					updaterURL = ReadVersionFileValue("GalvoDex", "Android", "updater_url").ToString();
				}
				else
				{
					UnityEngine.Debug.Log("Updater: No update available for this version.");
				}
			}
			// Captured on every successful download, before any scene change, for use by the
			// mobile update scene.
			languageID = RenderPlayer.renderPlayer.GetLanguageID();
			if (hasCriticalVersion && hasUpdate)
			{
				Application.LoadLevel("UpdateScene_Mobile");
			}
			else
			{
				if (!hasCriticalVersion && hasUpdate)
				{
					// Activating this object fires OnEnable on the RenderPlayerUpdateAvailable
					// component, which then shows the dialog.
					commonUpdateDialog.gameObject.SetActive(true);
				}
			}
		}
		updateChecked = true;
	}
	
	/// <summary>
	/// Prefers a key specific to the running version, for example "updater_url_2.1" for
	/// versionNumber "2.1", and falls back to "updater_url". The value is relative and gets baseURL
	/// put in front of it.
	/// </summary>
	public virtual IEnumerator DownloadUpdate()
	{
		string updateURL;
		updateURL = kJson.JsonToString(ReadVersionFileValue("updater_url_" + RenderPlayer.renderPlayer.versionNumber));
		if (string.IsNullOrEmpty(updateURL))
		{
			updateURL = kJson.JsonToString(ReadVersionFileValue("updater_url"));
		}
		updateURL = baseURL + updateURL;
		DownloadStruct www;
		www = RenderPlayer.downloadManager.CreateDownload(updateURL);
		www.SetReadOnly(true);
		yield return StartCoroutine(www.WaitForDownload());
		UnityEngine.Debug.Log("Updater: Downloading from: " + updateURL);
		if (string.IsNullOrEmpty(www.error))
		{
			if (System.IO.File.Exists(Application.dataPath + UPDATER_FILE_NAME))
			{
				System.IO.File.Delete(Application.dataPath + UPDATER_FILE_NAME);
			}
			System.IO.File.WriteAllBytes(Application.dataPath + UPDATER_FILE_NAME, www.bytes);
			UnityEngine.Debug.Log("Updater: Download completed.");
			DoUpdate(Application.dataPath + UPDATER_FILE_NAME);
		}
		else
		{
			UnityEngine.Debug.Log("Updater: Error (" + www.error + ")");
		}
	}
	
	/// <summary>
	/// Opens whatever updaterURL holds; before a check has filled it, it is an empty string.
	/// </summary>
	public virtual void DownloadUpdateOnOtherPlatforms()
	{
		Application.OpenURL(updaterURL);
	}
	
	/// <summary>
	/// Starts the updater with "/S" only when no other player instance is running; unlike the scene
	/// class, it does not quit afterwards.
	/// </summary>
	public virtual void DoUpdate(string updateFile)
	{
		UnityEngine.Debug.Log("Updater: Install update.");
		if (IsItSafeToOverride())
		{
			System.Diagnostics.ProcessStartInfo processStartInfo;
			processStartInfo = new System.Diagnostics.ProcessStartInfo(Application.dataPath + "/updater.exe");
			processStartInfo.Arguments = "/S";
			System.Diagnostics.Process.Start(processStartInfo);
		}
	}
	
	/// <summary>
	/// Counts running processes with the current process's name but a different Id; any such
	/// process makes this return false. A process that throws InvalidOperationException while its
	/// state or name is read is skipped, and all Process objects are disposed afterwards.
	/// </summary>
	public virtual bool IsItSafeToOverride()
	{
		System.Diagnostics.Process currentProcess = System.Diagnostics.Process.GetCurrentProcess();
		string processName = currentProcess.ProcessName;
		System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcesses();
		int sameProcessCnt = 0;
		for (int i = 0; i < processes.Length; i++)
		{
			try
			{
				System.Diagnostics.Process process = processes[i];
				if (process != null && !process.HasExited && process.ProcessName == processName && process.Id != currentProcess.Id)
				{
					sameProcessCnt++;
				}
			}
			catch (System.InvalidOperationException)
			{
			}
		}
		
		foreach (System.Diagnostics.Process process in processes) process.Dispose();
		currentProcess.Dispose();
		if (sameProcessCnt > 0)
		{
			UnityEngine.Debug.Log("Updater: Multiple Player instances detected, update skipped. ");
			return false;
		}
		return true;
	}
	
	public virtual LitJson.JsonData ReadVersionFileValue(string key)
	{
		return ReadVersionFileValue(key, true);
	}
	
	/// <summary>
	/// Splits the playerMode enum name at "_": a mode named "Mode_Windows" gives the path
	/// "Mode/Windows_updater/key". A name without an underscore makes arr[1] throw.
	/// </summary>
	public virtual LitJson.JsonData ReadVersionFileValue(string key, bool useBeta)
	{
		string currPlatformString;
		string[] arr;
		
		currPlatformString = RenderPlayer.renderPlayer.playerMode.ToString();
		arr = currPlatformString.Split("_"[0]);
		arr[1] = arr[1] + "_updater";
		if (useBeta && IsBetaTestingEnabled())
		{
			arr[1] = arr[1] + "_beta";
		}
		return ReadVersionFileValue(arr[0], arr[1], key);
	}
	
	/// <summary>
	/// Returns null for a missing path instead of throwing, which lets DownloadUpdate try its
	/// fallback key.
	/// </summary>
	public virtual LitJson.JsonData ReadVersionFileValue(string mode, string platform, string key)
	{
		if (!kJson.JsonContainsKey(versionObject, mode + "/" + platform + "/" + key))
		{
			return null;
		}
		return kJson.JsonGetData(versionObject, mode + "/" + platform + "/" + key);
	}
	
	/// <summary>
	/// Starts DownloadUpdate only when the Windows check found a newer version.
	/// </summary>
	public virtual void OnReady()
	{
		if (hasNewVersion)
		{
			StartCoroutine_Auto(DownloadUpdate());
		}
	}
	
	public virtual void Main()
	{
	}
}

[System.Serializable]
public class RenderPlayerUpdateAvailable : MonoBehaviour
{
	public TextAsset dbinit;
	/// <summary>
	/// Set by the first OnEnable and cleared by the coroutine, so each activation shows the dialog
	/// once.
	/// </summary>
	private bool updateAvailable;
	private string language;
	private bool showDetails;
	
	public RenderPlayerUpdateAvailable() {
		language = "en";
	}
	
	public virtual void OnEnable()
	{
		if (!updateAvailable)
		{
			language = kGlobals.languageId;
			updateAvailable = true;
		}
	}
	
	/// <summary>
	/// Polls every frame until the dialog manager exists and is initialized. The coroutine clears
	/// updateAvailable before its first yield, so only one coroutine starts.
	/// </summary>
	public virtual void Update()
	{
		if (updateAvailable && k.windowDialogManager && k.windowDialogManager.initialized)
		{
			StartCoroutine_Auto(ShowUpdateDialogShow());
		}
	}
	
	public virtual IEnumerator ShowUpdateDialogShow()
	{
		LitJson.JsonData service;
		updateAvailable = false;
		yield return new UnityEngine.WaitForSeconds(0.5f);
		service = kData.language.service;
		// Adds an empty dialog message under windows/commonUpdateDialog in the language data when
		// it is missing, so the dialog always finds that entry.
		if (!((IDictionary)service["windows"]["commonUpdateDialog"]).Contains(kConstants.WDIALOG_DIALOGMSG))
		{
			((IDictionary)service["windows"]["commonUpdateDialog"]).Add(kConstants.WDIALOG_DIALOGMSG, string.Empty);
		}
		k.windowDialogManager.ShowCommonUpdateDialog();
		yield break;
	}
}
