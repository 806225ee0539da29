using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;

// The exercise window's part in a screenshot: the texts of the current camera and the chosen right and wrong ones.
class ExerciseTexts : kWindow
{
    public kAsset[] texts = new kAsset[0], wrong = new kAsset[0];
    public kAsset right;
    public override kAsset[] GetTextsByCurrentCamera() { return texts; }
    public override kAsset GetSelectedTextRight() { return right; }
    public override kAsset[] GetSelectedTextWrong() { return wrong; }
}

class ShotReceiver : MonoBehaviour
{
    public List<string> shots = new List<string>();
    void OnScreenshotCreated(string png) { shots.Add(png); }
}

public class ScreenshotToolTests
{
    static kText2D budapest, title;
    static kText3D eu;

    static void Start()
    {
        ControlButtonsTests.LoadPlayer();
        PlayerLoop.Frames(20);
        budapest = Scene.Get<kText2D>("Labels/Budapest");
        title = Scene.Get<kText2D>("Labels/Title");
        eu = Scene.Get<kText3D>("Labels/EU");
    }

    static ExerciseTexts Exercise(kAsset right, params kAsset[] wrong)
    {
        var window = new GameObject("Exercise").AddComponent<ExerciseTexts>();
        window.texts = new kAsset[] { budapest, title, eu };
        window.right = right;
        window.wrong = wrong;
        k.windowExerciseExport = window;
        return window;
    }

    // The width and height in a PNG's header.
    static Vector2 PngSize(string base64)
    {
        var png = Convert.FromBase64String(base64);
        Func<int, int> word = i => (png[i] << 24) | (png[i + 1] << 16) | (png[i + 2] << 8) | png[i + 3];
        return new Vector2(word(16), word(20));
    }

    [Fact]
    public void PlainScreenshotGoesToValdatroBookAndAFullScreenShotSwitchesBack()
    {
        Start();
        var tool = k.screenshotTool;
        kGlobals.mozabook = true;
        try
        {
            k.controlBar.ClickOnButton("europe");
            tool.StartCoroutine(tool.CreateAndSendScreenshot());
            Assert.True(tool.IsScreenshotInProgress());
            PlayerLoop.Frames(6);
        }
        finally { kGlobals.mozabook = false; }
        Assert.False(tool.IsScreenshotInProgress());
        Assert.Contains("ValdatroBook image drop \"Európa\": PNG of", PlayerLoop.LogLines.Last(l => l.Contains("ValdatroBook image")));
        Assert.Equal("Message to ValdatroBook", PlayerLoop.LogLines.Last());
        Assert.Equal(new Vector2(Screen.width, Screen.height), PngSize(k.valdatroBookJsonInspector.imagePng));

        tool.SendMessage("Shot");
        PlayerLoop.Frame();
        Assert.True(tool.IsTakingScreenshot());
        Assert.True(kGlobals.fullScreen);
        Assert.False(k.menuButtonBar.visible);
        PlayerLoop.Frames(60);
        Assert.False(tool.IsTakingScreenshot());
        Assert.False(kGlobals.fullScreen);
        Assert.True(k.menuButtonBar.visible);
        Assert.Equal(new Vector2(Screen.width, Screen.height), new Vector2(tool.GetScreenshot().width, tool.GetScreenshot().height));
    }

    [Fact]
    public void ChoiceShotAsksTheRightTextSendsThePngBackAndRestoresTheLabels()
    {
        Start();
        kData.language.service = JsonMapper.ToObject(@"{""windows"": {""exerciseExportItems"": {""questionMark"": ""¿""}}}");
        k.events.DoCustomEvent("OnLanguageChanged", new object[1]);
        Exercise(budapest, title);
        budapest.SetFontSize(15);
        var line = budapest.lines[0];
        var callback = new GameObject("Callback").AddComponent<ShotReceiver>();

        k.screenshotTool.GetScreenshot(callback.gameObject, ExerciseExportType.Choice);
        Assert.Equal("\u2009¿\u2009", budapest.GetText());
        Assert.Equal(37, budapest.fontSize);
        Assert.Equal(3f, line.@base.lineWidth);
        Assert.False(title.visible);
        Assert.False(eu.visible);
        PlayerLoop.Frame();
        Assert.True(kGlobals.fullScreen);
        Assert.True(k.screenshotTool.IsTakingScreenshot());

        PlayerLoop.Frames(60);
        Assert.Equal(new Vector2(kConstants.DEFAULT_WINDOW_WIDTH, kConstants.DEFAULT_WINDOW_HEIGHT), PngSize(callback.shots.Single()));
        Assert.False(kGlobals.fullScreen);
        Assert.Equal("Budapest", budapest.GetText());
        Assert.Equal(15, budapest.fontSize);
        Assert.Equal(1f, line.@base.lineWidth, 4);
        Assert.Equal(new Color(0, 1, 0, 0.5f), budapest.backgroundColor);
        Assert.True(title.visible);
        Assert.Equal(new Color(1, 0, 0, 0.5f), title.backgroundColor);
        Assert.True(eu.visible);

        k.screenshotTool.StartCoroutine(k.screenshotTool.CreateAndSendScreenshot());
        PlayerLoop.Frames(6);
        Assert.Single(callback.shots);
        Assert.Equal(15, budapest.fontSize);
    }

    [Fact]
    public void PlaceShotHidesTheLabelsAndTheirLinesThenShowsThemAgain()
    {
        Start();
        Exercise(null);
        var line = budapest.lines[0];
        line.@base.@object = budapest.gameObject;
        var line3D = new GameObject("EU line").AddComponent<kLine>();
        line3D.@base.@object = eu.gameObject;
        eu.lines = new[] { line3D };
        title.visible = false;

        k.screenshotTool.GetScreenshot(new GameObject("Callback"), ExerciseExportType.Place);
        Assert.False(budapest.visible);
        Assert.False(eu.visible);
        Assert.False(line.visible);
        Assert.False(line3D.visible);
        PlayerLoop.Frames(60);
        Assert.True(budapest.visible);
        Assert.True(eu.visible);
        Assert.False(title.visible);
        Assert.True(line.visible);
        Assert.True(line3D.visible);
    }

    [Fact]
    public void ScreenshotModeHoldsTheSceneUntilTheCameraChanges()
    {
        Start();
        var tool = k.screenshotTool;
        var panel = PlayerLoop.FindPath("Screenshot/Panel", true);
        var camera = k.cameraManager.GetCurrentCamera();
        k.control.SetScreenshot(true);
        Assert.True(panel.activeSelf);
        Assert.True(kGlobals.screenshot);
        Assert.True(camera.freezed);
        Assert.Equal(0f, Time.timeScale);

        k.events.DoCustomEvent("OnBeforeCameraChange", new object[1]);
        Assert.False(panel.activeSelf);
        Assert.False(kGlobals.screenshot);
        Assert.False(camera.freezed);
        Assert.Equal(1f, Time.timeScale);

        k.drawTool.drawMode = true;
        tool.SetScreenshotMode(true);
        tool.SetScreenshotMode(false);
        Assert.True(camera.freezed);
        Assert.True(k.drawTool.GetVisible());
        k.drawTool.drawMode = false;
    }
}
