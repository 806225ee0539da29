using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;

// Receives the camera events the camera manager raises.
public class CameraEventProbe : MonoBehaviour
{
    public List<string> events = new List<string>();
    void OnBeforeCameraChange(object[] p) { events.Add("before " + ((kCameraControl)p[0]).name + " " + ((kCameraControl)p[1]).name); }
    IEnumerator OnCameraChanged(object[] p) { events.Add("changed " + ((kCameraControl)p[0]).name + " " + ((kCameraControl)p[1]).name); yield break; }
    void OnQuitToApp(object[] p) { events.Add("quit " + p[0]); }
}

public class CoreTests
{
    // Starts the player view and runs frames until the scene's data is in (or has failed).
    static void Start(string folder, params string[] settings)
    {
        Scene.Load("player", new[] { "kService.dataFolder=" + folder, Scene.Offline }.Concat(settings).ToArray());
        for (int i = 0; i < 300 && !kService.service.ready && k.data.error == null; i++)
        {
            WWW.WaitForPending(2000);
            PlayerLoop.Frame();
        }
    }

    static string Names(LogicQuizColorData d) { return string.Join(",", d.renderers.Select(r => r.name)); }

    [Fact]
    public void ServiceStartLoadsTheSceneDataThenOnReadyFillsTheQuizCategories()
    {
        Scene.Load("player", "kService.dataFolder=" + Scene.DataFolder, Scene.Offline);
        PlayerLoop.Frame();
        Assert.Equal("", Names(Scene.Get<LogicQuizClickTortTopoCsatak>("Quiz").colorData[0]));
        Start(Scene.DataFolder);
        var quiz = Scene.Get<LogicQuizClickTortTopoCsatak>("Quiz");
        Assert.True(kService.service.ready);
        Assert.Equal("politikai-gazdasagi-tomorulesek", kData.sceneId);
        Assert.Equal("hu", kGlobals.languageId);
        Assert.Equal("Politikai és gazdasági tömörülések", kData.language.dbinit["title"].ToString());
        Assert.Equal("Political and economic blocs", kData.secondaryLanguage.dbinit["title"].ToString());
        Assert.Equal("Svájc", kData.language.dataXML.children[1].children[3].attributes["name"]);
        Assert.Equal("info@example.com", kData.service["links"]["email"].ToString());
        Assert.False(k.data.IsRightToLeft());
        Assert.Contains(PlayerLoop.LogLines, l => l.StartsWith("kService: scene politikai-gazdasagi-tomorulesek ready (hu, en)"));
        Assert.Equal(new[] { "HU,FR", "HU,FR,NO", "NO,CH" }, quiz.colorData.Select(Names));

        // a language setting wins over dbinit's; the same language twice is loaded once
        Start(Scene.DataFolder, "kData.languageId=en", "kData.secondaryLanguageId=en");
        Assert.Equal("Political and economic blocs", kData.language.dbinit["title"].ToString());
        Assert.Same(kData.language, kData.secondaryLanguage);
        Assert.Equal("Switzerland", kData.language.dataXML.children[1].children[3].attributes["name"]);
    }

    [Fact]
    public void DataLoadingFailsOnAMissingFileAMissingKeyOrBrokenJsonAndSendsNoOnReady()
    {
        var cases = new[]
        {
            new { file = "xx/data.xml", text = (string)null, error = "Error: kData: could not load xx/data.xml (Couldn't open file" },
            new { file = "dbinit.json", text = "{\"sceneId\": \"s\"}", error = "Error: kData: a key is missing from dbinit: language" },
            new { file = "service.json", text = "{\"links\": ", error = "Error: kData: could not read service.json" },
        };
        foreach (var c in cases)
        {
            var folder = Scene.TempFolder();
            Directory.CreateDirectory(Path.Combine(folder, "xx"));
            File.WriteAllText(Path.Combine(folder, "dbinit.json"), "{\"sceneId\": \"s\", \"language\": \"xx\"}");
            File.WriteAllText(Path.Combine(folder, "service.json"), "{}");
            File.WriteAllText(Path.Combine(folder, "xx/dbinit.json"), "{}");
            File.WriteAllText(Path.Combine(folder, "xx/service.json"), "{}");
            File.WriteAllText(Path.Combine(folder, "xx/data.xml"), "<data/>");
            if (c.text == null) File.Delete(Path.Combine(folder, c.file));
            else File.WriteAllText(Path.Combine(folder, c.file), c.text);
            Start(folder);
            Assert.False(kService.service.ready);
            Assert.Contains(PlayerLoop.LogLines, l => l.StartsWith(c.error));
            Assert.Equal("", Names(Scene.Get<LogicQuizClickTortTopoCsatak>("Quiz").colorData[0]));
        }
    }

