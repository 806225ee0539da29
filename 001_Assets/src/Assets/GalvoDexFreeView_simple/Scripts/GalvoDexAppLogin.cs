// The app's login: the user's name (or e-mail) and password sent to the server's login; its answer's token is the
// session of the app (app.manager.galvodexLoginInfo, RenderPlayer.loginToken), its premium date the user's premium.
using System.Collections;
using LitJson;
using UnityEngine;

// How much of a login the user sees: semi-silent (the auto-login after a registration) shows no loading panel, only a
// failure (as a toast).
public enum LoginMethod { SemiSilent }

public partial class GalvoDexAppLogin
{
	// Closes the login form: its texts and error cleared.
	public void CloseLogin()
	{
		FindObjectOfType<GalvoDexAndroidClear>().ClearLogin();
	}

	public IEnumerator Login(string user, string password, LoginMethod method)
	{
		DownloadStruct answer = RenderPlayer.downloadManager.CreateDownload(app.server.CreateUrl(false, true) + "/" + app.manager.languageId.ToLower() + kConstants.GALVODEX_USER_LOGIN_URL
			+ "&login_name=" + WWW.EscapeURL(user) + "&password=" + WWW.EscapeURL(password), false);
		yield return StartCoroutine(answer.WaitForDownload());
		JsonData json = string.IsNullOrEmpty(answer.error) ? JsonMapper.ToObject<JsonData>(kJson.CleanJsonDataString(answer.text)) : null;
		if (json == null || !kJson.JsonToBoolean(kJson.JsonGetData(json, "success")))
		{
			app.utilities.PopToast("login_failed", 3);
			yield break;
		}
		app.manager.galvodexLoginInfo.loginToken = RenderPlayer.renderPlayer.loginToken = kJson.JsonToString(kJson.JsonGetData(json, "login_token"));
		app.manager.galvodexLoginInfo.premiumUntil = kJson.JsonToString(kJson.JsonGetData(json, "premium_until"));
		UnityEngine.Debug.Log("Logged in: " + kJson.JsonToString(kJson.JsonGetData(json, "loginname")));
		if (app.webviewController.webviewAfterLogin)
		{
			app.webviewController.webviewAfterLogin = false;
			app.webview.WebViewAfterLogin();
		}
	}
}
