/*
 * Chooses which game server the app talks to, builds base URLs for it, checks connectivity and
 * checks for app updates. Start resolves the saved server id (or "eu") through GetServer, which
 * honours a manager lock and otherwise falls back to the first active server. If the manager
 * allows it, a coroutine reads the core server id from the active server's config endpoint and
 * maps it to a download server. It then pings that server's neighbours and switches to any that
 * answers faster, while Update aborts pings that outlast their timeout. CheckUpdates compares a
 * remote version file with the build number and shows one of two dialogs.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using LitJson;

[System.Serializable]
public class GalvoDexAppServer : MonoBehaviour
{	
	/** GAME SERVER HANDLING **/
	[Space(10)]
	public Server[] servers = new Server[0]; //Berakjuk a szervereket szarkeszto kodban!

	/// <summary>
	/// When false, GetDownloadServer and CreateUrl(true) use the active server, and
	/// CheckCoreNeighbour pings nothing.
	/// </summary>
	public bool useDownloadServerGlobal = true; //Azt mondja meg, hogy a download servert hasznajuk, vagy a szamunkra optimalis aktiv servert. Nem optimalis, csak statikus

	/// <summary>
	/// Read only by GetForcedCoreServer, which passes it to GetServer, so lock and inactive-server
	/// rules still apply to it.
	/// </summary>
	public string forcedCoreID; //Kikenyszeritjuk a core server? (Pl a minimap download core serveren lesz mindig)

	/// <summary>
	/// Filled by GetCoreServer with the part of base_server/id before the first underscore, e.g.
	/// "de_2" becomes "de".
	/// </summary>
	private string coreServerID; //Itt taroljuk a galvodex_config fileban a core serverunket a cucc lokalis valtozoja

	//Internet connection handling
	[Space(10)]
	public bool simulateCarrierNetwork = false;
	public bool simulateOfflineNetwork = false;

	/// <summary>
	/// Set together with waitingContainer by ShowNetDialog(container); DialogCallbackNet clears it
	/// on any answer.
	/// </summary>
	private bool watchConnection = false;
	private GalvoDex3DContainer waitingContainer;

	/// <summary>
	/// CreateUrlForServer joins these with each server's prefix and postfix.
	/// </summary>
	private string urlWWW = "www."; //wwwt ideteszem, hogy csak egy helyen kelljen megvaltoztatni (minek kene?)
	private string urlBody = "galvodex."; //galvodexet is

	/// <summary>
	/// While the mobile-watch condition in Update holds, this moves forward by pingTimeModifier
	/// seconds each time Time.time passes it.
	/// </summary>
	public float pingTime = 0;
	public float pingTimeModifier = 5.0f;

	/// <summary>
	/// Gets one entry per neighbour ping; Update deactivates finished or timed-out entries but
	/// leaves them in the array.
	/// </summary>
	private ServerTestStruct[] downloadsToWatch = new ServerTestStruct[0];

	public InternetStatus internet = new InternetStatus();

	private Server activeServer;
	private Server downloadServer;

	/// <summary>
	/// Filled by CheckUpdates and read through ReadVersionFileValue.
	/// </summary>
	JsonData versionObject;
	string versionFileSubpath = "/elnono3D/service_ng/install/update/version.txt";
	bool hasUpdate = false;
	bool hasCriticalUpdate = false;
	string storeURL;
	public GameObject criticalUpdateDialog;
	public GameObject commonUpdateDialog;

	public void Start()
	{
		UserData data = app.prefs.GetData();

		// An empty saved id asks for "eu", but GetServer may still return another server.
		if(string.IsNullOrEmpty(data.serverId)) { SetServer(GetServer("eu")); } else { SetServer(GetServer(data.serverId)); }

		//Ha a managerben engedjuk, hogy valaszjon magatol, akkor hasznalunk csak download servert
		if(app.manager.downloadServerEnabled) StartCoroutine(SetDownloadServer());
		//Ha nem, akkor maradunk az eddigi felhuzottnal, mert az en core szerverem es debugba felhuztam azt
	}

	public void SetActiveServer(Server server)
	{
		// GetActiveServer first fills a null activeServer with the "eu" result, so the swap
		// happens only when the new id differs from that.
		if(GetActiveServer() != null && GetActiveServer().id != server.id)
		{
			Debug.Log("Setting active server to: " + server.id);
			activeServer = server;
		}
	}

	public Server GetActiveServer()
	{
		if(activeServer == null)
		{
			Debug.Log ("Setting empty active server to " + GetServer("eu").id);
			activeServer = GetServer("eu");
		}
		return activeServer;
	}

	public IEnumerator SetDownloadServer()
	{
		// GetCoreServer builds its URL from the active server, so Start must have set it first.
		yield return StartCoroutine(GetCoreServer());
		
		if(!string.IsNullOrEmpty(coreServerID)) downloadServer = GetServerByCoreID(coreServerID); else Debug.Log ("Nem sikerült core id-t szerezni.");

		// Started without waiting, so this coroutine ends before the neighbour pings finish.
		StartCoroutine(TestServers());
	}

	IEnumerator TestServers()
	{
		yield return StartCoroutine(CheckCoreNeighbour());
	}

	public void SetDownloadServer(Server s)
	{
		downloadServer = s;
		Debug.Log ("Setting download server to: " + s.id);		
	}

	public Server GetDownloadServer()
	{
		if(useDownloadServerGlobal && downloadServer != null) return downloadServer; else return activeServer;
	}

	IEnumerator GetCoreServer()
	{
		string url = CreateUrl() + "/" + "Mobile/api/mw_config";
		DownloadStruct data = RenderPlayer.downloadManager.CreateDownload(url, false);
		
		yield return StartCoroutine(data.WaitForDownload());
		
		if(string.IsNullOrEmpty(data.error) && !kUtils.StringEmpty(data.text))
		{
			// Split always returns at least one element, so an id with no underscore is kept
			// whole.
			JsonData dataJSON = JsonMapper.ToObject<JsonData>(kJson.CleanJsonDataString(data.text));
			if(kJson.JsonContainsKey(dataJSON, "base_server/id"))
			{
				string tempCoreServerID = kJson.JsonToString(dataJSON["base_server"]["id"]);
				string[] parts = tempCoreServerID.Split('_');
				if(parts.Length > 0)
					coreServerID = parts[0];
			}
		}
	}

	public Server GetForcedCoreServer()
	{
		// Only the empty string counts as "not forced"; any other value goes through GetServer.
		if(forcedCoreID != string.Empty) return GetServer(forcedCoreID);
		else return null;
	}

	public Server GetServerByCoreID(string coreID)
	{
		foreach(Server s in servers)
		{
			if(s.coreID == coreID) {
				// Going through GetServer means a matching but inactive server is replaced by the
				// lock or by the first active one.
				return GetServer(s.id); //Itt azert ilyet csinalunk, hogy visszakuldjuk az aktivra allitott szervert. GetServer funkcioval vagy adunk neki eu-t vagy meg maskepp csinalunk dolgokat.
			}
		}
		return null;
	}

	/// <summary>
	/// With a lock set, the requested id is ignored: the locked server is returned if active,
	/// otherwise an error is logged and the first active server is used. Without a lock, the id
	/// must match an active server. Example: servers [eu inactive, us active], no lock,
	/// GetServer("eu") returns us. Returns null only when no server is active.
	/// </summary>
	public Server GetServer(string id)
	{
		//Hardcoded lock ha valamikor kene...
		if(app.manager.serverLock != string.Empty)
		{
			foreach(Server s in servers)
			{
				if(s.id == app.manager.serverLock)
				{
					if(!s.serverActive)
					{
						Debug.LogError("ServerLock nem aktiv szerveren, ez nem jó!");
					} else {				
						return s;
					}
				}
			}
		} else {
			foreach(Server s in servers)
			{
				if(s.id == id && s.serverActive) return s;
			}
		}
		
		foreach(Server s in servers)
		{
			if(s.serverActive) return s;
		}
		
		Debug.LogError("Nem sikerült semmilyen szervert találnunk, ez nem jó!");
		return null;
	}
	
	public void SetServer(Server s)
	{
		if(s != null)
		{
			UserData user = app.prefs.GetData();
			SetActiveServer(s);
			// Stores the id read back from the active server, so the saved preference follows
			// whatever SetActiveServer kept.
			user.serverId = GetActiveServer().id;
			app.prefs.SetData(user);
		}
	}
	
	public string CreateUrl()
	{
		return CreateUrl(false);
	}
	
	public string CreateUrl(bool useDownloadServer)
	{
		return CreateUrl(useDownloadServer, false);
	}

	/// <summary>
	/// The download server is used only when both useDownloadServer and useDownloadServerGlobal are
	/// true and forceCOM is false; forceCOM otherwise wins over the active server.
	/// </summary>
	public string CreateUrl(bool useDownloadServer, bool forceCOM)
	{
		string returnStr = string.Empty;
		if(useDownloadServer && !forceCOM && useDownloadServerGlobal)
		{
			if (downloadServer != null && downloadServer.IsNull() != true)
			{
				returnStr = CreateUrlForServer(downloadServer);
			} else {
				returnStr = CreateUrlForServer(GetActiveServer());
			}
		} else if(forceCOM) { 
			returnStr = CreateUrlForServer(GetForcedCoreServer());
		} 
		else
		{
			returnStr = CreateUrlForServer(GetActiveServer());
		}
		return returnStr;
	}

	
	public string CreateUrlForServer(Server s)
	{
		string retVal = string.Empty;
		if(s.useWWW) retVal = "http://" + urlWWW + s.serverPrefix + urlBody + s.serverPostfix;
		else retVal = "http://" + s.serverPrefix + urlBody + s.serverPostfix;
		return retVal;
	}
	
	public void ServerLock(string id)
	{
		SetServer(GetServer(id));
	}
		
	public bool IsMobileNetwork()
	{
		bool returnValue = false;
		string[] parts = UnityEngine.Network.player.ipAddress.Split('.');
		
		if(parts.Length > 0 && int.Parse(parts[0]) == 100) returnValue = true;

		if(simulateCarrierNetwork) returnValue = true;
		return returnValue;
	}
	

	public void Update()
	{
		if(internet.IsMobile() && !internet.IsMobileAndPlay() && watchConnection)
		{
			if(Time.time > pingTime)
			{
				pingTime = Time.time + pingTimeModifier;
			}
		}

		if(downloadsToWatch.Length > 0)
		{
			for(int i = 0; i < downloadsToWatch.Length; i++)
			{
				if(downloadsToWatch[i].active)
				{
					// An entry is deactivated whether it finished or timed out; only unfinished
					// ones are aborted.
					if((Time.time - downloadsToWatch[i].startTime) > downloadsToWatch[i].timeOut || downloadsToWatch[i].download.isDone)
					{
						if(!downloadsToWatch[i].download.isDone) downloadsToWatch[i].download.Abort();
						downloadsToWatch[i].active = false;
					}
				}
			}
		}

	}

	public void ShowNetDialog()
	{
		DialogBoxButton[] btns = new DialogBoxButton[0];
		btns = btns.Concat(new DialogBoxButton[] { new DialogBoxButton("net_yes", "Net Yes", ButtonValue.positive) }).ToArray();
		btns = btns.Concat(new DialogBoxButton[] { new DialogBoxButton("sandwich_exit", "Net Back", ButtonValue.negative) }).ToArray();
		
		GalvoDexAppDialog.CreateDialog("NetStart", "warning", "message_no_internet_start", DialogStyle.elnono, btns, true);
	}

	public void ShowNetDialog(GalvoDex3DContainer container)
	{
		// Remembers the container so a positive answer in DialogCallbackNet can resume loading it.
		watchConnection = true;
		waitingContainer = container;
		DialogBoxButton[] btns = new DialogBoxButton[0];

		btns = btns.Concat(new DialogBoxButton[] { new DialogBoxButton("net_yes", "Net Yes", ButtonValue.positive) }).ToArray();
		btns = btns.Concat(new DialogBoxButton[] { new DialogBoxButton("net_no", "Net No", ButtonValue.negative) }).ToArray();
		GalvoDexAppDialog.CreateDialog("Net", "warning", "net_question", DialogStyle.android, btns, true);
	}


	public void DialogCallbackNet(ButtonValue _b)
	{
		if(_b == ButtonValue.positive)
		{
			internet.unlimitedDataUsage = true;
			if(waitingContainer != null) { 
				// MOZ containers load straight into 3D; every other category goes through the
				// scene access check first.
				if(waitingContainer.category != CatType.MOZ) { StartCoroutine(app.access.CheckSceneAccessForGalvodexApp(waitingContainer)); }
				else { StartCoroutine(app.manager.Load3D(waitingContainer)); }
			}
		}
		watchConnection = false;
	}

	public void DialogCallbackNetStart(ButtonValue _b)
	{
		if(_b == ButtonValue.positive)
		{
			// Every answer except negative counts as consent to use data; negative quits the app.
			internet.unlimitedDataUsage = true; //Allitsuk perrze hogy true-ra		
		} else if(_b == ButtonValue.negative)
		{
			app.utilities.QuitApplication();
		} else {
			internet.unlimitedDataUsage = true; //Allitsuk perrze hogy itt is true-ra
		}
	}


	/// <summary>
	/// Example: the download server answers in 0.8 s, so the first neighbour is watched with a 0.8
	/// s timeout. If it answers in 0.5 s it becomes the download server, and later neighbours from
	/// the original list are timed against 0.5 s. Aborted or failed pings are skipped.
	/// </summary>
	public IEnumerator CheckCoreNeighbour()
	{
		string post = "/ping.php";
		float startTime = Time.time;


		if(useDownloadServerGlobal && downloadServer != null && downloadServer.IsNull() != true)
		{
			string testUrl = CreateUrlForServer(downloadServer) + post;
			DownloadStruct downloadServerDownload = RenderPlayer.downloadManager.CreateDownload(testUrl, false);
			float timeAtStart = Time.time;

			yield return StartCoroutine(downloadServerDownload.WaitForDownload());
			if(string.IsNullOrEmpty(downloadServerDownload.error)) { downloadServer.responseTime = Time.time - timeAtStart; }

			string[] neighbours = downloadServer.neighbour;
			for(int i = 0; i < neighbours.Length; i++)
			{
				Debug.Log ("Checking server neighbour: " + neighbours[i]);
				// GetServer may return a fallback server instead of the named neighbour.
				Server server = GetServer(neighbours[i]);
				
				testUrl = CreateUrlForServer(server) + post;
				DownloadStruct download = RenderPlayer.downloadManager.CreateDownload(testUrl, false);
				timeAtStart = Time.time;
				// Registered before waiting so Update can abort this ping once it exceeds the
				// current download server's response time.
				WaitForServerTestToFinish(download, downloadServer.responseTime);

				yield return StartCoroutine(download.WaitForDownload());

				if(string.IsNullOrEmpty(download.error) && !download.GetIsAborted())
				{
					server.responseTime = Time.time - timeAtStart;
					if(server.responseTime < downloadServer.responseTime)
					{
						//Itt megvolt a haszon! Bejon a gyorsabb server
						SetDownloadServer(server);
					}
				}
			}
		} else {
			Debug.Log ("Nem használunk download servert");
		}
		
		if(downloadServer != null) Debug.Log ("Server picker by downloadManager, time taken: " + (Time.time - startTime) + ". Download server : " + downloadServer.id);
	}

	public void WaitForServerTestToFinish(DownloadStruct test, float timeOut)
	{
		downloadsToWatch = downloadsToWatch.Concat(new ServerTestStruct[] { new ServerTestStruct(test, timeOut) }).ToArray();
	}

	public IEnumerator CheckInternetConnection(string _url)
	{		
		string url = _url + "/ping.php";
		DownloadStruct download = RenderPlayer.downloadManager.CreateDownload(url, false);
		
		yield return StartCoroutine(download.WaitForDownload());
		
		// simulateOfflineNetwork forces the offline result even after a successful ping; checked
		// is set in both branches before CheckStatus.
		if(string.IsNullOrEmpty(download.error) && !simulateOfflineNetwork)
		{
			internet.online = true;
			internet.@checked = true;
		} else {		
			internet.online = false;
			internet.@checked = true;
		}	
		internet.CheckStatus();	
	}

	public IEnumerator CheckUpdates()
	{
		// The version file comes from the download server when one is in use.
		DownloadStruct www = RenderPlayer.downloadManager.CreateDownload(CreateUrl(true) + versionFileSubpath);
		
		www.SetReadOnly(true);
		
		yield return StartCoroutine(www.WaitForDownload());
		if(string.IsNullOrEmpty(www.error))
		{
			versionObject = JsonMapper.ToObject<JsonData>(kJson.CleanJsonDataString(www.text));

			// Only the GalvoDex/Android entry is read, and an update exists only when
			// latest_version is greater than the build number.
			if(versionObject != null && kJson.JsonToInt(ReadVersionFileValue("GalvoDex", "Android", "latest_version")) > kConverter.StringToInt(RenderPlayer.renderPlayer.buildNumber))
			{
				hasUpdate = true;

				if(hasUpdate)
				{
					hasCriticalUpdate = bool.Parse(ReadVersionFileValue("GalvoDex", "Android", "critical").ToString());
					storeURL = ReadVersionFileValue("GalvoDex", "Android", "updater_url").ToString();
				}
			}
			// The critical dialog takes precedence; neither dialog opens without an update.
			if(hasCriticalUpdate && hasUpdate) criticalUpdateDialog.gameObject.SetActive(true); else if (!hasCriticalUpdate && hasUpdate) commonUpdateDialog.gameObject.SetActive(true);
		}
	}

	public void OpenStore(string buttonvalue)
	{
		// "yes" opens the store only if CheckUpdates found an updater_url; values other than the
		// three handled ones do nothing.
		if(buttonvalue == "yes")
		{
			if(!string.IsNullOrEmpty(storeURL))
				Application.OpenURL(storeURL);
		} else if (buttonvalue == "no_quit") {
			Application.Quit();
		} else if (buttonvalue == "no_hide") {
			commonUpdateDialog.gameObject.SetActive(false);
		}
	}
	
	public JsonData ReadVersionFileValue(string mode, string platform, string key)
	{
		// Builds a path such as "GalvoDex/Android/critical" and returns null when that key is
		// absent.
		return kJson.JsonContainsKey(versionObject, mode + "/" + platform + "/" + key) ? kJson.JsonGetData(versionObject, mode + "/" + platform + "/" + key) : null;
	}

	public bool GetHasCriticalUpdate()
	{
		return hasCriticalUpdate;
	}

	public bool GetHasUpdate()
	{
		return hasUpdate;
	}


}
