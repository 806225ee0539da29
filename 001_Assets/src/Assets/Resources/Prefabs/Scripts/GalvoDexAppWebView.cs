using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityScript.Lang;
using Boo.Lang;
using Boo.Lang.Runtime;
using System.IO;
/// <summary>
/// Builds site addresses from the active server base, a slash, the language id and a page path,
/// then passes them to app.webviewController; the OpenURL overloads skip the controller and hand
/// the address straight to Application.OpenURL.
/// </summary>
[Serializable]
public class GalvoDexAppWebView : MonoBehaviour
{
    public GalvoDexAppWebView()
    {

    }
    
    public virtual void ShowWebViewPayPal()
    {
        this.ShowWebViewPayPal( null);
    }
    
    public virtual void ShowWebViewPayPal(GalvoDex3DContainer container)
    {
        // The flag is set before InitWebView so that, if the shop opens in the external browser,
        // InitWebView forwards it to OpenURL and login is refreshed when the app regains focus;
        // the in-app PayPal branch clears it again.
        app.webviewController.refreshLogin = true;
        // Yields base + "/" + language id + "/shop.php?cmd=software_details&type=galvodex";
        // OnPageStarted looks for this same query fragment to mark the subscription main page, so
        // the two strings must stay in step.
        string url = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(app.server.CreateUrl(), "/"), LanguageData.GetUppercaseLanguageId(app.manager.languageId)), "/"), "shop.php?cmd=software_details&type=galvodex");
        WebviewParameters param = new WebviewParameters(url, container, true, true, false, false, false);
        app.webviewController.InitWebView(param, SiteType.paypal);
    }
    
    public virtual void ShowWebViewEula()
    {
        string url = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(app.server.CreateUrl(), "/"), LanguageData.GetUppercaseLanguageId(app.manager.languageId)), "/eula");
        // The fifth argument is true only in the Android player mode; no container is passed and
        // both login flags are false, so these pages open without signing in.
        WebviewParameters param = new WebviewParameters(url, null, false, false, RenderPlayer.renderPlayer.playerMode == RenderPlayerMode.GalvoDex_Android, false, false);
        app.webviewController.InitWebView(param, SiteType.eula);
    }
    
    public virtual void ShowWebViewPrivacy()
    {
        string url = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(app.server.CreateUrl(), "/"), LanguageData.GetUppercaseLanguageId(app.manager.languageId)), "/privacy");
        WebviewParameters param = new WebviewParameters(url, null, false, false, RenderPlayer.renderPlayer.playerMode == RenderPlayerMode.GalvoDex_Android, false, false);
        app.webviewController.InitWebView(param, SiteType.privacy);
    }
    
    public virtual void ShowWebViewUserSettings()
    {
        // Sets the controller's flag so the next OnApplicationFocus starts a login refresh.
        app.webviewController.refreshLogin = true;
        string url = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(app.server.CreateUrl(), "/"), LanguageData.GetUppercaseLanguageId(app.manager.languageId)), "/user.php?cmd=adatlap");
        WebviewParameters param = new WebviewParameters(url, null, false, true, RenderPlayer.renderPlayer.playerMode == RenderPlayerMode.GalvoDex_Android, false, false);
        app.webviewController.InitWebView(param, SiteType.other);
    }
    
    /// <summary>
    /// The caller's parameters pass through unchanged; typing the site as other makes key code 4
    /// close the view in OnKeyCodeReceived.
    /// </summary>
    public virtual void ShowWebViewOther(WebviewParameters param)
    {
        app.webviewController.InitWebView(param, SiteType.other);
    }
    
    public virtual void WebViewAfterLogin()
    {
        app.webviewController.WebViewAfterLogin();
    }
    
    public virtual void OpenURL(string url)
    {
        this.OpenURL(url, false);
    }
    
    /// <summary>
    /// Only a true argument touches app.login.refreshLogin, so false never clears a refresh that is
    /// already pending.
    /// </summary>
    public virtual void OpenURL(string url, bool refreshLoginOnReturn)
    {
        if (refreshLoginOnReturn)
        {
            app.login.refreshLogin = true;
        }
        Application.OpenURL(url);
    }
    
    public virtual void OpenURLWithPost(string post)
    {
        this.OpenURLWithPost(post, false);
    }
    
    public virtual void OpenURLWithPost(string post, bool refreshLoginOnReturn)
    {
        // Unlike the other builders, the language id here is taken unchanged from the scene's
        // GalvoDexFreeViewManager, not uppercased; for example, post "user.php" gives base + "/" +
        // languageId + "/user.php".
        GalvoDexFreeViewManager manager = FindObjectOfType<GalvoDexFreeViewManager>();
        string url = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(app.server.CreateUrl(), "/"), manager.languageId), "/"), post);
        this.OpenURL(url, refreshLoginOnReturn);
    }
}
/// <summary>
/// Holds a request that InitWebView deferred because the user was not logged in, so that
/// WebViewAfterLogin can replay it after login.
/// </summary>
[Serializable]
public class WebViewRequest
{
    public string url;
    public SiteType type;
    public bool isLoginTokenRequired;
    public GalvoDex3DContainer container;
    public WebViewRequest(string url, SiteType type, bool isLoginTokenRequired, GalvoDex3DContainer container)
    {
        this.url = url;
        this.type = type;
        this.isLoginTokenRequired = isLoginTokenRequired;
        this.container = container;
    }
}
/// <summary>
/// InitWebView is the entry point, and the controller holds at most one UniWebView at a time; on
/// Android the view's events are routed to the handlers below, and each path that closes ends in
/// OnClose, which destroys the view and restores portrait and siteType none.
/// </summary>
[Serializable]
public class GalvoDexAppWebViewController : MonoBehaviour
{
    public bool autoRotation;
    