    [Fact]
    public void JsonPathLookUpsAndConversions()
    {
        var data = JsonMapper.ToObject(kJson.CleanJsonDataString("\uFEFFok:{\"a\": {\"b\": [1, {\"c\": \"x\"}]}, \"n\": \"42\", \"d\": 7.9, \"t\": true, \"s\": \"yes\"} trailing"));
        Assert.Equal("x", kJson.JsonToString(kJson.JsonGetData(data, "a/b/1/c")));
        Assert.Equal(1, kJson.JsonToInt(kJson.JsonGetData(data, "a/b/0")));
        Assert.Null(kJson.JsonGetData(data, "a/x/c"));
        Assert.Null(kJson.JsonGetData(data, "a/b/5"));
        Assert.Null(kJson.JsonGetData(data, "n/c"));
        Assert.True(kJson.JsonContainsKey(data, "a/b"));
        Assert.False(kJson.JsonContainsKey(data, "a/c"));
        Assert.False(kJson.JsonContainsKey(null, "a"));
        Assert.Equal(42, kJson.JsonToInt(data["n"]));
        Assert.Equal(7, kJson.JsonToInt(data["d"]));
        Assert.Equal(0, kJson.JsonToInt(null));
        Assert.Equal("", kJson.JsonToString(null));
        Assert.True(kJson.JsonToBoolean(data["t"]));
        Assert.True(kJson.JsonToBoolean(data["s"]));
        Assert.False(kJson.JsonToBoolean(data["n"]));
    }

    [Fact]
    public void TextToRTLReversesTheLineKeepingLeftToRightRuns()
    {
        Assert.Equal("ok (12) גבא\nםולש", kConverter.TextToRTL("אבג (12) ok\nשלום"));
        Assert.Equal(12, kConverter.StringToInt(" 12 "));
        Assert.Equal(0, kConverter.StringToInt("12b"));
    }

    [Fact]
    public void SmallComponentsDrawTheirIconReturnZeroAndCopyTheScreenSize()
    {
        Scene.Load("player", "kService.dataFolder=" + Scene.DataFolder, Scene.Offline);
        Gizmos.Icons.Clear();
        Scene.Get<kComment>("Misc").OnDrawGizmos();
        Assert.Equal(new KeyValuePair<Vector3, string>(Vector3.zero, "Gizmo Comment"), Gizmos.Icons.Single());
        Assert.Equal(0, Scene.Get<kDefault>("Misc").Foo(3, 4));
        try
        {
            Screen.SetResolution(800, 600, false);
            PlayerLoop.Frame();
            Assert.Equal(800, kExecuteInEditMode.screenWidth);
            Assert.Equal(600, kExecuteInEditMode.screenHeight);
        }
        finally { Screen.SetResolution(1280, 720, false); }
    }

    [Fact]
    public void PathTilingFollowsTheCurrentCamerasDistanceToItsTarget()
    {
        Scene.Load("player", "kService.dataFolder=" + Scene.DataFolder, Scene.Offline);
        var material = Scene.Get<Renderer>("Paths/Lines").material;
        PlayerLoop.Frame();
        float lerp = (new Vector3(0, 20, -60).magnitude - 10f) / 180f;
        Assert.Equal(Mathf.Lerp(-1f, -0.625f, lerp), material.mainTextureOffset.x, 4);
        Assert.Equal(Mathf.Lerp(1f, 0.25f, lerp), material.mainTextureScale.x, 4);
        Scene.Get<Transform>("Cameras/Main Camera").position = new Vector3(0, 0, -500);
        PlayerLoop.Frame();
        Assert.Equal(-0.625f, material.mainTextureOffset.x, 4);
        Assert.Equal(0.25f, material.mainTextureScale.x, 4);
        k.cameraManager.SetCurrentCamera(null);
        PlayerLoop.Frame();
        Assert.DoesNotContain(PlayerLoop.LogLines, l => l.StartsWith("Exception") && l.Contains("at PathThickness"));
    }

