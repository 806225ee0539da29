using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using LitJson;
using UnityEngine;
using WebServerStandIn;
using Xunit;

// Records the scene events and the player messages that the dialogs send.
public class DialogEventProbe : MonoBehaviour
{
    public List<string> events = new List<string>();
    void OnExecuteMenu3D() { events.Add("menu3D"); }
    void OnExecuteRelated(object[] p) { events.Add("related " + ((RelatedStruct)p[0]).id + " " + p[1]); }
    void OnOpenRelatedDialogClosed(object[] p) { events.Add("relatedClosed " + p[0]); }
    void OnHasAccessToScene(object[] p) { events.Add("hasAccess " + string.Join(",", p)); }
    void LoadBundle(object[] p) { events.Add("loadBundle " + p[1]); }
    void DoQuitScreen() { events.Add("quitScreen"); }
}

public class DialogTests
{
    static readonly string Root = Path.GetFullPath(Path.Combine(Views.FindFile("player"), "../../../.."));

    // The test's own access server: answers the access API paths with Answer(path) (null: 404, "500": a server error).
    static Func<string, string> Answer = path => null;
    static readonly List<string> Requests = new List<string>();
    static readonly string Base = Serve();

    static string Serve()
    {
        int port = WebServer.FreePort();
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        new Thread(() =>
        {
            while (true)
            {
                var c = listener.GetContext();
                string path = c.Request.Url.AbsolutePath, body = Answer(path);
                lock (Requests) Requests.Add(path + c.Request.Url.Query);
                c.Response.StatusCode = body == null ? 404 : body == "500" ? 500 : 200;
                var bytes = Encoding.UTF8.GetBytes(body ?? "not found");
                c.Response.OutputStream.Write(bytes, 0, bytes.Length);
                c.Response.Close();
            }
        }) { IsBackground = true }.Start();
        return "http://127.0.0.1:" + port;
    }

    static kWindowDialogManager Dm { get { return k.windowDialogManager; } }
    static DialogEventProbe Probe { get { return Scene.Get<DialogEventProbe>("RenderPlayer"); } }

    // The player view until its data is in; online with the test's server, which grants the open event.
    static void Start(bool online, params string[] settings)
    {
        RenderPlayerSelfUpdater.updateChecked = false;
        Answer = path => path.EndsWith("log_open_event") ? "{\"ret\":true}" : null;
        lock (Requests) Requests.Clear();
        Screen.width = 1280; Screen.height = 720; Screen.dpi = 96f;
        var all = new List<string> { "kService.dataFolder=" + Scene.DataFolder, "RenderPlayer.mwid=m1" };
        all.Add(online ? "RenderPlayer.baseUrl=" + Base : Scene.Offline);
        Scene.Load("player", all.Concat(settings).ToArray());
        PlayerLoop.FindPath("RenderPlayer", true).AddComponent<DialogEventProbe>();
        Until(() => k.service.ready);
        PlayerLoop.Frames(2);
    }

    static void Until(Func<bool> done)
    {
        for (var end = DateTime.Now.AddSeconds(10); !done() && DateTime.Now < end; Thread.Sleep(2)) { WWW.WaitForPending(50); PlayerLoop.Frame(); }
        Assert.True(done());
        PlayerLoop.Frame(); // a window made this frame draws from the next
    }

    // Runs the coroutine (on the access manager) to its end.
    static void Run(System.Collections.IEnumerator routine)
    {
        bool done = false;
        k.galvoDexSceneAccessManager.StartCoroutine(Then(routine, () => done = true));
        Until(() => done);
    }

    static System.Collections.IEnumerator Then(System.Collections.IEnumerator routine, Action after)
    {
        yield return k.galvoDexSceneAccessManager.StartCoroutine(routine);
        after();
    }

    static kWindowDialog Dialog(string id) { return Dm.GetWindowDialog(id); }
    static bool Shown(string id) { var d = Dialog(id); return d != null && d.enabled; }
    static void Press(string id, string button) { Dm.ProcessButtonPress(Dialog(id), button); PlayerLoop.Frames(2); }
    static bool Logged(string line) { return PlayerLoop.LogLines.Contains(line); }

