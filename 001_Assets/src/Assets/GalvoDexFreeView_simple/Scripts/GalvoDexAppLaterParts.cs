// Place-holders for the GalvoDex app's types whose first-commit files come into the build with issue 12
// (GalvoDexAppDetails.cs, GalvoDexAppWebView.cs) and issue 13 (GalvoDexAppRegistration.cs); this file goes then.
using System.Collections;
using UnityEngine;

public class GalvoDexAppDetails : MonoBehaviour
{
	public void CallDetailsLoading(GalvoDex3DContainer container) { RenderSharp.Debug.Log("Details: " + container.title); }
	public IEnumerator StartDetailsLoading(GalvoDex3DContainer container) { CallDetailsLoading(container); yield break; }
}

// The members of issue 12's web view and panels that the registration uses, until they come (on merge, take issue 12's side).
public class GalvoDexAppWebView : MonoBehaviour
{
	public void OpenURLWithPost(string post) { Application.OpenURL(app.server.CreateUrl() + "/" + app.manager.languageId + "/" + post); }
	public void WebViewAfterLogin() { RenderSharp.Debug.Log("Web view after login"); }
}
public class GalvoDexAppWebViewController : MonoBehaviour { public bool webviewAfterLogin; }
public partial class GalvoDexAppPanels
{
	public System.Collections.Generic.List<string> history = new System.Collections.Generic.List<string>();
	public void PanelTransitionByName(string name, bool addToHistory) { app.om.GetObject(name).SetActive(true); history.Remove(name); if (addToHistory) history.Add(name); }
	public void PanelHistory() { if (history.Count == 0) return; app.om.GetObject(history[history.Count - 1]).SetActive(false); history.RemoveAt(history.Count - 1); }
	public IEnumerator PanelTransitionAllOut() { while (history.Count > 0) PanelHistory(); yield break; }
}