    [Fact]
    public void FacingTurnsTheObjectToTheCurrentCameraWithItsAxisLocked()
    {
        Scene.Load("player", "kService.dataFolder=" + Scene.DataFolder, Scene.Offline);
        var sign = Scene.Get<Transform>("Sign");
        PlayerLoop.Frame();
        var toCamera = new Vector3(0, 20, -60) - sign.position;
        toCamera.y = 0;
        Assert.True(Vector3.Angle(sign.forward, toCamera) < 0.1f);
        var facing = Scene.Get<RenderlabProFacing>("Sign");
        facing.lockYAxis = false;
        facing.axisModifier = new Vector3(0, 90, 0);
        facing.FaceObject(new Vector3(10, 0, 10), sign);
        Assert.True(Vector3.Angle(sign.forward, Vector3.right) < 0.1f);
        k.cameraManager.SetCurrentCamera(null);
        PlayerLoop.Frame();
        Assert.DoesNotContain(PlayerLoop.LogLines, l => l.StartsWith("Exception") && l.Contains("at RenderlabProFacing"));
    }

    [Fact]
    public void MoleculeTextsFaceTheScreenUnlessOnLayer8OrFacingIsOff()
    {
        Scene.Load("player", "kService.dataFolder=" + Scene.DataFolder, Scene.Offline);
        var camera = Scene.Get<Transform>("Cameras/Main Camera");
        camera.rotation = Quaternion.Euler(20, 30, 0);
        PlayerLoop.Frame();
        foreach (var text in new[] { "text_O", "text_H" })
            Assert.True(Vector3.Angle(Scene.Get<Transform>("Molecule/" + text).forward, -camera.forward) < 0.1f);
        Assert.Equal(Quaternion.identity, Scene.Get<Transform>("Molecule/text_label").rotation);
        Assert.Equal(Quaternion.identity, Scene.Get<Transform>("Molecule/atom_O").rotation);
        Scene.Get<GlobalMoleculeTextFacing>("Molecule").isFacing = false;
        camera.rotation = Quaternion.identity;
        PlayerLoop.Frame();
        Assert.True(Vector3.Angle(Scene.Get<Transform>("Molecule/text_O").forward, -camera.forward) > 10f);
    }

    [Fact]
    public void QuizCategoriesMatchExactlyWholeOrAsSubstring()
    {
        Start(Scene.DataFolder);
        var quiz = Scene.Get<LogicQuizClickTortTopoCsatak>("Quiz");
        var data = Scene.Get<GetColorDataPolitikaiGazdasagiTomorulesek>("Quiz");
        data.matchDelimiter = "";
        data.OnReady();
        Assert.Equal(new[] { "", "", "CH" }, quiz.colorData.Select(Names));
        data.exactMatch = false;
        data.OnReady();
        Assert.Equal(new[] { "HU,FR", "HU,FR,NO", "NO,CH" }, quiz.colorData.Select(Names));
        data.enabled = false;
        quiz.colorData[0].renderers = new Renderer[0];
        data.OnReady();
        Assert.Equal("", Names(quiz.colorData[0]));
        data.enabled = true;
        quiz.edit.meshParent = null;
        data.OnReady();
    }

    [Fact]
    public void CamerasFlyAndFadeWithTheirEventsAndTheDepthTextureFollows()
    {
        Scene.Load("player", "kService.dataFolder=" + Scene.DataFolder, Scene.Offline);
        var probe = PlayerLoop.FindPath("Misc", true).AddComponent<CameraEventProbe>();
        var main = Scene.Get<kCameraControl>("Cameras/Main Camera");
        var top = Scene.Get<kCameraControl>("Cameras/Top Camera");
        top.camera.cullingMask = 1 << 4;
        main.camera.cullingMask = 1 << 2;
        PlayerLoop.Frame();
        Assert.Same(main, k.cameraManager.GetCurrentCamera());
        Assert.Equal(DepthTextureMode.Depth, main.camera.depthTextureMode);

        k.cameraManager.SwitchCamera(top, false);
        Assert.True(k.cameraManager.IsFlying());
        Assert.False(k.cameraManager.IsFading());
        var t = k.cameraManager.GetCurrentTransition();
        Assert.Same(top, t.flyingStruct.interpolatedCamera);
        Assert.Equal(new Vector3(0, 20, -60), top.transform.position);
        Assert.True(k.cameraManager.IsLayerOnLayerMask(4, t.layerMask) && k.cameraManager.IsLayerOnLayerMask(2, t.layerMask));
        Assert.False(k.cameraManager.IsLayerOnLayerMask(3, t.layerMask));
        PlayerLoop.Frames(25);
        Assert.True(Vector3.Distance(new Vector3(0, 50, -30.5f), top.transform.position) < 0.01f);
        PlayerLoop.Frames(26);
        Assert.Null(k.cameraManager.GetCurrentTransition());
        Assert.Same(top, k.cameraManager.GetCurrentCamera());
        Assert.True(Vector3.Distance(new Vector3(0, 80, -1), top.transform.position) < 0.01f);
        Assert.True(top.camera.enabled && !main.camera.enabled);
        PlayerLoop.Frame();
        Assert.Equal(DepthTextureMode.Depth, top.camera.depthTextureMode);

        k.cameraManager.SwitchCamera(main, true);
        Assert.True(k.cameraManager.IsFading());
        PlayerLoop.Frames(24);
        Assert.False(k.cameraManager.GetCurrentTransition().fadedOut);
        Assert.Same(top, k.cameraManager.GetCurrentCamera());
        PlayerLoop.Frame();
        Assert.True(k.cameraManager.GetCurrentTransition().fadedOut);
        Assert.Same(main, k.cameraManager.GetCurrentCamera());
        PlayerLoop.Frames(26);
        Assert.Null(k.cameraManager.GetCurrentTransition());
        Assert.Equal(new[] { "before Main Camera Top Camera", "changed Main Camera Top Camera", "before Top Camera Main Camera", "changed Top Camera Main Camera" }, probe.events);
    }