    static void Click(string text)
    {
        var control = GUIHost.Controls.Last(c => c.Owner == "kWindowDialog" && c.Kind == "Button" && c.Text.Trim('"') == text);
        GUIHost.Click(control.Rect.center);
        PlayerLoop.Frames(2);
    }

    static string[] Texts() { return GUIHost.Controls.Where(c => c.Owner == "kWindowDialog").Select(c => c.Text.Trim('"')).ToArray(); }

    static string[] Payloads(string api)
    {
        lock (Requests) return Requests.Where(r => r.Contains(api)).Select(r => Encoding.UTF8.GetString(Convert.FromBase64String(r.Substring(r.IndexOf('?') + 1)))).ToArray();
    }

    [Fact]
    public void EscapeAsksToQuitAndYesQuits()
    {
        Start(false);
        Input.Press(KeyCode.Escape);
        PlayerLoop.Frames(2);
        Assert.Equal(new[] { "Kilépés", "Ki szeretne lépni?", "Igen", "Nem" }, Texts());
        Click("Nem");
        Assert.Empty(Texts());
        Assert.DoesNotContain("Application.Quit", PlayerLoop.LogLines);

        // a quit screen in the scene takes the quitting over
        var quitScreen = new GameObject(kConstants.QUIT_SCREEN_OBJECT).AddComponent<DialogEventProbe>();
        Input.Press(KeyCode.Escape);
        PlayerLoop.Frames(2);
        Click("Igen");
        Assert.Equal(new[] { "quitScreen" }, quitScreen.events);
        UnityEngine.Object.DestroyImmediate(quitScreen.gameObject);

        Input.Press(KeyCode.Escape);
        PlayerLoop.Frames(2);
        Assert.Single(Scene.Get<kWindowDialogManager>("Dialogs").GetComponents<kWindowDialog>());
        Click("Igen");
        Assert.True(Logged("RenderPlayer: quit to app (QuitDialogWindowYes)"));
        Assert.True(Logged("Application.Quit"));
    }

    [Fact]
    public void DialogsAreMadeOnFirstUseWithTheLanguagesTextsRetextedOnALanguageChange()
    {
        Start(false);
        Dm.ShowGalvodexOpenPremiumContentDialog(new object[] { null, "giza" }, 3, "http://127.0.0.1/shop", SceneOpenMode.Default, "L1");
        var premium = Dialog(kConstants.WDIALOG_GALVODEX_OPEN_PREMIUM);
        Assert.Equal("Ez prémium tartalom. Ezen a héten még 3 ilyet nyithat meg ingyen.", premium.GetDialogMsg());
        Dm.ShowGalvodexOpenPremiumContentDialog(new object[] { null, "giza" }, 2, "http://127.0.0.1/shop", SceneOpenMode.Default, "L2");
        Assert.Same(premium, Dialog(kConstants.WDIALOG_GALVODEX_OPEN_PREMIUM));
        Assert.Equal("L2", premium.GetLexikonId());
        Dm.ShowGalvodexFreeLimitReachedDialog("2026-12-14", "http://127.0.0.1/shop", "L3");
        Assert.Contains("A keret 2026-12-14 napon újul meg.", Dialog(kConstants.WDIALOG_GALVODEX_FREE_LIMIT_REACHED).GetDialogMsg());
        Dm.ShowCommonUpdateDialog();
        Assert.True(premium.enabled && Shown(kConstants.WDIALOG_COMMON_UPDATE));
        Assert.Equal(3, Scene.Get<kWindowDialogManager>("Dialogs").GetComponents<kWindowDialog>().Length);
        Assert.Equal(3, k.windowManager.windows.Length);
        PlayerLoop.Frame();
        Assert.Contains("Új verzió érhető el.", Texts());

        kData.language.service = JsonMapper.ToObject(File.ReadAllText(Path.Combine(Scene.DataFolder, "en", "service.json")));
        k.events.DoCustomEvent("OnLanguageChanged", new object[0]);
        Assert.Equal("This is premium content. You can open 2 more this week for free.", premium.GetDialogMsg());
        PlayerLoop.Frame();
        Assert.Contains("A new version is available.", Texts());

        kData.language.service = JsonMapper.ToObject("{\"windows\":{}}");
        Dm.ShowBigScreenDialog();
        Assert.Equal("...", Dialog(kConstants.WDIALOG_BIG_SCREEN).GetDialogMsg());
        Assert.True(Logged("Error: " + kLogMessages.ERR_DATA_MISSINGKEY_SERVICE_LANG + " - windows/bigScreenDialog"));
    }

