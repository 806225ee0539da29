// The parts of the GalvoDex app behind the registry `app` (GalvoDexFreeViewManager fills it when the app starts).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

// The user's played items and favourites.
public partial class GalvoDexAppController : MonoBehaviour
{
	public string played = string.Empty;
	public List<string> favorites = new List<string>();

	public void Start()
	{
		UserData data = app.prefs.GetData();
		played = data.played;
		favorites = data.favorites.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).ToList();
	}

	public void AddFavorite(GalvoDex3DContainer container)
	{
		favorites.Add(container.sceneId + "#" + container.lexikonID);
		SaveFavorites();
	}

	public void RemoveFavorite(string key)
	{
		favorites.Remove(key);
		SaveFavorites();
	}

	void SaveFavorites()
	{
		UserData data = app.prefs.GetData();
		data.favorites = string.Join(" ", favorites.ToArray());
		app.prefs.SetData(data);
	}
}

// UserData kept with PlayerPrefs, one key a field.
public partial class ValdatroPrefs : MonoBehaviour
{
	public UserData GetData()
	{
		UserData data = new UserData();
		foreach (FieldInfo f in typeof(UserData).GetFields()) f.SetValue(data, PlayerPrefs.GetString("valdatro_" + f.Name));
		return data;
	}

	public void SetData(UserData data)
	{
		foreach (FieldInfo f in typeof(UserData).GetFields()) PlayerPrefs.SetString("valdatro_" + f.Name, (string)f.GetValue(data));
		PlayerPrefs.Save();
	}
}

// The catalogue's pictures, from the download server.
public partial class GalvoDexAppModel : MonoBehaviour
{
	public IEnumerator LoadImage(GalvoDex3DContainer container, GalvoDexAppProject project, ImageType type)
	{
		DownloadStruct download = RenderPlayer.downloadManager.CreateDownload(app.server.CreateUrl(true) + "/" + container.sceneFolder + "/" + (int)type + ".jpg");
		yield return StartCoroutine(download.WaitForDownload());
		if (!string.IsNullOrEmpty(download.error)) yield break;
		if (type == ImageType.icon) container.iconImage = download.texture;
		else if (type == ImageType.small) container.smallImage = download.texture;
		else container.fullImage = download.texture;
	}
}

// Asks the server's scene access API whether the user may open an item, and opens it only on a positive answer.
public partial class GalvoDexAppAccess : MonoBehaviour
{
	public IEnumerator CheckSceneAccessForGalvodexApp(GalvoDex3DContainer container)
	{
		string token = app.manager.galvodexLoginInfo.loginToken;
		string query = "{\"session_id\":\"" + RenderPlayer.renderPlayer.GetSessionID() + (string.IsNullOrEmpty(token) ? "" : "\",\"login_token\":\"" + token) + "\",\"scene_id\":\"" + container.sceneId + "\"}";
		DownloadStruct download = RenderPlayer.downloadManager.CreateDownload(app.server.CreateUrl() + kConstants.GALVODEX_SCENE_ACCESS_API_URL + "?" + Convert.ToBase64String(Encoding.UTF8.GetBytes(query)), false);
		yield return StartCoroutine(download.WaitForDownload());
		JsonData answer = string.IsNullOrEmpty(download.error) ? JsonMapper.ToObject<JsonData>(kJson.CleanJsonDataString(download.text)) : null;
		if (answer != null && kJson.JsonContainsKey(answer, "valid") && kJson.JsonToBoolean(kJson.JsonGetData(answer, "valid")))
		{
			yield return StartCoroutine(app.manager.Load3D(container));
			yield break;
		}
		app.manager.SetLoading(false, "Play");
		string reason = answer != null && kJson.JsonContainsKey(answer, "access/reason") ? kJson.JsonToString(kJson.JsonGetData(answer, "access/reason")) : "denied";
		GalvoDexAppDialog.CreateDialog("Access", "warning", "access_" + reason, DialogStyle.elnono, new[] { new DialogBoxButton("ok", "Access Ok", ButtonValue.positive) }, true);
	}
}

