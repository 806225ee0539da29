// The login's parts the web view uses: whether the user is logged in, and refreshing the login (the user's premium
// state) after a purchase and when the app comes back from the browser.
using System;
using System.Collections;
using System.Text;
using LitJson;
using UnityEngine;

public partial class GalvoDexAppLogin : MonoBehaviour
{
	public bool refreshLogin;  // set when the browser is opened (GalvoDexAppWebView.OpenURL): refresh on return

	public bool IsLoggedIn() { return !string.IsNullOrEmpty(app.manager.galvodexLoginInfo.loginToken); }

	public void OnApplicationFocus(bool hasFocus)
	{
		if (hasFocus && refreshLogin)
		{
			refreshLogin = false;
			StartCoroutine(RefreshLogin());
		}
	}

	// Asks the server's authorization API about the logged-in user: premium only while it answers valid with a date.
	public IEnumerator RefreshLogin()
	{
		GalvoDexLoginInfo info = app.manager.galvodexLoginInfo;
		if (!IsLoggedIn()) yield break;
		string query = "{\"session_id\":\"" + RenderPlayer.renderPlayer.GetSessionID() + "\",\"login_token\":\"" + info.loginToken + "\"}";
		DownloadStruct download = RenderPlayer.downloadManager.CreateDownload(app.server.CreateUrl() + kConstants.GALVODEX_AUTHORIZATION_URL + "?" + Convert.ToBase64String(Encoding.UTF8.GetBytes(query)), false);
		yield return StartCoroutine(download.WaitForDownload());
		JsonData answer = string.IsNullOrEmpty(download.error) ? JsonMapper.ToObject<JsonData>(kJson.CleanJsonDataString(download.text)) : null;
		bool valid = answer != null && kJson.JsonContainsKey(answer, "valid") && kJson.JsonToBoolean(kJson.JsonGetData(answer, "valid"));
		info.premiumUntil = valid && kJson.JsonContainsKey(answer, "premium_until") ? kJson.JsonToString(kJson.JsonGetData(answer, "premium_until")) : string.Empty;
		UnityEngine.Debug.Log("Login refreshed: " + (info.IsPremiumUser() ? "premium until " + info.premiumUntil : "no premium"));
	}
}