    [Fact]
    public void ButtonsGoToTheirActions()
    {
        Start(false, "RenderPlayer.playerMode=Unset");
        var probe = Probe;
        kService.fromMenu3D = true;
        Dm.ShowBackToMenu3DWindowDialog();
        Press(kConstants.WDIALOG_BACK_TO_MENU3D_WINDOW, kConstants.WDIALOG_YESBUTTON);
        Assert.False(kService.fromMenu3D);
        Dm.ShowNavigateToMenu3DDialog();
        Press(kConstants.WDIALOG_NAVIGATE_TO_MENU3D_WINDOW, kConstants.WDIALOG_NOBUTTON);
        Assert.False(Shown(kConstants.WDIALOG_NAVIGATE_TO_MENU3D_WINDOW));

        // a related scene without the access API opens at its start button; closing the dialog turns the related button off
        k.galvoDexSceneAccessManager.SetUsingGalvodexApi(false);
        var relatedButton = k.controlButtons.GetButton("related");
        relatedButton.SetState(true);
        Dm.ShowOpenRelatedDialog(new RelatedStruct("volcano"), "intro");
        Press(kConstants.WDIALOG_OPEN_RELATED, kConstants.WDIALOG_YESBUTTON);
        Assert.False(relatedButton.state);
        Dm.ShowOpenRelatedDialog(new RelatedStruct("giza"));
        Press(kConstants.WDIALOG_OPEN_RELATED, kConstants.WDIALOG_CANCELBUTTON);
        Assert.True(Shown(kConstants.WDIALOG_OPEN_RELATED));
        Press(kConstants.WDIALOG_OPEN_RELATED, kConstants.WDIALOG_NOBUTTON);

        // "open anyway" in the premium dialog goes on as the opening was asked
        var related = new RelatedStruct("heart");
        Dm.ShowGalvodexOpenPremiumContentDialog(new object[] { related, "quiz" }, 2, "http://127.0.0.1/shop", SceneOpenMode.Related);
        Press(kConstants.WDIALOG_GALVODEX_OPEN_PREMIUM, kConstants.WDIALOG_NOBUTTON);
        Dm.ShowGalvodexOpenPremiumContentDialog(new object[] { null, "giza" }, 2, "http://127.0.0.1/shop", SceneOpenMode.Default);
        Press(kConstants.WDIALOG_GALVODEX_OPEN_PREMIUM, kConstants.WDIALOG_NOBUTTON);
        Dm.ShowGalvodexOpenPremiumContentDialog(new object[] { "main", "sub", "giza" }, 2, "http://127.0.0.1/shop", SceneOpenMode.FromMenu3D);
        Press(kConstants.WDIALOG_GALVODEX_OPEN_PREMIUM, kConstants.WDIALOG_NOBUTTON);
        Dm.ShowGalvodexOpenPremiumContentDialog(new object[1], 2, "http://127.0.0.1/shop", SceneOpenMode.Menu3D);
        Press(kConstants.WDIALOG_GALVODEX_OPEN_PREMIUM, kConstants.WDIALOG_NOBUTTON);
        Assert.True(Shown(kConstants.WDIALOG_NAVIGATE_TO_MENU3D_WINDOW));
        Assert.Equal(new[] { "menu3D", "related volcano intro", "relatedClosed volcano", "relatedClosed giza", "related heart quiz", "loadBundle giza", "hasAccess main,sub,giza" }, probe.events);

        // on the desktop the shop, login and registration pages open in the browser
        Dm.ShowGalvodexOpenPremiumContentDialog(new object[] { null, "giza" }, 2, "http://127.0.0.1/shop", SceneOpenMode.Default);
        Press(kConstants.WDIALOG_GALVODEX_OPEN_PREMIUM, kConstants.WDIALOG_YESBUTTON);
        Assert.False(Shown(kConstants.WDIALOG_GALVODEX_OPEN_PREMIUM));
        Dm.ShowGalvodexFreeLimitReachedDialog("2026-12-14", "http://127.0.0.1/shop2");
        Press(kConstants.WDIALOG_GALVODEX_FREE_LIMIT_REACHED, kConstants.WDIALOG_YESBUTTON);
        Dm.ShowGalvodexRegisterNewAccountDialog(new object[] { null, "giza" }, SceneOpenMode.Default);
        Press(kConstants.WDIALOG_GALVODEX_REGISTER_ACCOUNT, kConstants.WDIALOG_NOBUTTON);
        Dm.ShowUnknownErrorContactDialog();
        Press(kConstants.WDIALOG_UNKNOWN_ERROR_CONTACT, kConstants.WDIALOG_YESBUTTON);
        Assert.Equal(new[] { "http://127.0.0.1/shop", "http://127.0.0.1/shop2", "/user.php?cmd=register_main",
            "mailto:info@example.com?subject=3D%3A%20Politikai%20%C3%A9s%20gazdas%C3%A1gi%20t%C3%B6m%C3%B6r%C3%BCl%C3%A9sek%20-%20Error%20code%3A%20%23001130" },
            PlayerLoop.LogLines.Where(l => l.StartsWith("Application.OpenURL: ")).Select(l => l.Substring(21)));

        // the narration dialog goes when a control button is clicked
        Dm.ShowNarrationLoadingDialog(new GameObject("Narration").AddComponent<kAnimationPlayer>());
        k.controlBar.ClickOnButton("europe");
        Assert.False(Shown(kConstants.WDIALOG_NARRATION_LOADING_WINDOW));

        Dm.ShowLoadFailedDialog();
        Press(kConstants.WDIALOG_LOAD_FAILED_WINDOW, kConstants.WDIALOG_YESBUTTON);
        Assert.True(RenderPlayer.renderPlayer.bundleLoadFailedDisplay.showDetails);
        Press(kConstants.WDIALOG_LOAD_FAILED_WINDOW, kConstants.WDIALOG_NOBUTTON);
        Assert.True(Logged("RenderPlayer: quit to app (ToolBarExitButton)"));

        // update: yes opens the updater's page and quits
        RenderPlayerSelfUpdater.updaterURL = "http://127.0.0.1/download.html";
        Dm.ShowCommonUpdateDialog();
        Press(kConstants.WDIALOG_COMMON_UPDATE, kConstants.WDIALOG_YESBUTTON);
        Assert.True(Logged("Application.OpenURL: http://127.0.0.1/download.html"));
        Assert.True(Logged("RenderPlayer: quit to app (QuitDialogWindowYes)"));

        // the big screen student licence: only cancel answers, and it quits at once
        Dm.ShowBigScreenStudentDialog();
        Press(kConstants.WDIALOG_BIG_SCREEN_STUDENT, kConstants.WDIALOG_YESBUTTON);
        Assert.True(Shown(kConstants.WDIALOG_BIG_SCREEN_STUDENT));
        Assert.Equal(ServiceQuitAction.ExternalApplicationQuitEvent, k.service.quitAction);
        Press(kConstants.WDIALOG_BIG_SCREEN_STUDENT, kConstants.WDIALOG_CANCELBUTTON);
        Assert.Equal(ServiceQuitAction.QuitImmediatelly, k.service.quitAction);
        Assert.Contains("Application.Quit", PlayerLoop.LogLines);
    }