// Items saved for offline use: they play without internet while the user's premium lasts.
public partial class AppOffline : MonoBehaviour
{
	public bool offlineModeEnabled;

	public bool IsOfflineModeActivated() { return offlineModeEnabled && !app.server.internet.online; }

	public bool HasAccess(GalvoDex3DContainer container)
	{
		return app.prefs.GetData().offline.Split(' ').Contains(container.sceneId + "#" + container.lexikonID) && app.manager.galvodexLoginInfo.IsPremiumUser();
	}

	public void ShowOfflineDialog()
	{
		GalvoDexAppDialog.CreateDialog("Offline", "warning", "offline_mode_active", DialogStyle.elnono, new[] { new DialogBoxButton("ok", "Offline Ok", ButtonValue.positive) }, true);
	}
}

// The loading panel, shown while the manager has a loading state.
public partial class GalvoDexAppLoading : MonoBehaviour
{
	public GameObject loadingPanel;
	public CanvasGroup background;

	public void Update()
	{
		if (loadingPanel) loadingPanel.SetActive(app.manager.IsLoading());
	}

	public IEnumerator SetBackgroundImmediate(bool on)
	{
		if (background) background.alpha = on ? 1 : 0;
		yield break;
	}

	public IEnumerator WaitForLoadingPanel()
	{
		while (app.manager.IsLoading()) yield return null;
	}
}

// Finds the app's UI objects by name under the app.
public partial class GalvoDexAppObjectManager : MonoBehaviour
{
	public GameObject GetObject(string name) { return m3DStatic.FindObject(gameObject, name); }
	public GameObject GetObject(string name, GameObject root) { return m3DStatic.FindObject(root, name); }
}

public partial class GalvoDexAppLang : MonoBehaviour
{
	public bool isRTL;
	public string[] rtlLanguages = { "ar", "he", "fa", "ur" };

	public void Start()
	{
		string saved = app.prefs.GetData().languageId;
		if (!string.IsNullOrEmpty(saved)) app.manager.languageId = saved;
		isRTL = rtlLanguages.Contains(app.manager.languageId);
	}

	public void ChangeLanguage(string id)
	{
		app.manager.languageId = id;
		isRTL = rtlLanguages.Contains(id);
		UserData data = app.prefs.GetData();
		data.languageId = id;
		app.prefs.SetData(data);
		foreach (GalvoDexAppLanguagePickerItem item in FindObjectsOfType<GalvoDexAppLanguagePickerItem>())
			if (item.id != id) item.DeactivateUI();
		StartCoroutine(Reload());
	}

	IEnumerator Reload()
	{
		yield return StartCoroutine(app.manager.ReloadMainPage());
		app.manager.SetLoading(false, "ChangeLanguage");
	}
}

// The device's services (Android's toast and quit, tablet size).
public partial class GalvoDexAndroidUtilities : MonoBehaviour
{
	public void PopToast(string textId, int seconds) { UnityEngine.Debug.Log("Toast (" + seconds + " s): " + app.language.GetLanguageItem(textId, null)); }

	public void QuitApplication() { Application.Quit(); }

	public bool IsDeviceTablet()
	{
		return Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height) / Screen.dpi >= 6.5f;
	}
}

public partial class GalvoDexAppAnimation : MonoBehaviour
{
	// Fades the object's CanvasGroup out in the given seconds after a delay, then destroys the object.
	public void FadeAndDestroy(GameObject target, float seconds, int delay)
	{
		StartCoroutine(Fade(target, seconds, delay));
	}

	IEnumerator Fade(GameObject target, float seconds, int delay)
	{
		yield return new WaitForSeconds(delay);
		CanvasGroup group = target.GetComponent<CanvasGroup>();
		for (float t = 0; group && t < seconds; t += Time.deltaTime)
		{
			group.alpha = 1 - t / seconds;
			yield return null;
		}
		Destroy(target);
	}
}