    /// <summary>
    /// Consumed by OnApplicationFocus and forwarded to external browser opens; the in-app PayPal
    /// branch resets it.
    /// </summary>
    [Space(10f)]
    public bool refreshLogin;
    
    /// <summary>
    /// Updated by OnPageStarted on PayPal pages; when it is false, key code 4 reloads originalURL
    /// instead of closing.
    /// </summary>
    public bool isMainPageOfSubscription;
    
    /// <summary>
    /// Container whose scene access OnSuccesfullSubscription re-checks; it is cleared once used so
    /// it is handled only once.
    /// </summary>
    public GalvoDex3DContainer waitingContainer;
    
    public bool backButtonEnable;
    
    public bool webviewAfterLogin;
    
    public SiteType siteType;
    
    private UniWebView webView;
    
    private WebViewRequest savedRequest;
    
    /// <summary>
    /// The prepared URL of the last Android load; it is the reload target when stepping back inside
    /// a PayPal flow.
    /// </summary>
    private string originalURL;
    
    public bool testSuccessfullSubscriptionOnBackButton;
    
    /// <summary>
    /// Set by SetSpecial and cleared in ShowSpecialMainPageAfterWebView, so a pending special page
    /// is shown once when the view closes.
    /// </summary>
    private bool showSpecialMainPageOnClose;
    
    private string specialName;
    
    public GalvoDexAppWebViewController()
    {
        this.siteType = SiteType.none;
        this.originalURL = string.Empty;
        this.specialName = string.Empty;
    }
    
    public virtual void SetSpecial(string name)
    {
        UnityEngine.Debug.Log(name);
        this.showSpecialMainPageOnClose = true;
        this.specialName = name;
    }
    
    public virtual void OnApplicationFocus()
    {
        if (refreshLogin)
        {
            // The flag is cleared before the coroutine starts, so each request triggers exactly
            // one RefreshLogin even if focus events repeat.
            refreshLogin = false;
            StartCoroutine_Auto(app.login.RefreshLogin());
        }
    }
    