    [Fact]
    public void OnMobileTheShopAndLoginGoBackToTheAppWithTheScenesLexikonId()
    {
        Start(false);
        Dm.ShowGalvodexFreeLimitReachedDialog("2026-12-14", "http://127.0.0.1/shop", "L1");
        Press(kConstants.WDIALOG_GALVODEX_FREE_LIMIT_REACHED, kConstants.WDIALOG_NOBUTTON);
        Assert.False(Shown(kConstants.WDIALOG_GALVODEX_FREE_LIMIT_REACHED));
        Dm.ShowGalvodexFreeLimitReachedDialog("2026-12-14", "http://127.0.0.1/shop", "L2");
        Press(kConstants.WDIALOG_GALVODEX_FREE_LIMIT_REACHED, kConstants.WDIALOG_YESBUTTON);
        Dm.ShowGalvodexRegisterNewAccountDialog(new object[] { null, "giza" }, SceneOpenMode.Default, "L3");
        Press(kConstants.WDIALOG_GALVODEX_REGISTER_ACCOUNT, kConstants.WDIALOG_CANCELBUTTON);
        Press(kConstants.WDIALOG_GALVODEX_REGISTER_ACCOUNT, kConstants.WDIALOG_YESBUTTON);
        Dm.ShowGalvodexRegisterNewAccountDialog(new object[] { null, "giza" }, SceneOpenMode.Default, "L4");
        Press(kConstants.WDIALOG_GALVODEX_REGISTER_ACCOUNT, kConstants.WDIALOG_NOBUTTON);
        Assert.Equal(new[] { "AppCallback PURCHASE és L2", "AppCallback LOGIN és L3", "AppCallback REGISTRATION és L4" },
            PlayerLoop.LogLines.Where(l => l.StartsWith("AppCallback")));
        Assert.Equal(3, PlayerLoop.LogLines.Count(l => l == "RenderPlayer: quit to app (ToolBarExitButton)"));
        Assert.DoesNotContain(PlayerLoop.LogLines, l => l.StartsWith("Application.OpenURL"));
    }

