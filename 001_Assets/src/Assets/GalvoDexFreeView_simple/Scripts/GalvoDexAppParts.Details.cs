// The parts of the GalvoDex app the details sheet and the web view use: panels, views, texts, the item's dbinit, the
// special main page, offline saving and URL parameters.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

// The app's panels are its objects by name, shown through their CanvasGroup (or made active where they have none). One
// opened goes on the history, back closes the last opened; each transition's end is told to the app as
// "TransitionInFinished" / "TransitionOutFinished" + the panel's name.
public partial class GalvoDexAppPanels : MonoBehaviour
{
	public List<string> history = new List<string>();

	public bool IsPanelActive(string name)
	{
		GameObject panel = app.om.GetObject(name);
		CanvasGroup group = panel.GetComponent<CanvasGroup>();
		return group ? group.alpha > 0 : panel.activeSelf;
	}

	public void PanelTransitionByName(string name, bool addToHistory)
	{
		Show(name, true);
		history.Remove(name);
		if (addToHistory) history.Add(name);
		app.manager.gameObject.SendMessage("TransitionInFinished" + name, SendMessageOptions.DontRequireReceiver);
	}

	public void PanelTransitionByName(string name, string messageId)
	{
		PanelTransitionByName(name, true);
		UnityEngine.Debug.Log("Panel " + name + ": " + messageId);
	}

	public void PanelHistory()
	{
		if (history.Count == 0) return;
		string name = history[history.Count - 1];
		history.RemoveAt(history.Count - 1);
		Show(name, false);
		app.manager.gameObject.SendMessage("TransitionOutFinished" + name, SendMessageOptions.DontRequireReceiver);
	}

	public IEnumerator PanelTransitionAllOut()
	{
		while (history.Count > 0) PanelHistory();
		yield break;
	}

	static void Show(string name, bool on)
	{
		GameObject panel = app.om.GetObject(name);
		CanvasGroup group = panel.GetComponent<CanvasGroup>();
		if (!group) panel.SetActive(on);
		else group.alpha = (group.interactable = group.blocksRaycasts = on) ? 1 : 0;
	}
}

public partial class GalvoDexAppViews : MonoBehaviour
{
	public GalvoDexAppActiveView activeView = new GalvoDexAppActiveView();
	public bool tabletModeEnabled;

	public bool IsDeviceTablet() { return app.utilities.IsDeviceTablet(); }
}

public partial class GalvoDexAppText : MonoBehaviour
{
	// Right-to-left languages: aligned right, broken into lines that fit the text's width (when wrapping).
	public void SetTextBasedOnReadingDirection(string value, Text target, bool wrap)
	{
		m3DStatic.ReverseTextAlignment(target);
		target.text = app.language.isRTL ? kConverter.TextToRTL(value, target.rectTransform.rect.width, m3DStatic.GetDefaultStyle(target), false, false, wrap) : value;
	}
}

public partial class GalvoDexAppQR : MonoBehaviour
{
	public string promoPath2019 = string.Empty;  // the promotions' base URL, ending in "/"
}

public partial class GalvoDexAppModel : MonoBehaviour
{
	string lastDbInit;

	// The item's dbinit (its scene's settings) from the download server; null when it can't be had.
	public IEnumerator GetDbInitOfContainer(GalvoDex3DContainer container)
	{
		lastDbInit = null;
		DownloadStruct download = RenderPlayer.downloadManager.CreateDownload(app.server.CreateUrl(true) + "/" + container.sceneFolder + "/dbinit.json");
		yield return StartCoroutine(download.WaitForDownload());
		if (string.IsNullOrEmpty(download.error)) lastDbInit = download.text;
	}

	public string GetLastDownloadedDbInit() { return lastDbInit; }