    public virtual void InitWebView(WebviewParameters param, SiteType type)
    {
        GalvoDexAppWebViewController self_ = this;
        this.waitingContainer = param.container;
        // Keeps the unprepared URL so that a deferred request stores it; the replay then runs
        // PrepareURL once, with no doubled "&" or login_token.
        string requestedUrl = param.url;
        if (param.url != string.Empty)
        {
            param.url = self_.PrepareURL(param.url, param.isLoginTokenRequired);
            if (type == SiteType.none)
            {
                self_.DeterminateSiteType(param.url);
            }
            else
            {
                this.siteType = type;
            }
            // && binds before ||, so the external browser is used when showInExternalBrowser is
            // set, or when the site is PayPal and the active server lacks inAppSubscribe.
            if (siteType == SiteType.paypal && !app.server.GetActiveServer().inAppSubscribe || param.showInExternalBrowser)
            {
                app.webview.OpenURL(param.url, this.refreshLogin);
            }
            else
            {
                if (this.siteType == SiteType.paypal)
                {
                    // In-app PayPal refreshes login itself in OnSuccesfullSubscription and
                    // OnCloseIOS, so the focus-based refresh is dropped.
                    this.refreshLogin = false;
                }
                // The view opens when login is not required or the user is logged in; otherwise
                // the else branch defers it.
                bool flag = param.isLoginRequired && app.login.IsLoggedIn();
                if (flag || !param.isLoginRequired)
                {
                    // iOS opens through a coroutine and Android through UniWebView; in any other
                    // player mode nothing opens.
                    if (RenderPlayer.renderPlayer.playerMode == RenderPlayerMode.GalvoDex_Ios)
                    {
                        StartCoroutine_Auto(self_.InitIOSWebView(param.url));
                    }
                    else
                    {
                        if (RenderPlayer.renderPlayer.playerMode == RenderPlayerMode.GalvoDex_Android)
                        {
                            self_.InitAndroidWebView(param);
                        }
                    }
                    
                }
                    
                else
                {
                    // The Login panel is shown, and the request is stored with the original URL
                    // and type for WebViewAfterLogin.
                    app.panels.PanelTransitionByName("Login", "general_login_required");
                    this.webviewAfterLogin = true;
                    this.savedRequest = new WebViewRequest(requestedUrl, type, param.isLoginTokenRequired, param.container);
                }
            }
        }
        else
        {
            UnityEngine.Debug.Log("Az url nem lehet üres");
        }
    }
    
    private string PrepareURL(string url, bool isLoginTokenRequired)
    {
        if (app.server.GetActiveServer().id == "eu" && LanguageData.GetUppercaseLanguageId(app.manager.languageId) == "hu")
        {
            url = url.Replace(".com", ".hu");
        }
        // Skipped when "https" appears anywhere or the URL contains "devapps"; Replace rewrites
        // every "http" substring, not only the scheme.
        if (!url.Contains("https") && url.Contains("http") && !url.Contains("devapps"))
        {
            url = url.Replace("http", "https");
        }
        if (isLoginTokenRequired)
        {
            // The URL gets "&" plus a single login_token parameter from the current login info,
            // and GalvoDexAppUtils.EscapeURL builds the final string.
            ParameterObject[] parameters = new ParameterObject[0];
            parameters = (ParameterObject[])RuntimeServices.AddArrays(typeof(ParameterObject), parameters, new ParameterObject[] { new ParameterObject("login_token", app.manager.galvodexLoginInfo.loginToken) });
            url = GalvoDexAppUtils.EscapeURL(RuntimeServices.op_Addition(url, "&"), parameters);
        }
        return url;
    }
    private void DeterminateSiteType(string url)
    {
    }
    
    public virtual void WebViewAfterLogin()
    {
        // Needs savedRequest to be set by InitWebView's login branch; it is nulled after replay,
        // so a second call without a new deferral would dereference null.
        WebviewParameters param = new WebviewParameters(this.savedRequest.url, this.savedRequest.container, true, this.savedRequest.isLoginTokenRequired, false, false, false);
        this.InitWebView(param, this.savedRequest.type);
        this.savedRequest = null;
    }
    