    [Fact]
    public void ARelatedSceneIsOpenedOnlyAfterTheAccessCheckWhoseAnswerPicksTheDialog()
    {
        Start(true);
        string access = null;
        Answer = path => path.EndsWith("log_open_event") ? "{\"ret\":true}" : path.EndsWith("scene_access") ? access : null;
        Func<string, string> ask = (answer) =>
        {
            access = answer;
            Dm.HideAllDialogs();
            Dm.ShowOpenRelatedDialog(new RelatedStruct("volcano#2"), "quiz");
            Press(kConstants.WDIALOG_OPEN_RELATED, kConstants.WDIALOG_YESBUTTON);
            string[] ids = { kConstants.WDIALOG_GALVODEX_REGISTER_ACCOUNT, kConstants.WDIALOG_GALVODEX_FREE_LIMIT_REACHED, kConstants.WDIALOG_GALVODEX_OPEN_PREMIUM };
            Until(() => ids.Any(Shown));
            return ids.First(Shown);
        };
        Assert.Equal(kConstants.WDIALOG_GALVODEX_REGISTER_ACCOUNT, ask("{\"valid\":false,\"access\":{\"reason\":\"no_access\"}}"));
        Assert.Equal("{\"session_id\":\"\",\"scene_id\":\"volcano\"}", Payloads("scene_access").Last());
        Assert.Equal(kConstants.WDIALOG_GALVODEX_REGISTER_ACCOUNT, ask("<html>busy</html>"));
        Assert.Equal(kConstants.WDIALOG_GALVODEX_REGISTER_ACCOUNT, ask("500"));
        Assert.True(Logged("Hiba történt a hozzáférési adatok letöltése közben."));
        Assert.Equal(kConstants.WDIALOG_GALVODEX_FREE_LIMIT_REACHED, ask("{\"valid\":false,\"access\":{\"reason\":\"demo_limit_reached\"},\"weekly_limit\":{\"reset_date\":\"2026-12-14\"}}"));
        Assert.Contains("2026-12-14", Dialog(kConstants.WDIALOG_GALVODEX_FREE_LIMIT_REACHED).GetDialogMsg());
        Assert.Equal(kConstants.WDIALOG_GALVODEX_FREE_LIMIT_REACHED, ask("{\"valid\":true,\"access\":{\"reason\":\"session\"},\"weekly_limit\":{\"remaining\":0}}"));
        Assert.Equal(kConstants.WDIALOG_GALVODEX_OPEN_PREMIUM, ask("{\"valid\":true,\"access\":{\"reason\":\"force\"},\"weekly_limit\":{\"remaining\":2,\"shop_link\":\"http://127.0.0.1/shop\"},\"lexikon_id\":\"L9\"}"));
        Assert.Contains("még 2 ilyet", Dialog(kConstants.WDIALOG_GALVODEX_OPEN_PREMIUM).GetDialogMsg());
        Assert.Equal("L9", Dialog(kConstants.WDIALOG_GALVODEX_OPEN_PREMIUM).GetLexikonId());
        Assert.DoesNotContain(Probe.events, e => e.StartsWith("related "));

        // a bundle without a scene id, and the 3D menu, are asked about too
        access = "{\"valid\":false}";
        Dm.HideAllDialogs();
        RenderPlayer.renderPlayer.SendMessage("CheckAccessAndLoadBundle", new object[] { null, null });
        Until(() => Shown(kConstants.WDIALOG_GALVODEX_REGISTER_ACCOUNT));
        Dm.HideAllDialogs();
        k.galvoDexSceneAccessManager.StartCoroutine(k.galvoDexSceneAccessManager.RequestOpen3DMenu(new object[1]));
        Until(() => Shown(kConstants.WDIALOG_GALVODEX_REGISTER_ACCOUNT));
        Assert.Equal("{\"session_id\":\"\",\"scene_id\":\"3dmenu\"}", Payloads("scene_access").Last());
        Assert.DoesNotContain(PlayerLoop.LogLines, l => l.StartsWith("Exception"));
        Assert.DoesNotContain(Probe.events, e => e.StartsWith("loadBundle"));
    }

