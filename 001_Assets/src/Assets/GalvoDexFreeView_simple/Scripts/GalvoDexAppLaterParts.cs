// Place-holders for the GalvoDex app's types whose first-commit files come into the build with issue 12
// (GalvoDexAppDetails.cs, GalvoDexAppWebView.cs) and issue 13 (GalvoDexAppRegistration.cs); this file goes then.
using System.Collections;
using UnityEngine;

public class GalvoDexAppDetails : MonoBehaviour
{
	public void CallDetailsLoading(GalvoDex3DContainer container) { RenderSharp.Debug.Log("Details: " + container.title); }
	public IEnumerator StartDetailsLoading(GalvoDex3DContainer container) { CallDetailsLoading(container); yield break; }
}

public class GalvoDexAppWebView : MonoBehaviour
{
	public void OpenURLWithPost(string post) { Application.OpenURL(app.server.CreateUrl() + "/" + app.manager.languageId + "/" + post); }
	public void WebViewAfterLogin() { RenderSharp.Debug.Log("Web view after login"); }
}
public class GalvoDexAppWebViewController : MonoBehaviour { public bool webviewAfterLogin; }
