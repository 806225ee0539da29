// The GalvoDex catalogue app's start component: registers the app's parts in `app`, checks the internet and the
// updates, shows the main page's cards, keeps the loading states, the language and the login, and opens an item's scene.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public partial class GalvoDexFreeViewManager : MonoBehaviour
{
	public string languageId = "en";
	public bool downloadServerEnabled = true;
	public string serverLock = string.Empty;
	public ScrollRect catalogue;
	public GalvoDexLoginInfo galvodexLoginInfo = new GalvoDexLoginInfo();

	private List<string> loadings = new List<string>();

	public void Awake()
	{
		foreach (FieldInfo f in typeof(app).GetFields(BindingFlags.Public | BindingFlags.Static))
			if (typeof(Component).IsAssignableFrom(f.FieldType)) f.SetValue(null, FindObjectOfType(f.FieldType));
		app.m3 = new m3DStatic();
		app.utils = new GalvoDexAppUtils();
		app.scroll = new GalvoDexAppScrollExtensions();
		app.scrollRect = catalogue;
		GalvoDexAppCenterDummy center = FindObjectOfType<GalvoDexAppCenterDummy>();
		app.centerDummy = center ? center.transform : null;
	}

	public IEnumerator Start()
	{
		SetLoading("Start");
		yield return StartCoroutine(app.server.CheckInternetConnection(app.server.CreateUrl()));
		if (!app.server.internet.online) app.server.ShowNetDialog();
		else yield return StartCoroutine(app.server.CheckUpdates());
		yield return StartCoroutine(ReloadMainPage());
		SetLoading(false, "Start");
	}

	public void SetLoading(string id) { SetLoading(true, id); }

	public void SetLoading(bool on, string id)
	{
		loadings.Remove(id);
		if (on) loadings.Add(id);
	}

	public bool IsLoading() { return loadings.Count > 0; }
	public bool IsLoading(string id) { return loadings.Contains(id); }

	// Fills the main page's cards: texts in the reading direction, icons, played and favourite state.
	public IEnumerator ReloadMainPage()
	{
		foreach (GalvoDexAppProject card in FindObjectsOfType<GalvoDexAppProject>())
		{
			if (card.container.IsNullOrEmpty()) continue;
			card.SetProjectTexts();
			if (!card.container.iconImage) yield return StartCoroutine(LoadImage(card.container, ImageType.icon));
			card.SetImage();
			if (card.initComplete) card.InitProject();
		}
	}

	public IEnumerator LoadImage(GalvoDex3DContainer container, ImageType type)
	{
		return app.model.LoadImage(container, null, type);
	}

	// Opens the item's 3D scene in the RenderPlayer (its LoadBundle message: [scene folder, scene id]) and marks it played.
	public IEnumerator Load3D(GalvoDex3DContainer container)
	{
		SetLoading(false, "Play");
		string key = container.sceneId + "#" + container.lexikonID;
		if (!(" " + app.controller.played + " ").Contains(" " + key + " "))
		{
			app.controller.played = (app.controller.played + " " + key).Trim();
			UserData data = app.prefs.GetData();
			data.played = app.controller.played;
			app.prefs.SetData(data);
		}
		UnityEngine.Debug.Log("Load3D: " + key);
		RenderPlayer.renderPlayer.gameObject.SendMessage("LoadBundle", new object[] { container.sceneFolder, container.sceneId }, SendMessageOptions.DontRequireReceiver);
		yield break;
	}
}