// The app's dialogs: a "Prefabs/GalvoDexDialog" view under the app, its buttons answering "DialogCallback" + id.
public partial class GalvoDexAppDialog
{
	public static GalvoDexAppDialog activateDialog;
	public string id;
	public bool dismissable;
	public GalvoDexAppDialogEntity entity;

	public static void CreateDialog(string id, string titleId, string messageId, DialogStyle style, DialogBoxButton[] buttons, bool dismissable)
	{
		if (activateDialog != null) Close();
		GameObject view = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/GalvoDexDialog"));
		view.name = "Dialog";
		view.transform.SetParent(app.manager.transform, false);
		activateDialog = new GalvoDexAppDialog { id = id, dismissable = dismissable, entity = view.GetComponent<GalvoDexAppDialogEntity>() };
		Text title = m3DStatic.FindObject(view, "Title").GetComponent<Text>();
		title.text = app.language.GetLanguageItem(titleId, title);
		Text message = m3DStatic.FindObject(view, "Message").GetComponent<Text>();
		message.text = app.language.GetLanguageItem(messageId, message);
		GameObject template = m3DStatic.FindObject(view, "Button");
		foreach (DialogBoxButton b in buttons)
		{
			GameObject button = (GameObject)UnityEngine.Object.Instantiate(template);
			button.transform.SetParent(template.transform.parent, false);
			button.name = b.name;
			button.SetActive(true);
			Text label = button.GetComponentInChildren<Text>();
			label.text = app.language.GetLanguageItem(b.textId, label);
			GalvoDexAppDialogEntityButton entityButton = button.GetComponent<GalvoDexAppDialogEntityButton>();
			entityButton.button = b;
			button.GetComponent<Button>().onClick.AddListener(entityButton.OnButtonClicked);
		}
		UnityEngine.Debug.Log("Dialog " + id + ": " + titleId + " / " + messageId);
	}

	public static void ButtonCallback(DialogBoxButton button) { Answer(button.value); }

	// The back key or a tap outside: the neutral answer, where the dialog allows it.
	public static void DismissCallback()
	{
		if (activateDialog != null && activateDialog.dismissable) Answer(ButtonValue.neutral);
	}

	static void Answer(ButtonValue value)
	{
		string id = activateDialog.id;
		Close();
		app.manager.gameObject.SendMessage("DialogCallback" + id, value, SendMessageOptions.DontRequireReceiver);
	}

	static void Close()
	{
		if (activateDialog.entity) UnityEngine.Object.Destroy(activateDialog.entity.gameObject);
		activateDialog = null;
	}
}

// The pickers: the open picker's pick goes to "PickerCallback" + its id.
public partial class GalvoDexAppPicker
{
	public static string activePicker = string.Empty;

	public static void HandlePick(string picked)
	{
		app.manager.gameObject.SendMessage("PickerCallback" + activePicker, picked, SendMessageOptions.DontRequireReceiver);
	}
}

// The parts that only their names are used of here.
public partial class GalvoDexAppPanels : MonoBehaviour { }
public partial class GalvoDexAppViews : MonoBehaviour { }
public partial class GalvoDexAppOptions : MonoBehaviour { }
public partial class GalvoDexAppBackButton : MonoBehaviour { }
public partial class GalvoDexAppText : MonoBehaviour { }
public partial class GalvoDexAppState : MonoBehaviour { }
public partial class GalvoDexAppQR : MonoBehaviour { }
public partial class GalvoDexAppHeader : MonoBehaviour { }
public partial class GalvoDexAppDev : MonoBehaviour { }
public partial class GalvoDexAppCountry : MonoBehaviour { }
public partial class GalvoDexAppLogin : MonoBehaviour { }
public partial class GalvoDexAppBookCodePanel : MonoBehaviour { }
public partial class GalvoDexAppCategory : MonoBehaviour { }
public partial class GalvoDexAppSearch : MonoBehaviour { }
public partial class GalvoDexAppUtils { }
public partial class GalvoDexAppScrollExtensions { }