    [Fact]
    public void ARefusedLoginIsAskedAgainWhenTheAppRegainsFocus()
    {
        Start(true, "RenderPlayer.playerMode=Unset");
        Answer = path => path.EndsWith("log_open_event") ? "{\"ret\":true}" : path.EndsWith("scene_access") ? "{\"valid\":false}" : null;
        Dm.ShowOpenRelatedDialog(new RelatedStruct("volcano"));
        Press(kConstants.WDIALOG_OPEN_RELATED, kConstants.WDIALOG_YESBUTTON);
        Until(() => Shown(kConstants.WDIALOG_GALVODEX_REGISTER_ACCOUNT));
        Click("Bejelentkezés");
        Assert.False(Shown(kConstants.WDIALOG_GALVODEX_REGISTER_ACCOUNT));
        Assert.True(Logged("Application.OpenURL: " + Base + "/user.php?cmd=login"));

        Dm.OnApplicationFocus(true);
        Until(() => Shown(kConstants.WDIALOG_GALVODEX_REGISTER_ACCOUNT));
        Assert.Equal(2, Payloads("scene_access").Length);
        Click("X");
        Dm.OnApplicationFocus(true);
        PlayerLoop.Frames(5);
        Assert.Equal(2, Payloads("scene_access").Length);
        Assert.False(Shown(kConstants.WDIALOG_GALVODEX_REGISTER_ACCOUNT));
    }

