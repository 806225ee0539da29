// Stand-in for the iOS web view plug-in (WebViewHandler, a native full-screen browser): the page it opens goes to the log.
using UnityEngine;

public class WebViewHandler : MonoBehaviour
{
    static WebViewHandler instance;

    public static WebViewHandler Instance
    {
        get { return instance ? instance : (instance = new GameObject("WebViewHandler").AddComponent<WebViewHandler>()); }
    }

    public string url = "";

    public void openURL(string url)
    {
        this.url = url;
        PlayerLoop.Write("WebViewHandler.openURL: " + url);
    }
}
