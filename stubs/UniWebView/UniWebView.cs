// Stand-in for the UniWebView plug-in (v3; the device's in-app web view): a plain web view that loads the page over HTTP
// (WWW) and raises its events from the Player's input: page started on Load, page finished with the answer's status
// (-1 when none came), the Android back key (code 4) on `key Escape`, a message on `send <view> Message uniwebview://...`,
// should-close on `send <view> Close`, orientation on `send <view> Orientation <ScreenOrientation>`.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UniWebView : MonoBehaviour
{
    public delegate void PageStartedDelegate(UniWebView webView, string url);
    public delegate void PageFinishedDelegate(UniWebView webView, int statusCode, string url);
    public delegate void KeyCodeReceivedDelegate(UniWebView webView, int keyCode);
    public delegate void MessageReceivedDelegate(UniWebView webView, UniWebViewMessage message);
    public delegate void OrientationChangedDelegate(UniWebView webView, ScreenOrientation orientation);
    public delegate bool ShouldCloseDelegate(UniWebView webView);
    public event PageStartedDelegate OnPageStarted;
    public event PageFinishedDelegate OnPageFinished;
    public event KeyCodeReceivedDelegate OnKeyCodeReceived;
    public event MessageReceivedDelegate OnMessageReceived;
    public event OrientationChangedDelegate OnOrientationChanged;
    public event ShouldCloseDelegate OnShouldClose;

    public static bool allowAutoPlay;
    public string url = "", userAgent = "";
    public bool showSpinner = true, backButtonEnabled = true;
    public readonly Dictionary<string, string> headers = new Dictionary<string, string>();
    public Rect Frame { get; set; }
    WWW page;

    public static void SetAllowAutoPlay(bool flag) { allowAutoPlay = flag; }
    public void SetShowSpinnerWhileLoading(bool show) { showSpinner = show; }
    public void SetUserAgent(string agent) { userAgent = agent; }
    public void SetHeaderField(string key, string value) { headers[key] = value; }
    public void SetBackButtonEnabled(bool enabled) { backButtonEnabled = enabled; }
    public void Load(string url) { Load(url, false); }

    public void Load(string url, bool skipEncoding)
    {
        this.url = url;
        PlayerLoop.Write("UniWebView.Load: " + url);
        OnPageStarted?.Invoke(this, url);
        page = new WWW(url, null, new Dictionary<string, string>(headers) { ["User-Agent"] = userAgent });
    }

    void Update()
    {
        if (page != null && page.isDone)
        {
            string status;
            var done = page;
            page = null;
            OnPageFinished?.Invoke(this, done.responseHeaders.TryGetValue("STATUS", out status) ? int.Parse(status.Split(' ')[1]) : -1, url);
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnKeyCodeReceived?.Invoke(this, 4);
            if (backButtonEnabled) Close();
        }
    }

    void Message(string raw) { OnMessageReceived?.Invoke(this, new UniWebViewMessage(raw)); }
    void Orientation(string orientation) { OnOrientationChanged?.Invoke(this, (ScreenOrientation)Enum.Parse(typeof(ScreenOrientation), orientation)); }
    void Close() { if (OnShouldClose == null || OnShouldClose(this)) Destroy(this); }
}

// A message the page sends with a "uniwebview://path?key=value&..." link.
public struct UniWebViewMessage
{
    public string RawMessage;
    public Dictionary<string, string> Args;

    public UniWebViewMessage(string raw)
    {
        RawMessage = raw;
        Args = new Dictionary<string, string>();
        int q = raw.IndexOf('?');
        if (q >= 0)
            foreach (string pair in raw.Substring(q + 1).Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] kv = pair.Split(new[] { '=' }, 2);
                Args[WWW.UnEscapeURL(kv[0])] = kv.Length > 1 ? WWW.UnEscapeURL(kv[1]) : "";
            }
    }
}