	// A special main page in place of the catalogue's cards: the items of the JSON at the URL (key: scene id,
	// {url, title, description, isFree, category}), shown with their full pictures when special.
	public IEnumerator SpecialMainPage(string url, bool special, ViewType view, AdvertisementType advertisement)
	{
		app.manager.SetLoading("Special");
		DownloadStruct download = RenderPlayer.downloadManager.CreateDownload(url);
		yield return StartCoroutine(download.WaitForDownload());
		if (string.IsNullOrEmpty(download.error))
		{
			GameObject content = m3DStatic.FindObject(app.scrollRect.gameObject, "Content");
			m3DStatic.DestroyAllChildren(content);
			foreach (KeyValuePair<string, JsonData> item in JsonMapper.ToObject<JsonData>(kJson.CleanJsonDataString(download.text)))
			{
				GameObject card = (GameObject)Instantiate(Resources.Load("Prefabs/Containers/projectContainer_list_basic", typeof(GameObject)));
				card.transform.SetParent(content.transform, false);
				string itemUrl = kJson.JsonToString(item.Value["url"]);
				GalvoDexAppProject project = card.GetComponent<GalvoDexAppProject>();
				project.isSpecial = special;
				project.container = new GalvoDex3DContainer(itemUrl, kJson.JsonToString(item.Value["title"]), kJson.JsonToString(item.Value["description"]),
					kJson.JsonToBoolean(item.Value["isFree"]), itemUrl.Substring(itemUrl.LastIndexOf('-') + 1), item.Key, kJson.JsonToString(item.Value["category"]));
			}
			app.views.activeView.type = view;
			yield return null;
			yield return StartCoroutine(app.manager.ReloadMainPage());
		}
		app.manager.SetLoading(false, "Special");
	}
}

// Saved items are kept as their keys "sceneId#lexikonID" in UserData.offline, their bundles in the persistent data folder.
public partial class AppOffline : MonoBehaviour
{
	public bool GetHasSavedContainer(GalvoDex3DContainer container) { return Saved().Contains(Key(container)); }

	public IEnumerator SaveContainer(GalvoDex3DContainer container)
	{
		string file = RenderPlayer.renderPlayer.GetBundlePath(container.sceneFolder, container.sceneId);
		DownloadStruct download = RenderPlayer.downloadManager.CreateDownload(app.server.CreateUrl(true) + "/" + file, false);
		yield return StartCoroutine(download.WaitForDownload());
		if (!download.assetBundle) yield break;
		string copy = BundleCopy(container);
		Directory.CreateDirectory(Path.GetDirectoryName(copy));
		File.WriteAllBytes(copy, download.GetWWW().bytes);
		SetSaved(Saved().Union(new[] { Key(container) }));
	}

	public IEnumerator DeleteContainer(GalvoDex3DContainer container)
	{
		SetSaved(Saved().Where(k => k != Key(container)));
		string copy = BundleCopy(container);
		if (File.Exists(copy)) File.Delete(copy);
		yield break;
	}

	static string BundleCopy(GalvoDex3DContainer container) { return Path.Combine(Application.persistentDataPath, RenderPlayer.renderPlayer.GetBundlePath(container.sceneFolder, container.sceneId)); }

	static string Key(GalvoDex3DContainer container) { return container.sceneId + "#" + container.lexikonID; }
	static string[] Saved() { return app.prefs.GetData().offline.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries); }

	static void SetSaved(IEnumerable<string> keys)
	{
		UserData data = app.prefs.GetData();
		data.offline = string.Join(" ", keys.ToArray());
		app.prefs.SetData(data);
	}
}

public partial class GalvoDexAppUtils
{
	public static void DestroyAllChildren(GameObject parent) { m3DStatic.DestroyAllChildren(parent); }

	// The catalogue's cards show the favourites as they are now.
	public static void CheckFavorites()
	{
		foreach (GalvoDexAppProject card in Object.FindObjectsOfType<GalvoDexAppProject>()) if (!card.container.IsNullOrEmpty()) card.SetFavorites();
	}

	// The URL with the parameters appended, their values escaped.
	public static string EscapeURL(string url, ParameterObject[] parameters)
	{
		return url + string.Join("&", parameters.Select(p => p.name + "=" + WWW.EscapeURL(p.value)).ToArray());
	}
}
