using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GalvoDexDetailsTests
{
    // The server stand-in serving the app's data; the view's servers and the web view's https pages are sent to it.
    static readonly string local = StartServer();

    static string StartServer()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!Directory.Exists(Path.Combine(dir.FullName, "001_Assets"))) dir = dir.Parent;
        int p = WebServerStandIn.WebServer.FreePort();
        WebServerStandIn.WebServer.Start(Path.Combine(dir.FullName, "001_Assets", "data", "server"), p);
        return "http://127.0.0.1:" + p;
    }

    static void Start(params string[] settings)
    {
        PlayerPrefs.DeleteAll();
        Application.persistentDataPath = Scene.TempFolder();
        Scene.Load("galvodex", new[] { "UnityEngine.WWW.redirect=http://127.0.0.1:8080=" + local + " https://127.0.0.1:8080=" + local }.Concat(settings).ToArray());
        Wait.Started();
    }

    const string LoggedIn = "GalvoDexFreeViewManager.galvodexLoginInfo={\"loginToken\": \"tok\"}";
    const string Shop = "https://127.0.0.1:8080/galvodex.eu/EN/shop.php?cmd=software_details&type=galvodex&login_token=tok";
    static readonly Color32 blue = new Color32(45, 209, 252, 255), grey = new Color32(164, 164, 164, 255), orange = new Color32(252, 154, 38, 255);

    static GameObject Find(string name) { return app.om.GetObject(name); }
    static GalvoDexAppProject Card(int n) { return Scene.Get<GalvoDexAppProject>("GalvoDex/Catalogue/Content/Card " + n); }
    static void Click(string path) { PlayerLoop.FindPath(path, true).GetComponent<Button>().onClick.Invoke(); PlayerLoop.Frames(100); }
    static void Details(int card) { Click("GalvoDex/Catalogue/Content/Card " + card + "/Details"); }
    static Color32 IconColor(string name) { return Find(name).transform.GetChild(0).GetComponent<Image>().color; }
    static UniWebView WebView() { return UnityEngine.Object.FindObjectOfType<UniWebView>(); }

    [Fact]
    public void TheDetailsSheetOpensForACard()
    {
        Start();
        Details(1);
        Assert.True(app.panels.IsPanelActive("DetailsSheet"));
        Assert.False(app.manager.IsLoading());
        // the 16x9 picture cropped to the centre of the square frame; texts, play state, favourite star
        Assert.Equal(new Rect(3.5f, 0, 9, 9), Find("MainImage").GetComponent<Image>().sprite.rect);
        Assert.Equal("The human heart", app.details.title.GetComponent<Text>().text);
        Assert.True(app.details.play.activeSelf && !app.details.played.activeSelf);
        Assert.Equal(grey, (Color32)Find("FavoriteImage").GetComponent<Image>().color);
        // extras from the dbinit (narranim, walking, quizgame): free badge, no VR on the tablet-sized screen; the bar fits the 5 shown
        var item = Card(1).container;
        Assert.True(item.animAndNar && item.narration && item.animations && item.walk && item.exercise && !item.game);
        Assert.True(Find("Details Extras Free").activeSelf);
        Assert.False(Find("Details Extras VR").activeSelf);
        Assert.Equal(blue, IconColor("Details Extras Animation"));
        Assert.Equal(grey, IconColor("Details Extras Game"));
        Assert.Equal(300f, Find("ExtrasNewContent").GetComponent<RectTransform>().sizeDelta.x);
        // five screenshot titles; the first four downloaded, "bloodflow" missing: three shown, the carousel sized for them
        Assert.Equal(new[] { "chambers", "valves", "bloodflow", "vessels", "quiz" }, item.screenshotTitleArray);
        var shots = Find("CoruselHolder").GetComponentsInChildren<ScreenshotHolder>(true);
        Assert.Equal(3, shots.Length);
        Assert.All(shots, s => Assert.Equal(16, s.GetComponent<Image>().sprite.texture.width));
        Assert.Equal(3 * (160f + 5f), Find("CoruselHolder").GetComponent<RectTransform>().sizeDelta.x);
        // the related items, built into cards with their icons
        var related = Find("RelatedsHolder").GetComponentsInChildren<GalvoDexAppProject>();
        Assert.Equal(new[] { "Volcano", "The pyramids of Giza" }, related.Select(r => r.title.text));
        Assert.Equal(new[] { "1002", "1003" }, related.Select(r => r.container.lexikonID));
        Assert.Equal(CatType.MOZ, related[1].container.category);
        Assert.Equal(4, related[0].mainImage.texture.width);
        Assert.Equal(new Vector2(240, 300), Find("RelatedsHolder").GetComponent<GridLayoutGroup>().cellSize);
    }

    [Fact]
    public void PlayedKeyRightToLeftAndLoadingWithoutScreenshots()
    {
        Start();
        app.controller.played = "volcano#1002";       // the first played key is saved without a leading space
        app.language.ChangeLanguage("ar");
        Wait.Until(() => !app.manager.IsLoading("ChangeLanguage"));
        Details(2);
        Assert.True(app.details.played.activeSelf && !app.details.play.activeSelf);
        // no dbinit: no screenshots, yet the loading ends
        Assert.Empty(Card(2).container.screenshotTitleArray);
        Assert.False(app.manager.IsLoading("Details"));
        // right to left: the icon and label of each function and extra change places
        Assert.Equal("Label", Find("FunctionsHolder").transform.GetChild(0).GetChild(0).name);
        Assert.Equal("Label", Find("Details Extras Walk").transform.GetChild(0).name);
        // back without screenshots closes the sheet; opened again, the same item loads anew
        Click("GalvoDex/DetailsSheet/FunctionsHolder/Back");
        Assert.False(app.panels.IsPanelActive("DetailsSheet"));
        app.language.ChangeLanguage("en");
        Wait.Until(() => !app.manager.IsLoading("ChangeLanguage"));
        Details(2);
        Assert.Equal("Icon", Find("Details Extras Walk").transform.GetChild(0).name);
        Assert.False(app.manager.IsLoading("Details"));
    }

    [Fact]
    public void PlayShareFavouriteAndOfflineSave()
    {
        Start("GalvoDexFreeViewManager.galvodexLoginInfo={\"loginToken\": \"tok\", \"premiumUntil\": \"2999-01-01\"}");
        Details(1);
        const string sheet = "GalvoDex/DetailsSheet/FunctionsHolder/";
        // premium with offline mode on: save, then delete
        Assert.True(Find("OfflineSaveButtonDownload").activeSelf && !Find("OfflineSaveButtonDelete").activeSelf);
        Click(sheet + "OfflineSaveButtonDownload");
        Assert.Equal("heart#1001", app.prefs.GetData().offline);
        Assert.True(Find("OfflineSaveButtonDelete").activeSelf && !Find("OfflineSaveButtonDownload").activeSelf);
        Assert.Equal(TriBool.True, Find("OfflineSaveButtonDelete").GetComponent<GalvoDexAppSandwichMenuButton>().statusSetFromCode);
        Click(sheet + "OfflineSaveButtonDelete");
        Assert.Equal("", app.prefs.GetData().offline);
        Assert.True(Find("OfflineSaveButtonDownload").activeSelf);
        // favourite: the sheet's star and the card's
        Click(sheet + "Favorite");
        Assert.Equal("heart#1001", app.prefs.GetData().favorites);
        Assert.Equal(orange, (Color32)Find("FavoriteImage").GetComponent<Image>().color);
        Assert.Equal(orange, (Color32)Card(1).favImage.color);
        Click(sheet + "Share");
        Assert.Contains("Share (valdatroShare): http://127.0.0.1:8080/galvodex.eu/en/the-human-heart-1001", PlayerLoop.LogLines);
        // play: marked played, then the access check, which the server refuses
        Click("GalvoDex/DetailsSheet/Play");
        Assert.True(app.details.played.activeSelf);
        Assert.Equal("heart#1001", app.prefs.GetData().played);
        Assert.Contains("Dialog Access: warning / access_no_access", PlayerLoop.LogLines);
        Assert.DoesNotContain("Load3D: heart#1001", PlayerLoop.LogLines);
    }

    [Fact]
    public void PlayOpensTheScenesBundleASavedOneOpensOfflineAndAMissingOneFails()
    {
        Start("GalvoDexFreeViewManager.galvodexLoginInfo={\"loginToken\": \"tok\", \"premiumUntil\": \"2999-01-01\"}");
        Click("GalvoDex/Catalogue/Content/Card 3/Play");
        Assert.Contains("Application.LoadLevel: giza", PlayerLoop.LogLines);
        Assert.True(RenderPlayer.renderPlayer.GetWwwLoadTime() > 0 && RenderPlayer.renderPlayer.GetBundleLoadTime() > 0);
        // saved for offline use with its bundle, then opened from that copy without the internet
        Details(1);
        Click("GalvoDex/DetailsSheet/FunctionsHolder/OfflineSaveButtonDownload");
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "scenes/heart/heart.a3d")));
        // one whose bundle the server lacks is not recorded as saved
        Details(2);
        Click("GalvoDex/DetailsSheet/FunctionsHolder/OfflineSaveButtonDownload");
        Assert.Equal("heart#1001", app.prefs.GetData().offline);
        Assert.True(Find("OfflineSaveButtonDownload").activeSelf);
        app.server.internet.online = false;
        Click("GalvoDex/Catalogue/Content/Card 1/Play");
        Assert.Contains("Application.LoadLevel: heart", PlayerLoop.LogLines);
        Assert.StartsWith("file://", k.downloadManager.downloads.Last().url);

        // a scene whose bundle the server lacks: the failure's details and the load-failed dialog
        Scene.Load("player", "kService.dataFolder=" + Scene.DataFolder, Scene.Offline, "RenderPlayer.baseUrl=" + local + "/galvodex.eu");
        Wait.Until(() => k.service.ready);
        k.service.SendMessageToRenderPlayer("LoadBundle", new object[] { "scenes/volcano", "volcano" });
        Wait.Until(() => k.windowDialogManager.GetWindowDialog(kConstants.WDIALOG_LOAD_FAILED_WINDOW) != null);
        Assert.Contains("scenes/volcano/volcano.a3d", RenderPlayer.renderPlayer.bundleLoadFailedDisplay.details);
        Assert.DoesNotContain(PlayerLoop.LogLines, l => l.Contains("LoadLevel: volcano"));
    }

    [Fact]
    public void ThePayPalShopNeedsALoginAndOnlyTheSuccessUrlCounts()
    {
        Start();
        app.webview.ShowWebViewPayPal(Card(2).container);
        Assert.Contains("Panel Login: general_login_required", PlayerLoop.LogLines);
        Assert.True(app.webviewController.webviewAfterLogin);
        Assert.Null(WebView());
        // after the login it opens in the app (server eu subscribes in the app), the token appended once
        app.manager.galvodexLoginInfo.loginToken = "tok";
        app.webview.WebViewAfterLogin();
        var view = WebView();
        Assert.Equal(Shop, view.url);
        Assert.Equal("PHPSESSID=" + RenderPlayer.renderPlayer.GetSessionID(), view.headers["Cookie"]);
        PlayerLoop.Frames(20);
        Assert.True(view);
        // back on a page under the shop goes back to the shop; the server's unpaid answer is no success
        view.Load("https://127.0.0.1:8080/galvodex.eu/EN/shop.php?cmd=plans");
        PlayerLoop.Frames(20);
        Input.Press(KeyCode.Escape);
        PlayerLoop.Frame();
        Assert.Equal(Shop, view.url);
        Assert.True(view);
        // the success URL: login refreshed (no premium), the waiting item's access asked (refused), the view closed
        view.Load("https://127.0.0.1:8080/galvodex.eu/EN/shop.php?subscription_success=true");
        Wait.Until(() => PlayerLoop.LogLines.Contains("Dialog Access: warning / access_no_access"));
        Assert.Contains("Login refreshed: no premium", PlayerLoop.LogLines);
        Assert.False(view);
        Assert.Equal(SiteType.none, app.webviewController.siteType);
    }

    [Fact]
    public void EulaPrivacyUserSettingsAndTheShopOpenByPlayerMode()
    {
        Start(LoggedIn);
        // Android: the browser
        app.webview.ShowWebViewEula();
        app.webview.ShowWebViewUserSettings();
        app.server.GetActiveServer().inAppSubscribe = false;
        app.webview.ShowWebViewPayPal();
        Assert.Contains("Application.OpenURL: https://127.0.0.1:8080/galvodex.eu/EN/eula", PlayerLoop.LogLines);
        Assert.Contains("Application.OpenURL: https://127.0.0.1:8080/galvodex.eu/EN/user.php?cmd=adatlap&login_token=tok", PlayerLoop.LogLines);
        Assert.Contains("Application.OpenURL: " + Shop, PlayerLoop.LogLines);
        Assert.Null(WebView());
        // back from the browser the login is refreshed, once
        app.login.OnApplicationFocus(true);
        app.login.OnApplicationFocus(true);
        Wait.Until(() => PlayerLoop.LogLines.Contains("Login refreshed: no premium"));
        PlayerLoop.Frames(50);
        Assert.Single(PlayerLoop.LogLines, l => l == "Login refreshed: no premium");
        // iOS: the page built from the template into the app's folder (first heading, text without links) and opened there
        RenderPlayer.renderPlayer.playerMode = RenderPlayerMode.GalvoDex_Ios;
        app.webview.ShowWebViewPrivacy();
        string file = Application.persistentDataPath + "/privacy.html";
        Wait.Until(() => PlayerLoop.LogLines.Contains("WebViewHandler.openURL: " + file));
        Assert.Contains(WebViewHandler.Instance.gameObject, RenderPlayer.renderPlayer.keepTheseObjects);
        Assert.Contains("<body>\n<h1>Privacy Policy</h1>\n<p>Last changed: 1 March 2026</p>\n" +
            "<p>GalvoDex keeps only the data it needs to run your account. See also the eula page.</p>\n" +
            "<p>Questions go to the address on our contact page.</p>\n\n</body>", File.ReadAllText(file));
    }

    [Fact]
    public void PrepareUrlAndTheSuccessUrl()
    {
        Start("GalvoDexFreeViewManager.galvodexLoginInfo={\"loginToken\": \"a b&c\"}");
        var controller = app.webviewController;
        var prepare = typeof(GalvoDexAppWebViewController).GetMethod("PrepareURL", BindingFlags.NonPublic | BindingFlags.Instance);
        Func<string, bool, string> url = (u, token) => (string)prepare.Invoke(controller, new object[] { u, token });
        Assert.Equal("https://www.galvodex.com/EN/eula", url("http://www.galvodex.com/EN/eula", false));
        Assert.Equal("https://a.example/x", url("https://a.example/x", false));
        Assert.Equal("http://devapps.example/x", url("http://devapps.example/x", false));
        Assert.Equal("https://a.example/x?y=1&login_token=a+b%26c", url("http://a.example/x?y=1", true));
        Assert.True(controller.IsPayPalSubscriptionSuccess("https://www.paypal.com/billing/agreements?mode=member"));
        Assert.True(controller.IsPayPalSubscriptionSuccess(Shop + "&subscription_success=true"));
        Assert.False(controller.IsPayPalSubscriptionSuccess("https://www.paypal.com/billing/agreements"));
        Assert.False(controller.IsPayPalSubscriptionSuccess(Shop));
    }

    [Fact]
    public void WebViewEventsCloseItOrShowTheSpecialMainPage()
    {
        Start(LoggedIn);
        // a finished video's message: the view closed, the promotion's items in place of the catalogue's cards
        app.webview.ShowWebViewPayPal();
        var view = WebView();
        view.SendMessage("Message", "uniwebview://action?event=videoFinished&name=videos/promo");
        Wait.Until(() => !view && !app.manager.IsLoading("Special"));
        var cards = Scene.Get<Transform>("GalvoDex/Catalogue/Content").GetComponentsInChildren<GalvoDexAppProject>();
        Assert.Equal(new[] { "The human heart", "Volcano" }, cards.Select(c => c.title.text));
        Assert.True(cards[0].isSpecial);
        Assert.Equal(16, cards[0].mainImage.texture.width);
        Assert.Equal(ViewType.big, app.views.activeView.type);
        // another page: a missing page closes it; the orientation sets its frame; the back key closes it
        app.webview.ShowWebViewOther(new WebviewParameters("http://127.0.0.1:8080/galvodex.eu/EN/missing", null, false, false, false, false, false));
        view = WebView();
        PlayerLoop.Frames(50);
        Assert.False(view);
        app.webview.ShowWebViewOther(new WebviewParameters("http://127.0.0.1:8080/galvodex.eu/EN/eula", null, false, false, false, false, false));
        view = WebView();
        PlayerLoop.Frames(50);
        view.SendMessage("Orientation", "LandscapeLeft");
        Assert.Equal(new Rect(0, 0, Screen.width, Screen.height), view.Frame);
        Input.Press(KeyCode.Escape);
        PlayerLoop.Frame();
        Assert.False(view);
    }
}