    [Fact]
    public void DepthMaskAnswersPixelsAndAlphasOfEitherScan()
    {
        var depth = new Texture2D(2, 2);
        depth.SetPixels(new[] { Color.red, new Color(0, 0, 0, 0.5f), Color.blue, Color.green });
        var mask = new CameraDepthMaskData { depthImage = depth };
        mask.InitPixels(2, 1);
        Assert.Equal(Color.red, mask.GetPixel(0, false));
        Assert.Equal(0.5f, mask.GetAlpha(1, false), 2);
        Assert.Equal(Color.clear, mask.GetPixel(2, false));
        Assert.Equal(-1f, mask.GetAlpha(2, false));
        Assert.Equal(Color.clear, mask.GetPixel(0, true));
        mask.SetInsideOutDepthImagePixels(new[] { Color.white });
        Assert.Equal(1f, mask.GetAlpha(0, true));
        Assert.Equal(-1f, mask.GetAlpha(1, true));
    }

    [Fact]
    public void PathManagerRemovesThePreviewCameraOnlyInPlayMode()
    {
        Scene.Load("player", "kService.dataFolder=" + Scene.DataFolder, Scene.Offline);
        Assert.Null(PlayerLoop.FindPath("Camera Path/Preview Camera", true));
        try
        {
            Application.isPlaying = false;
            Scene.Load("player", "kService.dataFolder=" + Scene.DataFolder, Scene.Offline);
            var preview = Scene.Get<Camera>("Camera Path/Preview Camera");
            Assert.True(preview.enabled && preview.targetTexture);
        }
        finally { Application.isPlaying = true; }
    }

    [Fact]
    public void QuitRequestsAndMessagesGoToTheRenderPlayerOrTheHost()
    {
        Start(Scene.DataFolder);
        UnityEngine.Object.DestroyImmediate(GameObject.Find("RenderPlayer"));
        k.service.StartCoroutine(k.service.ApplicationQuitRequest(ApplicationQuitEvent.QuitDialogWindowYes));
        PlayerLoop.Frame();
        Assert.Contains("Message to host: OnQuitToApp QuitDialogWindowYes", PlayerLoop.LogLines);
        k.service.SendMsgToTelriLia();
        k.service.SendMsgToValdatroBook();
        Assert.Contains("Message to TelriLia", PlayerLoop.LogLines);
        Assert.Contains("Message to ValdatroBook", PlayerLoop.LogLines);

        var player = new GameObject("RenderPlayer").AddComponent<CameraEventProbe>();
        k.service.StartCoroutine(k.service.ApplicationQuitRequest(ApplicationQuitEvent.ToolBarExitButton));
        PlayerLoop.Frame();
        Assert.Equal(new[] { "quit ToolBarExitButton" }, player.events);

        k.service.quitAction = ServiceQuitAction.QuitImmediatelly;
        k.service.StartCoroutine(k.service.ApplicationQuitRequest(ApplicationQuitEvent.QuitDialogWindowYes));
        PlayerLoop.Frame();
        Assert.Contains("Application.Quit", PlayerLoop.LogLines);
    }
}