    private void InitAndroidWebView(WebviewParameters param)
    {
        UniWebView.SetAllowAutoPlay(true);
        // Locks rotation to the two landscape sides; setting LandscapeLeft and then AutoRotation
        // first turns the screen, then lets it swap between left and right.
        if (param.landscape)
        {
            Screen.autorotateToPortrait = false;
            Screen.autorotateToPortraitUpsideDown = false;
            Screen.autorotateToLandscapeLeft = true;
            Screen.autorotateToLandscapeRight = true;
            Screen.orientation = ScreenOrientation.LandscapeLeft;
            Screen.orientation = ScreenOrientation.AutoRotation;
        }
        // The prefab is instantiated under the manager's object, and OnClose destroys this
        // instance.
        GameObject webviewObject = (GameObject)Resources.Load("Prefabs/UniWebView", typeof(GameObject));
        webviewObject = (GameObject)GameObject.Instantiate(webviewObject);
        webviewObject.transform.SetParent(app.manager.gameObject.transform, false);
        this.webView = webviewObject.GetComponent<UniWebView>();
        this.webView.SetShowSpinnerWhileLoading(false);
        this.webView.SetUserAgent(RenderPlayer.downloadManager.AssembleUserAgent(string.Empty, "UnityPlayer_WebView"));
        // Sends the player's PHPSESSID so the web pages share the app's server session.
        this.webView.SetHeaderField("Cookie", RuntimeServices.op_Addition("PHPSESSID=", RenderPlayer.renderPlayer.GetSessionID()));
        this.webView.OnPageStarted += new UniWebView.PageStartedDelegate(this.OnPageStarted);
        this.webView.OnKeyCodeReceived += new UniWebView.KeyCodeReceivedDelegate(this.OnKeyCodeReceived);
        this.webView.OnMessageReceived += new UniWebView.MessageReceivedDelegate(this.OnMessageReceived);
        this.webView.OnOrientationChanged += new UniWebView.OrientationChangedDelegate(this.OnOrientationChanged);
        // Returning false stops UniWebView from closing on its own; OnClose handles the teardown
        // and orientation reset instead.
        this.webView.OnShouldClose += delegate (UniWebView webView)
        {
            this.OnClose(webView);
            return false;
        };
        this.webView.OnPageFinished += new UniWebView.PageFinishedDelegate(this.OnPageFinished);
        this.webView.SetBackButtonEnabled(this.backButtonEnable);
        this.originalURL = param.url;
        this.webView.Load(param.url, false);
        
    }
    
    /// <summary>
    /// Any status of 300 or above, or a negative status, closes the view; for example, a 404 closes
    /// it while a 200 leaves it open.
    /// </summary>
    private void OnPageFinished(UniWebView webView, int statusCode, string url)
    {
        if (statusCode >= 300 || statusCode < 0)
        {
            this.OnClose(webView);
        }
    }
    
    private void OnOrientationChanged(UniWebView view, ScreenOrientation orientation)
    {
        // Stretches the view to the new full screen size after each rotation.
        view.Frame = new Rect(0f, 0f, Screen.width, Screen.height);
    }
    
    public virtual void OnKeyCodeReceived(UniWebView webView, int keyCode)
    {
        // Key code 4 is checked in this order: other sites close, the test flag runs the
        // subscription success flow, PayPal pages off the main page reload originalURL, and
        // everything else closes.
        if (this.siteType == SiteType.other && keyCode == 4)
        {
            this.OnClose(webView);
        }
        else
        {
            if (this.testSuccessfullSubscriptionOnBackButton && keyCode == 4)
            {
                StartCoroutine_Auto(this.OnSuccesfullSubscription(webView));
            }
            else
            {
                if (keyCode == 4)
                {
                    UnityEngine.Debug.Log("sadasdasdasdasd");
                    if (siteType == SiteType.paypal && !isMainPageOfSubscription)
                    {
                        webView.Load(originalURL);
                    }
                    else
                    {
                        this.OnClose(webView);
                    }
                }
            }
        }
    }
    
    public virtual void OnPageStarted(UniWebView webView, string url)
    {
        GalvoDexAppWebViewController self_ = this;
        self_.DeterminateSiteType(url);
        // Only on PayPal pages: a success URL starts the subscription flow, and any other URL
        // updates isMainPageOfSubscription for the key handler.
        if (siteType == SiteType.paypal)
        {
            if (IsPayPalSubscriptionSuccess(url))
            {
                StartCoroutine_Auto(OnSuccesfullSubscription(webView));
            }
            else
            {
                if (url.Contains("shop.php?cmd=software_details&type=galvodex"))
                {
                    this.isMainPageOfSubscription = true;
                }
                else
                {
                    this.isMainPageOfSubscription = false;
                }
            }
        }
    }
    