    [Fact]
    public void TheOpenEventEnforcesTheLicence()
    {
        // the server stand-in refuses: access forbidden, the app stops; any button quits at once
        var server = WebServer.FreePort();
        WebServer.Start(Path.Combine(Root, "001_Assets", "data", "server"), server);
        Scene.Load("player", "kService.dataFolder=" + Scene.DataFolder, "RenderPlayer.baseUrl=http://127.0.0.1:" + server, "RenderPlayer.mwid=m1");
        Until(() => Shown(kConstants.WDIALOG_ACCESS_FORBIDDEN));
        Until(() => Time.timeScale == 0f);
        Press(kConstants.WDIALOG_ACCESS_FORBIDDEN, kConstants.WDIALOG_YESBUTTON);
        Assert.True(Logged("Application.Quit"));

        // answers that are not JSON are tried again, then forbidden
        Start(true);
        Until(() => Payloads("log_open_event").Length == 1);
        Assert.Equal("{\"mwid\":\"m1\",\"scene_id\":\"politikai-gazdasagi-tomorulesek\"}", Payloads("log_open_event")[0]);
        Assert.False(Shown(kConstants.WDIALOG_ACCESS_FORBIDDEN));
        string open = "<html>";
        Answer = path => open;
        var am = k.galvoDexSceneAccessManager;
        Run(am.LogOpenEvent());
        Assert.True(Shown(kConstants.WDIALOG_ACCESS_FORBIDDEN));
        Assert.Equal(1 + kConstants.GALVODEX_LOG_OPEN_EVENT_RETRY_COUNT, Payloads("log_open_event").Length);

        // on a big screen only a teacher's licence goes without a dialog
        Func<string, string, string> bigScreen = (premiumType, reason) =>
        {
            open = "{\"ret\":true,\"access\":{\"premium_type\":\"" + premiumType + "\",\"reason\":\"" + reason + "\"}}";
            Dm.HideAllDialogs();
            Run(am.LogOpenEvent());
            return string.Join(",", new[] { kConstants.WDIALOG_BIG_SCREEN_STUDENT, kConstants.WDIALOG_BIG_SCREEN_BOOK_LICENCE, kConstants.WDIALOG_BIG_SCREEN_FREE_USER }.Where(Shown));
        };
        Assert.Equal("", bigScreen("student_premium", "force"));
        Screen.width = 1920; Screen.height = 1080; Screen.dpi = 40f;
        try
        {
            Assert.Equal(kConstants.WDIALOG_BIG_SCREEN_STUDENT, bigScreen("student_premium", "force"));
            Assert.Equal(kConstants.WDIALOG_BIG_SCREEN_BOOK_LICENCE, bigScreen("", "book_licence"));
            Assert.Equal(kConstants.WDIALOG_BIG_SCREEN_FREE_USER, bigScreen("", "session"));
            Assert.Equal("", bigScreen("teacher_premium", "force"));
            Assert.Equal("", bigScreen("", "demo"));
        }
        finally { Screen.width = 1280; Screen.height = 720; Screen.dpi = 96f; }
        Press(kConstants.WDIALOG_BIG_SCREEN_FREE_USER, kConstants.WDIALOG_NOBUTTON);
        Assert.Contains("Application.Quit", PlayerLoop.LogLines);

        // in the scene's own offline mode nothing is asked
        Start(false);
        Assert.DoesNotContain(k.downloadManager.downloads, d => d.url.Contains("log_open_event"));
    }

    [Fact]
    public void APlainStartWithNoServerEndsInTheForbiddenDialogWithTheSceneHeld()
    {
        Scene.Load("player", "kService.dataFolder=" + Scene.DataFolder);
        Until(() => Shown(kConstants.WDIALOG_ACCESS_FORBIDDEN));
        Until(() => Time.timeScale == 0f);
        Assert.Equal(kConstants.GALVODEX_LOG_OPEN_EVENT_RETRY_COUNT, k.downloadManager.downloads.Count(d => d.url.Contains("log_open_event")));
    }

    [Fact]
    public void AnUpdateFoundShowsTheCommonUpdateDialog()
    {
        RenderPlayerSelfUpdater.updateChecked = false;
        var server = WebServer.FreePort();
        WebServer.Start(Path.Combine(Root, "001_Assets", "data", "server"), server);
        Scene.Load("player", "kService.dataFolder=" + Scene.DataFolder, "RenderPlayer.baseUrl=http://127.0.0.1:" + server, "RenderPlayer.mwid=m1");
        Until(() => Shown(kConstants.WDIALOG_COMMON_UPDATE));
        Assert.Equal("Frissítés érhető el", Texts()[Array.IndexOf(Texts(), "Új verzió érhető el.") - 1]);
    }

    [Fact]
    public void UrlsOutsideTheApiAreExcluded()
    {
        Assert.True(GalvoDexSceneAccessManager.IsUrlExcluded("ftp://127.0.0.1/a"));
        Assert.True(GalvoDexSceneAccessManager.IsUrlExcluded("https://learningportal.example/scene"));
        Assert.True(GalvoDexSceneAccessManager.IsUrlExcluded("http://www.learningportal.example/scene"));
        Assert.False(GalvoDexSceneAccessManager.IsUrlExcluded("http://127.0.0.1/scene"));
    }
}
