using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GalvoDexAppTests
{
    // The server stand-in serving the app's data; the view's servers (127.0.0.1:8080) are sent to it.
    static readonly int port = StartServer(Path.Combine(ProjectDir(), "001_Assets", "data", "server"));

    static string ProjectDir()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!Directory.Exists(Path.Combine(dir.FullName, "001_Assets"))) dir = dir.Parent;
        return dir.FullName;
    }

    static int StartServer(string folder)
    {
        int p = WebServerStandIn.WebServer.FreePort();
        WebServerStandIn.WebServer.Start(folder, p);
        return p;
    }

    static void Start(int serverPort, params string[] settings)
    {
        PlayerPrefs.DeleteAll();
        Application.persistentDataPath = Scene.TempFolder();
        Scene.Load("galvodex", new[] { "UnityEngine.WWW.redirect=http://127.0.0.1:8080=http://127.0.0.1:" + serverPort }.Concat(settings).ToArray());
    }

    static void Start(params string[] settings) { Start(port, settings); }
    static readonly int Dead = WebServerStandIn.WebServer.FreePort();   // nothing listens there

    static GalvoDexAppProject Card(int n) { return Scene.Get<GalvoDexAppProject>("GalvoDex/Catalogue/Content/Card " + n); }
    static GameObject Find(string path) { return PlayerLoop.FindPath(path, true); }
    static void Click(string path) { Find(path).GetComponent<Button>().onClick.Invoke(); PlayerLoop.Frames(100); }

    [Fact]
    public void StartFillsTheRegistryPicksTheServersAndShowsTheCards()
    {
        Start();
        Assert.Same(Scene.Get<GalvoDexAppServer>("GalvoDex"), app.server);
        Wait.Started();
        Assert.Equal("eu", app.server.GetActiveServer().id);
        Assert.Equal("eu", app.prefs.GetData().serverId);
        // mw_config names the core "local": the eu server; its neighbour hu does not answer and is not chosen
        Assert.Equal("eu", app.server.GetDownloadServer().id);
        Assert.Contains("Checking server neighbour: hu", PlayerLoop.LogLines);
        Assert.True(app.server.internet.online && app.server.internet.IsWifi());
        Assert.False(app.manager.IsLoading());
        // the cards: texts (cut to their frames), icons, gift badge, played and favourite state
        Assert.Equal("The human heart", Card(1).title.text);
        Assert.Equal("The chambers, valves and vessels of the heart, and how bl...", Card(1).description.text);
        Assert.Equal(4, Card(1).mainImage.texture.width);
        Assert.True(Card(1).giftImage.activeSelf);
        Assert.False(Card(2).giftImage.activeSelf);
        Assert.True(Card(2).play.activeSelf && !Card(2).played.activeSelf);
        Assert.Equal(new Color32(164, 164, 164, 255), (Color32)Card(2).favImage.color);
    }

    [Fact]
    public void ServerLookupAndUrls()
    {
        Start("GalvoDexAppServer.servers=[{\"id\": \"eu\", \"coreID\": \"eu\", \"serverPrefix\": \"a.\", \"serverPostfix\": \"eu\"}, " +
            "{\"id\": \"hu\", \"coreID\": \"core\", \"serverActive\": true, \"useWWW\": true, \"serverPostfix\": \"hu\"}, " +
            "{\"id\": \"com\", \"serverActive\": true, \"serverPostfix\": \"com\"}]");
        var server = app.server;
        Assert.Equal("com", server.GetServer("com").id);
        Assert.Equal("hu", server.GetServer("eu").id);                // inactive: the first active one
        Assert.Equal("hu", server.GetServer("none").id);
        Assert.Equal("hu", server.GetServerByCoreID("core").id);
        Assert.Null(server.GetServerByCoreID("other"));
        app.manager.serverLock = "com";
        Assert.Equal("com", server.GetServer("hu").id);               // the lock wins
        app.manager.serverLock = "eu";
        Assert.Equal("hu", server.GetServer("com").id);               // a lock on an inactive server
        Assert.Contains(PlayerLoop.LogLines, l => l.Contains("ServerLock nem aktiv"));
        app.manager.serverLock = "";
        foreach (var s in server.servers) s.serverActive = false;
        Assert.Null(server.GetServer("hu"));
        foreach (var s in server.servers) s.serverActive = true;

        server.ServerLock("hu");
        Assert.Equal("hu", server.GetActiveServer().id);
        Assert.Equal("hu", app.prefs.GetData().serverId);
        Assert.Equal("http://www.galvodex.hu", server.CreateUrl());
        Assert.Equal("http://a.galvodex.eu", server.CreateUrlForServer(server.GetServer("eu")));
        server.SetDownloadServer(server.GetServer("com"));
        Assert.Equal("http://galvodex.com", server.CreateUrl(true));
        server.useDownloadServerGlobal = false;
        Assert.Equal("http://www.galvodex.hu", server.CreateUrl(true));
        server.forcedCoreID = "eu";
        Assert.Equal("http://a.galvodex.eu", server.CreateUrl(true, true));
    }

    [Fact]
    public void AFasterNeighbourBecomesTheDownloadServerAndAFailedOneDoesNot()
    {
        // mw_config names the core "local": a server that does not answer its ping, measured before as 10 s
        Start("GalvoDexAppServer.servers=[{\"id\": \"eu\", \"serverActive\": true, \"serverPrefix\": \"127.0.0.1:8080/\", \"serverPostfix\": \"eu\"}, " +
            "{\"id\": \"far\", \"coreID\": \"local\", \"serverActive\": true, \"serverPrefix\": \"127.0.0.1:" + Dead + "/\", \"serverPostfix\": \"far\", \"neighbour\": [\"dead\", \"eu\"], \"responseTime\": 10}, " +
            "{\"id\": \"dead\", \"serverActive\": true, \"serverPrefix\": \"127.0.0.1:" + Dead + "/\", \"serverPostfix\": \"dead\"}]");
        Wait.Until(() => PlayerLoop.LogLines.Contains("Setting download server to: eu"));
        Assert.Contains("Checking server neighbour: dead", PlayerLoop.LogLines);
        Assert.DoesNotContain("Setting download server to: dead", PlayerLoop.LogLines);
        Assert.Contains("Setting download server to: eu", PlayerLoop.LogLines);
        Assert.Equal("eu", app.server.GetDownloadServer().id);
    }

    [Fact]
    public void WithoutInternetTheStartDialogAsksAndItsAnswers()
    {
        Start(Dead);
        Wait.Started();
        Assert.False(app.server.internet.online);
        Assert.Contains("Nem sikerült core id-t szerezni.", PlayerLoop.LogLines);   // no core id: no download server
        Assert.Equal("http://127.0.0.1:8080/galvodex.eu", app.server.CreateUrl(true));
        Assert.Equal("There is no internet connection. Go on without it? Only the items saved for offline use can be opened.", Scene.Get<Text>("GalvoDex/Dialog/Message").text);
        Find("GalvoDex/Dialog").GetComponent<GalvoDexAppDialogEntity>().MessageReceiver("Dismiss");   // the back key
        Assert.True(app.server.internet.unlimitedDataUsage);
        app.server.internet.unlimitedDataUsage = false;
        app.server.ShowNetDialog();
        PlayerLoop.Frame();
        Click("GalvoDex/Dialog/Buttons/Net Yes");
        Assert.True(app.server.internet.unlimitedDataUsage);
        Assert.Null(Find("GalvoDex/Dialog"));
        app.server.ShowNetDialog();
        PlayerLoop.Frame();
        Click("GalvoDex/Dialog/Buttons/Net Back");
        Assert.Contains("Application.Quit", PlayerLoop.LogLines);
    }

    [Fact]
    public void UpdateCheckShowsItsDialogsAndOpensTheStore()
    {
        Start();
        Wait.Started();
        Assert.True(app.server.GetHasUpdate() && !app.server.GetHasCriticalUpdate());
        Assert.True(Find("GalvoDex/UpdateCommon").activeSelf && !Find("GalvoDex/UpdateCritical").activeSelf);
        Click("GalvoDex/UpdateCommon/Update");
        Assert.Contains("Application.OpenURL: market://details?id=com.example.galvodex", PlayerLoop.LogLines);
        Click("GalvoDex/UpdateCommon/Later");
        Assert.False(Find("GalvoDex/UpdateCommon").activeSelf);

        var folder = Scene.TempFolder();
        var file = Path.Combine(folder, "galvodex.eu", "elnono3D", "service_ng", "install", "update", "version.txt");
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, "{\"GalvoDex\":{\"Android\":{\"latest_version\":130,\"critical\":true,\"updater_url\":\"market://x\"}}}");
        Start(StartServer(folder));
        Wait.Started();
        Assert.True(app.server.GetHasCriticalUpdate() && Find("GalvoDex/UpdateCritical").activeSelf);
        Click("GalvoDex/UpdateCritical/Quit");
        Assert.Contains("Application.Quit", PlayerLoop.LogLines);

        Start(StartServer(folder), "RenderPlayer.buildNumber=130");
        Wait.Started();
        Assert.False(app.server.GetHasUpdate() || Find("GalvoDex/UpdateCritical").activeSelf);
    }

    [Fact]
    public void PlayAsksTheServerForAccessAndOpensOnlyMozItemsDirectly()
    {
        Start();
        Wait.Started();
        Click("GalvoDex/Catalogue/Content/Card 1/Play");
        // the server stand-in refuses: the refusal dialog, nothing opens, the loading ends
        Assert.Equal("You have no access to this scene. Sign in with a premium account to open it.", Scene.Get<Text>("GalvoDex/Dialog/Message").text);
        Assert.DoesNotContain(PlayerLoop.LogLines, l => l.StartsWith("Load3D"));
        Assert.False(app.manager.IsLoading());
        Click("GalvoDex/Dialog/Buttons/Access Ok");
        Assert.Null(Find("GalvoDex/Dialog"));

        Click("GalvoDex/Catalogue/Content/Card 3/Play");
        Assert.Contains("Load3D: giza#1003", PlayerLoop.LogLines);
        Assert.Equal("giza#1003", app.prefs.GetData().played);
        Card(3).SetPlayed();
        Assert.True(Card(3).played.activeSelf && !Card(3).play.activeSelf);
    }

    [Fact]
    public void OnMobileDataPlayAsksFirst()
    {
        Start("GalvoDexAppServer.simulateCarrierNetwork=true");
        Wait.Started();
        Assert.True(app.server.internet.IsMobile() && !app.server.internet.IsMobileAndPlay());
        Click("GalvoDex/Catalogue/Content/Card 2/Play");
        Assert.Equal("You are on mobile data. Downloading the scene may cost you. Do you want to go on?", Scene.Get<Text>("GalvoDex/Dialog/Message").text);
        Assert.Equal(new[] { "Warning", "Yes", "No" }, new[] { "Title", "Buttons/Net Yes", "Buttons/Net No" }.Select(p => Find("GalvoDex/Dialog/" + p).GetComponentInChildren<Text>().text));
        Assert.False(app.manager.IsLoading("Play"));
        Click("GalvoDex/Dialog/Buttons/Net No");
        Assert.Null(Find("GalvoDex/Dialog"));
        Assert.False(app.server.internet.unlimitedDataUsage);

        Click("GalvoDex/Catalogue/Content/Card 2/Play");
        Click("GalvoDex/Dialog/Buttons/Net Yes");
        Assert.True(app.server.internet.IsMobileAndPlay());
        Assert.Equal("You have no access to this scene. Sign in with a premium account to open it.", Scene.Get<Text>("GalvoDex/Dialog/Message").text);
    }

    [Fact]
    public void OfflineOnlySavedItemsOfAPremiumUserPlay()
    {
        Start(Dead);
        Wait.Started();
        Click("GalvoDex/Dialog/Buttons/Net Yes");
        var data = app.prefs.GetData();
        data.offline = "heart#1001 volcano#1002";
        app.prefs.SetData(data);
        app.manager.galvodexLoginInfo.premiumUntil = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd");
        Click("GalvoDex/Catalogue/Content/Card 1/Play");
        Assert.Contains("Load3D: heart#1001", PlayerLoop.LogLines);
        Click("GalvoDex/Catalogue/Content/Card 3/Play");
        Assert.Contains("Toast (3 s): This item can't be opened offline: it is not saved for offline use, or your premium has expired.", PlayerLoop.LogLines);
        app.manager.galvodexLoginInfo.premiumUntil = DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd");
        PlayerLoop.LogLines.Clear();
        Click("GalvoDex/Catalogue/Content/Card 2/Play");
        Assert.Contains("Toast (3 s): This item can't be opened offline: it is not saved for offline use, or your premium has expired.", PlayerLoop.LogLines);
        Assert.False(app.manager.IsLoading());
        Click("GalvoDex/Catalogue/Content/Card 2/Details");
        Assert.Equal("Offline mode is on: only the items saved for offline use can be opened.", Scene.Get<Text>("GalvoDex/Dialog/Message").text);

        // offline mode off: the play ends without a network
        Click("GalvoDex/Dialog/Buttons/Offline Ok");
        app.offline.offlineModeEnabled = false;
        Click("GalvoDex/Catalogue/Content/Card 2/Play");
        Assert.Contains("NotReachable", PlayerLoop.LogLines);
        Assert.False(app.manager.IsLoading("Play"));
    }

    [Fact]
    public void FavouritesToggleAndDetailsAndShareWaitForTheLoading()
    {
        Start();
        Wait.Started();
        Click("GalvoDex/Catalogue/Content/Card 2/Favorite");
        Assert.Equal(new Color32(252, 154, 38, 255), (Color32)Card(2).favImage.color);
        Assert.Equal("volcano#1002", app.prefs.GetData().favorites);
        Click("GalvoDex/Catalogue/Content/Card 2/Share");
        Assert.Contains("Share (valdatroShare): http://127.0.0.1:8080/galvodex.eu/en/volcano-1002", PlayerLoop.LogLines);
        Click("GalvoDex/Catalogue/Content/Card 2/Details");
        Assert.True(app.panels.IsPanelActive("DetailsSheet"));

        app.manager.SetLoading("Test");
        PlayerLoop.LogLines.Clear();
        Click("GalvoDex/Catalogue/Content/Card 2/Favorite");
        Assert.True(Find("GalvoDex/Loading").activeSelf);
        Click("GalvoDex/Catalogue/Content/Card 2/Share");
        Assert.Equal("volcano#1002", app.prefs.GetData().favorites);
        Assert.Empty(PlayerLoop.LogLines);
        app.manager.SetLoading(false, "Test");
        Click("GalvoDex/Catalogue/Content/Card 2/Favorite");
        Assert.Equal(new Color32(164, 164, 164, 255), (Color32)Card(2).favImage.color);
        Assert.Equal("", app.prefs.GetData().favorites);
    }

    [Fact]
    public void TheLanguagePickerChangesTheLanguage()
    {
        Start();
        Wait.Started();
        Click("GalvoDex/Languages/hu");
        Click("GalvoDex/Languages/ar");
        Assert.Equal("ar", app.manager.languageId);
        Assert.Equal("ar", app.prefs.GetData().languageId);
        Assert.True(app.language.isRTL);
        Assert.False(app.manager.IsLoading());
        Assert.Equal(new Color32(0, 91, 158, 26), (Color32)Scene.Get<Image>("GalvoDex/Languages/ar").color);
        Assert.Equal(new Color32(0, 0, 0, 0), (Color32)Scene.Get<Image>("GalvoDex/Languages/hu").color);
        // the cards' texts right to left, on the right
        Assert.Equal(TextAnchor.UpperRight, Card(2).title.alignment);
        Assert.Equal("Volcano", Card(2).title.text);
        Assert.Equal(kConverter.TextToRTL("The tombs of the pharaohs\nKhufu, Khafre and Menkaure."), Card(3).description.text);
    }

    class PickReceiver : MonoBehaviour
    {
        public string picked;
        void PickerCallbackTest(string value) { picked = value; }
        void DialogCallbackTest(ButtonValue value) { picked = value.ToString(); }
    }

    [Fact]
    public void PickersAndDialogsRelayTheirPicksAndButtons()
    {
        Start();
        var receiver = Find("GalvoDex").AddComponent<PickReceiver>();
        var picker = new GameObject("Picker");
        var holder = new GameObject("PickerHolder");
        holder.transform.SetParent(picker.transform);
        new GameObject("Row").transform.SetParent(holder.transform);
        var item = new GameObject("Item").AddComponent<GalvoDexAppPickerItem>();
        item.transform.SetParent(holder.transform);
        var label = new GameObject("picker_text").AddComponent<Text>();
        label.transform.SetParent(item.transform);
        label.text = "Hungary";
        GalvoDexAppPicker.activePicker = "Test";
        item.PickerCallback();
        Assert.Equal("Hungary", receiver.picked);
        picker.AddComponent<GalvoDexAppPickerPanel>().FaderTurnOff();
        Assert.Equal("Dismiss", receiver.picked);
        item.DestroyPicker(picker);
        PlayerLoop.Frame();
        Assert.False(picker.activeSelf);
        Assert.Equal(0, holder.transform.childCount);
        // the picker's panel fades the picker out with the animation named after it, then destroys it
        new GameObject(picker.GetInstanceID().ToString()).AddComponent<GalvoDexAppAnimation>();
        picker.AddComponent<CanvasGroup>();
        picker.GetComponent<GalvoDexAppPickerPanel>().SetupTurnOffPanel(picker);
        PlayerLoop.Frames(12);
        Assert.True(picker.GetComponent<CanvasGroup>().alpha < 0.5f);
        PlayerLoop.Frames(20);
        Assert.True(picker == null);

        GalvoDexAppDialog.CreateDialog("Test", "t", "m", DialogStyle.android, new[] { new DialogBoxButton("ok", "Ok", ButtonValue.negative) }, false);
        PlayerLoop.Frame();
        GalvoDexAppDialog.DismissCallback();               // not dismissable
        Assert.Equal("Dismiss", receiver.picked);
        Scene.Get<GalvoDexAppDialogEntityButton>("GalvoDex/Dialog/Buttons/Ok").OnButtonClicked();
        Assert.Equal("negative", receiver.picked);
    }

    [Fact]
    public void ScrollItemsHideFarCards()
    {
        Start();
        PlayerLoop.Frame();
        Assert.Equal(5, Find("GalvoDex/Catalogue/Content/Card 2").layer);
        Assert.Equal(4, Find("GalvoDex/Catalogue/Content/Card 3").layer);
        Find("GalvoDex/Catalogue/Content/Card 3").transform.position = new Vector3(0, -700, 0);
        PlayerLoop.Frame();
        Assert.Equal(5, Find("GalvoDex/Catalogue/Content/Card 3").layer);
        try
        {
            Screen.SetResolution(1280, 600, false);
            PlayerLoop.Frames(2);
        }
        finally { Screen.SetResolution(1280, 720, false); }
        Assert.Equal(4, Find("GalvoDex/Catalogue/Content/Card 3").layer);
    }

    [Fact]
    public void TheLoginAndSearchFormsAreCleared()
    {
        Start();
        PlayerLoop.Frame();
        Scene.Get<InputField>("GalvoDex/Login/Username").text = "anna";
        Scene.Get<InputField>("GalvoDex/Login/Password").text = "secret";
        Scene.Get<Text>("GalvoDex/Login/Error/Text").text = "wrong password";
        Scene.Get<InputField>("GalvoDex/Search").text = "heart";
        Click("GalvoDex/Login/Close");
        Click("GalvoDex/Search Clear");
        Assert.Equal("", Scene.Get<InputField>("GalvoDex/Login/Username").text);
        Assert.Equal("", Scene.Get<InputField>("GalvoDex/Login/Password").text);
        Assert.Equal(InputField.InputType.Password, Scene.Get<InputField>("GalvoDex/Login/Password").inputType);
        Assert.Equal(new Color32(183, 183, 183, 255), (Color32)Scene.Get<Image>("GalvoDex/Login/Eye").color);
        Assert.False(Find("GalvoDex/Login/Error").activeSelf);
        Assert.Equal("", Scene.Get<InputField>("GalvoDex/Search").text);
    }
}