    public virtual IEnumerator OnSuccesfullSubscription(UniWebView webView)
    {
        // Waits for the login refresh to finish, so the access check and the reload below see the
        // new subscription state.
        yield return StartCoroutine_Auto(app.login.RefreshLogin());
        if (waitingContainer != null)
        {
            GalvoDex3DContainer container = waitingContainer;
            // Cleared before the access check starts, so a second success event falls through to
            // ReloadMainPage.
            waitingContainer = null;
            StartCoroutine_Auto(app.access.CheckSceneAccessForGalvodexApp(container));
        }
        else
        {
            StartCoroutine_Auto(app.manager.ReloadMainPage());
        }
        OnClose(webView);
    }
    
    public virtual void OnMessageReceived(UniWebView webView, UniWebViewMessage msg)
    {
        // ContainsValue matches "videoFinished" under any key, not only "event"; all three
        // conditions must hold.
        if (msg.Args.ContainsKey("event") && msg.Args.ContainsValue("videoFinished") && msg.Args.ContainsKey("name"))
        {
            this.ShowSpecialMainPageAfterWebView(webView, msg);
        }
    }
    
    public virtual void ShowSpecialMainPageAfterWebView(UniWebView webview, UniWebViewMessage msg)
    {
        // Splits the name on '/' and uses the second segment; for example, "promo/summer/x" gives
        // "summer". With fewer than two segments, nothing happens.
        string[] filenames = msg.Args["name"].Split(new char[] {"/"[0]});
        if (UnityScript.Lang.Extensions.get_length(filenames) >= 2)
        {
            string name = filenames[1];
            ShowSpecialMainPageAfterWebView(webview, name);
        }
    }
    
