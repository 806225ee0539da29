using System;
using System.IO;
using System.Linq;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using UnityEngine;
using WebServerStandIn;
using Xunit;

public class DownloadTests
{
    static readonly string Root = FindRoot();
    static readonly string Folder = Path.Combine(Root, "001_Assets", "data", "server");
    static readonly string Base = Serve(Folder);

    static string FindRoot()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!Directory.Exists(Path.Combine(dir.FullName, "001_Assets"))) dir = dir.Parent;
        return dir.FullName;
    }

    static string Serve(string folder)
    {
        int port = WebServer.FreePort();
        WebServer.Start(folder, port);
        return "http://127.0.0.1:" + port;
    }

    static void StartPlayer(params string[] settings)
    {
        RenderPlayerSelfUpdater.updateChecked = false;
        Application.platform = RuntimePlatform.LinuxPlayer;
        Scene.Load("player", new[] { "kService.dataFolder=" + Path.Combine(Root, "001_Assets", "data", "scene"), "RenderPlayer.baseUrl=" + Base }.Concat(settings).ToArray());
    }

    // Runs frames until the condition holds (at most 10 s).
    static void Until(Func<bool> done)
    {
        for (var end = DateTime.Now.AddSeconds(10); !done() && DateTime.Now < end; Thread.Sleep(2)) PlayerLoop.Frame();
        Assert.True(done());
    }

    static DownloadStruct Download(string url, bool useExisting = false, DownloadMethod method = DownloadMethod.UnityWWW)
    {
        var d = k.downloadManager.CreateDownload(url, useExisting, method);
        Until(() => d.isDone);
        return d;
    }

    [Fact]
    public void PlayerGetsAMachineIdThenDownloadsATextWithTheSessionItWasGiven()
    {
        StartPlayer();
        var player = RenderPlayer.renderPlayer;
        Until(() => player.GetMwId().Length == 32);

        var text = Download(Base + "/text/hello.txt");
        Assert.Equal("Hello from the web server.\n", text.text);
        Assert.Null(text.error);
        string session = player.GetSessionID();
        Assert.Equal(32, session.Length);
        Assert.True(player.HasUrlSessionIdInPostFix());
        Assert.Equal(Base + "/text/hello.txt?PHPSESSID=" + session + "&SID=" + session + "&rpversion=1.5", text.url);

        var headers = k.downloadManager.GetRequestHeader(player.GetMwId());
        Assert.Equal("M3D_ANDROID/1.5.100 (UnityPlayer " + SystemInfo.deviceModel + ")", headers["User-Agent"]);
        Assert.Equal(player.GetMwId(), headers["mwid"]);
        Assert.False(k.downloadManager.GetRequestHeader("").ContainsKey("mwid"));
    }

    [Fact]
    public void UrlRules()
    {
        StartPlayer("RenderPlayer.mwid=given");
        var dm = k.downloadManager;
        PlayerLoop.Frame();
        Assert.Equal("https://a.b/c//d?x=/y", dm.RemoveDoubleSlashInUrl("https://a.b//c///d?x=//y"));
        Assert.Equal("file:///data/a", dm.RemoveDoubleSlashInUrl("file:///data//a"));

        // no protocol: http, doubled slashes gone; the same URL again is the same download unless asked otherwise
        string host = Base.Substring("http://".Length);
        var d = dm.CreateDownload(host + "//text//hello.txt");
        Assert.StartsWith(Base + "/text/hello.txt", d.url);
        Assert.Same(d, dm.CreateDownload(Base + "/text/hello.txt"));
        Assert.NotSame(d, dm.CreateDownload(Base + "/text/hello.txt", false));

        dm.SetSecureProtocolForcing(true);
        var secure = dm.CreateDownload(Base + "/text/hello.txt", false);
        Assert.StartsWith("https://" + host + "/text/hello.txt", secure.url);
        dm.SetSecureProtocolForcing(false);

        // a special account replaces the query once; file URLs lose their query and get no session
        RenderPlayer.renderPlayer.SetSpecialAccount(new[] { "anna", "secret" });
        var special = dm.CreateDownload(Base + "/text/hello.txt?x=1", false);
        Assert.Equal(Base + "/text/hello.txt?loginname=anna&password=secret", special.url);
        Assert.False(RenderPlayer.renderPlayer.HasSpecialAccount());
        var file = Download("file://" + Path.Combine(Folder, "text", "hello.txt") + "?x=1");
        Assert.Equal("Hello from the web server.\n", file.text);
        Assert.DoesNotContain("?", file.url);

        // the CDN takes the base URL's other files, never the API calls
        dm.SetCdnUrl("//cdn.example/");
        dm.SetCdnEnabled(true);
        Assert.Equal("cdn.example", dm.GetCdnUrl());
        Assert.Equal("cdn.example/text/hello.txt", dm.RedirectToCdnIfPossible(Base + "/text/hello.txt"));
        Assert.Equal(Base + kConstants.GALVODEX_SCENE_ACCESS_API_URL, dm.RedirectToCdnIfPossible(Base + kConstants.GALVODEX_SCENE_ACCESS_API_URL));
        Assert.Equal("http://x.example/a.txt", dm.RedirectToCdnIfPossible("http://x.example/a.txt"));
        Assert.False(dm.UseProxy(Base));
    }

    [Fact]
    public void RetryAndErrorPaths()
    {
        StartPlayer("RenderPlayer.mwid=given");
        var dm = k.downloadManager;
        PlayerLoop.Frame();

        // a CDN that fails: one retry with the original URL, which answers
        dm.SetCdnUrl("http://127.0.0.1:" + WebServer.FreePort());
        dm.SetCdnEnabled(true);
        var viaCdn = Download(Base + "/text/hello.txt");
        Assert.Null(viaCdn.error);
        Assert.Equal("Hello from the web server.\n", viaCdn.text);
        dm.SetCdnEnabled(false);

        // a missing file: the retry fails too, the error stays and the failed download is not handed out again
        var missing = Download(Base + "/text/missing.txt");
        Assert.Equal("404 Not Found", missing.error);
        Assert.Null(missing.text);
        Assert.NotSame(missing, dm.CreateDownload(Base + "/text/missing.txt"));
        Assert.NotSame(missing, dm.CreateDownload(missing.url, 1, 0));

        // aborted downloads end with "Aborted" and are not reused
        var aborted = dm.CreateDownload(Base + "/sounds/tone.ogg", false);
        aborted.Abort();
        Assert.True(aborted.isDone && aborted.GetIsAborted());
        Assert.Equal("Aborted", aborted.error);
        Assert.NotSame(aborted, dm.CreateDownload(Base + "/sounds/tone.ogg"));

        // read-only downloads survive clearing; disposing removes one
        var kept = Download(Base + "/text/hello.txt", false);
        kept.SetReadOnly(true);
        dm.ClearDownloads();
        Assert.Contains(kept, dm.downloads);
        Assert.All(dm.downloads, x => Assert.True(x.IsReadOnly()));
        kept.Dispose();
        Assert.DoesNotContain(kept, dm.downloads);
    }

    [Fact]
    public void WebClientAndWebRequestDownloads()
    {
        StartPlayer();
        var dm = k.downloadManager;
        PlayerLoop.Frame();

        var text = dm.CreateDownload(Base + "/text/hello.txt", false, DownloadMethod.UnityWebClient);
        Assert.True(text.isDone);
        Assert.Equal("Hello from the web server.\n", text.text);

        // a file through the client goes to the temp folder, then loads as a local file
        var ogg = Download(Base + "/sounds/tone.ogg", false, DownloadMethod.UnityWebClient);
        Assert.Null(ogg.error);
        Assert.True(File.Exists(Path.Combine(dm.GetDownloadDirectory(), "tone.ogg")));
        dm.DeleteDownloadedFiles();
        Assert.Empty(Directory.GetFiles(dm.GetDownloadDirectory()));
        var failed = Download(Base + "/sounds/missing.ogg", false, DownloadMethod.UnityWebClient);
        Assert.Contains("404", failed.error);

        var request = dm.CreateDownload(Base + "/text/hello.txt", false, DownloadMethod.WebRequest);
        Assert.Equal("Hello from the web server.\n", request.text);
        var refused = dm.CreateDownload(Base + "/text/missing.txt", false, DownloadMethod.WebRequest);
        Assert.True(refused.isDone);
        Assert.Contains("404", refused.error);
        Assert.StartsWith("not found: /text/missing.txt", refused.text);
        // a type the request does not read ends as failed instead of being waited for
        var sound = dm.CreateDownload(Base + "/sounds/tone.ogg", false, DownloadMethod.WebRequest);
        Assert.True(sound.isDone);
        Assert.NotNull(sound.error);
        // a certificate of another host is refused, a valid one taken
        using (var key = RSA.Create(2048))
        {
            var certificate = new CertificateRequest("CN=other.example", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1).CreateSelfSigned(DateTimeOffset.Now, DateTimeOffset.Now.AddDays(1));
            Assert.False(request.MyRemoteCertificateValidationCallback(null, certificate, new X509Chain(), SslPolicyErrors.RemoteCertificateNameMismatch));
            Assert.True(request.MyRemoteCertificateValidationCallback(null, certificate, new X509Chain(), SslPolicyErrors.None));
        }

        // the inspector's proxy is used: every URL plain http, local ones direct
        StartPlayer();
        Scene.Get<kDownloadManager>("RenderPlayer").editorProxySettings.server = "http://127.0.0.1:" + WebServer.FreePort();
        PlayerLoop.Frame();
        Assert.True(k.downloadManager.UseProxy());
        Assert.False(k.downloadManager.UseProxy("http://localhost:80/a"));
        var proxied = k.downloadManager.CreateDownload(Base + "/text/hello.txt", false);
        Assert.Equal("Hello from the web server.\n", proxied.text);
    }

    [Fact]
    public void OggDownloadBecomesAClipOfItsLength()
    {
        StartPlayer();
        Until(() => RenderPlayer.renderPlayer.HasUrlSessionIdInPostFix());
        var ogg = k.downloadManager.CreateDownload(Base + "/sounds/tone.ogg");
        Assert.Contains("?PHPSESSID=", ogg.url);
        var file = new ExternalFileStruct { id = "sounds/tone.ogg" };
        file.SetDownload(ogg);
        file.GetAudioClip(default(ExternalAudioType));
        Assert.Null(file.audioClip);
        Until(() => ogg.isDone);
        file.GetAudioClip(default(ExternalAudioType));
        Assert.Equal(FileType.Audio, file.type);
        Assert.Null(file.GetDownload());
        Assert.Equal("tone.ogg", file.audioClip.name);
        Assert.Equal(0.5f, file.audioClip.length, 3);

        Assert.Equal(AudioType.OGGVORBIS, kExternalAudioTypeExtensions.GetAudioType("OGG"));
        Assert.Equal(AudioType.MPEG, kExternalAudioTypeExtensions.GetAudioType("mp3"));
        Assert.Equal(AudioType.UNKNOWN, kExternalAudioTypeExtensions.GetAudioType("flac"));
    }

    [Fact]
    public void UpdateCheckComparesTheVersionFileWithTheBuild()
    {
        StartPlayer();
        var updater = Scene.Get<RenderPlayerSelfUpdater>("RenderPlayer");
        Until(() => updater.hasUpdate);
        Assert.False(updater.hasCriticalVersion);
        Until(() => PlayerLoop.FindPath("RenderPlayer/Update Available", false) != null);
        updater.DownloadUpdateOnOtherPlatforms();
        Assert.Contains("Application.OpenURL: market://details?id=com.example.viewer3d", PlayerLoop.LogLines);

        StartPlayer("RenderPlayer.buildNumber=120");
        Until(() => PlayerLoop.LogLines.Contains("Updater: No update available for this version."));
        Assert.False(Scene.Get<RenderPlayerSelfUpdater>("RenderPlayer").hasUpdate);
        Assert.Null(PlayerLoop.FindPath("RenderPlayer/Update Available", false));

        // a critical update opens the update scene; on Windows the updater's own check runs, once
        var folder = Scene.TempFolder();
        var version = Path.Combine("elnono3D", "service_ng", "install", "update", "version.txt");
        Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(folder, version)));
        File.WriteAllText(Path.Combine(folder, version), File.ReadAllText(Path.Combine(Folder, version)).Replace("\"critical\": false", "\"critical\": true"));
        StartPlayer("RenderPlayer.baseUrl=" + Serve(folder));
        Until(() => PlayerLoop.LogLines.Contains("Application.LoadLevel: UpdateScene_Mobile"));

        try
        {
            StartPlayer();
            Application.platform = RuntimePlatform.WindowsPlayer;
            Until(() => PlayerLoop.LogLines.Contains("Application.LoadLevel: UpdateScene"));
            Assert.True(RenderPlayerSelfUpdater.updateChecked);
            Assert.Equal("http://127.0.0.1/elnono3D/download.html", RenderPlayerSelfUpdater.updaterURL);
            StartPlayer("RenderPlayer.buildNumber=90");
            Application.platform = RuntimePlatform.WindowsPlayer;
            Until(() => RenderPlayerSelfUpdater.updateChecked);
            Assert.Contains("Updater: No update available for this version.", PlayerLoop.LogLines);
        }
        finally { Application.platform = RuntimePlatform.LinuxPlayer; }
    }

    [Fact]
    public void UpdateSceneReadsTheVersionFileOpensTheStoreAndFetchesTheUpdater()
    {
        Application.dataPath = Scene.TempFolder();
        try
        {
            Scene.Load("UpdateScene", "UnityEngine.WWW.redirect=https://editor.updates.example=" + Base);
            var scene = Scene.Get<RenderPlayerSelfUpdateScene>("UpdateScene");
            Until(() => scene.versionObject != null);
            Assert.Equal("market://details?id=com.example.viewer3d", scene.store_url);
            scene.StartCoroutine(scene.OpenStore());
            Until(() => PlayerLoop.LogLines.Contains("Application.Quit"));
            Assert.Contains("Application.OpenURL: market://details?id=com.example.viewer3d", PlayerLoop.LogLines);

            scene.updater_url = "https://editor.updates.example/sounds/tone.ogg";
            scene.StartCoroutine(scene.DownloadUpdater());
            Until(() => PlayerLoop.LogLines.Contains("Updater: Download completed."));
            Assert.Equal(File.ReadAllBytes(Path.Combine(Folder, "sounds", "tone.ogg")), File.ReadAllBytes(Path.Combine(Application.dataPath, "updater.exe")));
        }
        finally { WWW.redirect = ""; Application.dataPath = null; }
    }
}