    public virtual void ShowSpecialMainPageAfterWebView(UniWebView webview, string name)
    {
        // The flag is cleared before OnClose, otherwise OnClose would call back into this method.
        this.showSpecialMainPageOnClose = false;
        this.OnClose(webview);
        StartCoroutine_Auto(app.panels.PanelTransitionAllOut());
        // For name "summer" the path is promoPath2019 +
        // "elnono3D/service_ng/online/data/data_summer.json".
        StartCoroutine_Auto(app.model.SpecialMainPage(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(app.qr.promoPath2019, "elnono3D/service_ng/online/data/data_"), name), ".json"), true, ViewType.big, AdvertisementType.none));
    }
    
    public virtual void OnClose(UniWebView webView)
    {
        // A pending special page is shown first; it clears the flag, and its own OnClose call
        // tears the view down before this one continues.
        if (showSpecialMainPageOnClose && specialName != string.Empty)
        {
            ShowSpecialMainPageAfterWebView(webView, specialName);
        }
        // Restores portrait-only rotation, whatever orientation the landscape setup left behind.
        Screen.autorotateToPortrait = true;
        Screen.autorotateToPortraitUpsideDown = false;
        Screen.autorotateToLandscapeLeft = false;
        Screen.autorotateToLandscapeRight = false;
        Screen.orientation = ScreenOrientation.Portrait;
        siteType = SiteType.none;
        GameObject.Destroy(webView.gameObject);
    }
    
    public virtual bool IsPayPalSubscriptionSuccess(string url)
    {
        // True when the URL contains "paypal", "billing" and "mode=member" together, or contains
        // "subscription_success=true"; for example, ".../paypal/billing?mode=member" passes and
        // ".../paypal/checkout" does not.
        bool result = url.Contains("paypal");
        if (result)
        {
            result = url.Contains("billing");
        }
        if (result)
        {
            result = url.Contains("mode=member");
        }
        if (!result)
        {
            result = url.Contains("subscription_success=true");
        }
        return result;
    }

    
    private IEnumerator InitIOSWebView(string url)
    {
        // EULA and privacy pages are downloaded and rebuilt into a local file, then opened from
        // persistentDataPath, for example ".../eula.html".
        if (siteType == SiteType.eula || siteType == SiteType.privacy)
        {
            yield return this.StartCoroutine_Auto(this.GetAndBuildSite(url));
            url = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(Application.persistentDataPath, "/"), siteType.ToString()), ".html");
        }
        WebViewHandler.Instance.openURL(url);
        // Adds the handler's object to the player's keep list and marks it DontDestroyOnLoad so
        // the view survives scene changes.
        RenderPlayer.renderPlayer.keepTheseObjects = (GameObject[])RuntimeServices.AddArrays(typeof(GameObject), RenderPlayer.renderPlayer.keepTheseObjects, new GameObject[] { WebViewHandler.Instance.gameObject });
        DontDestroyOnLoad(WebViewHandler.Instance);
    }

    
    public virtual void OnCloseIOS(string message)
    {
        // For PayPal this refreshes login when the iOS view reports closing, standing in for the
        // Android success flow.
        if (siteType == SiteType.paypal)
        {
            StartCoroutine_Auto(app.login.RefreshLogin());
        }
        siteType = SiteType.none;
    }
    
    private IEnumerator GetAndBuildSite(string url)
    {
        DownloadStruct download = RenderPlayer.downloadManager.CreateDownload(url);
        yield return this.StartCoroutine(download.WaitForDownload());
        // Builds the page only when the download has no error and returned text.
        if (string.IsNullOrEmpty(download.error) && !kUtils.StringEmpty(download.text))
        {
            yield return this.StartCoroutine_Auto(this.BuildSite(download.text, this.siteType));
        }
    }
    
    private IEnumerator BuildSite(string siteString, SiteType site)
    {
        TextAsset htmlTemplate = (TextAsset)Resources.Load("HTML/template");
        string resultString = htmlTemplate.text;
        // Splits the fetched page into lines; GetTitle and GetText both scan from the first line
        // containing "main-content".
        string[] lines = siteString.Split(new char[] {"\n" [0]});
        resultString = resultString.Replace("%TITLE%", GetTitle(lines));
        resultString = resultString.Replace("%TEXT%", GetText(lines));
        // The file name must match the one InitIOSWebView opens: persistentDataPath + "/" + site
        // name + ".html".
        File.WriteAllText(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(Application.persistentDataPath, "/"), site.ToString()), ".html"), resultString);
        // All the work happens before the return, so the enumerator finishes in the same frame.
        return UnityRuntimeServices.EmptyEnumerator;
    }
    
    private string GetTitle(string[] lines)
    {
        string resultString = string.Empty;
        bool startRecord = false;
        int i = 0;
        // The loop stops at the first heading after "main-content". A heading that opens and
        // closes on one line is taken alone; a heading that only opens is taken with the two
        // following lines.
        for (;i < lines.Length && resultString == string.Empty; i++)
        {
            if (lines[i].Contains("main-content"))
            {
                startRecord = true;
            }
            if (startRecord)
            {
                if (lines[i].Contains("<h") && lines[i].Contains("</h"))
                {
                    resultString = lines[i];
                }
                else
                {
                    if (lines[i].Contains("<h"))
                    {
                        resultString = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(lines[i], "\n"), lines[(i + 1)]), "\n"), lines[(i + 2)]);
                    }
                }
            }
        }
        return resultString;
    }
    
    private string GetText(string[] lines)
    {
        // Counts heading and paragraph lines after "main-content". From the second match onward,
        // lines are copied until a "</div>" line, which is not copied. Example: main-content,
        // "<h1>T</h1>", "<p>a", "b", "</div>" gives "<p>a\nb\n".
        bool startRecord = false;
        int lineCount = 0;
        string resultString = null;
        int i = 0;
        for (;i < lines.Length; i++)
        {
            if (lines[i].Contains("main-content"))
            {
                startRecord = true;
            }
            else
            {
                if (lines[i].Contains("<h") && lines[i].Contains("</h") || lines[i].Contains("</h") || lines[i].Contains("<p>"))
                {
                    if (lineCount < 2)
                    {
                        if (startRecord)
                        {
                            lineCount++;
                        }
                    }
                }
            }
            if (lines[i].Contains("</div>") && lineCount >= 2 && startRecord != false)
            {
                break;
            }
            if (lineCount >= 2)
            {
                if (lines[i].Contains("<a"))
                {
                    // Anchor tags are stripped, but their inner text is kept.
                    lines[i] = RemoveLink(lines[i]);
                }
                resultString = RuntimeServices.op_Addition(resultString, RuntimeServices.op_Addition(lines[i], "\n"));
            }
        }
        return resultString;
    }
    
    private string RemoveLink(string link)
    {
        string result = null;
        Regex aTagRegex = new Regex("<a\\b[^>]+>");
        Regex closingATagRegex = new Regex("</a>");
        // For example, "see <a href=\"x\">terms</a>." becomes "see terms.".
        result = aTagRegex.Replace(link, string.Empty);
        result = closingATagRegex.Replace(result, string.Empty);
        return result;
    }
}
