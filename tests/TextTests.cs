using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class TextTests
{
    static string Project
    {
        get
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "001_Assets"))) dir = dir.Parent;
            return dir.FullName;
        }
    }

    // Starts the labels' test scene, runs frames until the scene's data is in and the labels have faded in.
    static void Start()
    {
        kGlobals.skinSize = 1f;
        Scene.Load(Path.Combine(Project, "tests", "data", "texts", "labels.json"), "kService.dataFolder=" + Path.Combine(Project, "001_Assets", "data", "scene"), Scene.Offline);
        for (int i = 0; i < 300 && !kService.service.ready && k.data.error == null; i++)
        {
            WWW.WaitForPending(2000);
            PlayerLoop.Frame();
        }
        Assert.True(kService.service.ready);
        PlayerLoop.Frames(20);
    }

    static kText2D T2(string name) { return Scene.Get<kText2D>("Labels/" + name); }
    static Camera Cam { get { return Scene.Get<Camera>("Cameras/Cam"); } }
    static float Alpha(kText2D t) { return t.GetGUITextComponent().material.color.a; }
    static Vector2 Screen(Component c) { var p = c.transform.position; return new Vector2(p.x * UnityEngine.Screen.width, p.y * UnityEngine.Screen.height); }

    [Fact]
    public void Text2DIsSetUpAndPlacedAtItsPointThenFadedByCameraSideAngleDistanceAndEdges()
    {
        Start();
        var a = T2("A");
        Assert.True(a.gameObject.activeSelf);
        Assert.Equal("Text2D Text (A)", a.GetGUITextComponent().name);
        Assert.Equal("Alpha", a.GetGUITextComponent().text);
        Assert.Equal("Background Grey", a.GetGUIBackgroundComponent().texture.name);
        Assert.Equal(new Vector2(640, 360), (Vector2)a.GetScreenPosition());
        Assert.Equal(new Vector2(640, 360), a.GetGUITextComponent().GetScreenRect().center);
        Assert.Equal(1f, Alpha(a), 3);

        Cam.transform.position = new Vector3(0, 0, 10);
        PlayerLoop.Frame();
        Assert.Equal(0f, Alpha(a));
        Assert.False(a.GetGUITextComponent().enabled);

        Cam.transform.position = new Vector3(0, 0, -50);
        a.lines[0].transform.position = new Vector3(0, 0, -60);
        PlayerLoop.Frame();
        Assert.Equal(0f, Alpha(a));
        a.lines[0].transform.position = new Vector3(0, -5, 0);
        PlayerLoop.Frame();
        Assert.Equal(1f, Alpha(a), 3);
        Assert.True(a.GetGUITextComponent().enabled);

        a.visibilityPoint = new Vector3(0, 0, -10);
        PlayerLoop.Frame();
        Assert.Equal(0f, Alpha(a));
        a.visibilityOffset = 11.25f;
        PlayerLoop.Frame();
        Assert.Equal(0.5f, Alpha(a), 3);
        a.visibilityPoint = Vector3.zero;
        a.visibilityOffset = 0;

        a.fadeDistance.outer = 60;
        PlayerLoop.Frame();
        Assert.Equal(10f / 24f, Alpha(a), 3);
        a.fadeDistance.outer = 40;
        PlayerLoop.Frame();
        Assert.Equal(0f, Alpha(a));
        a.fadeDistance.outer = 0;
        a.fadeDistance.inner = 45;
        PlayerLoop.Frame();
        Assert.Equal(5f / 9f, Alpha(a), 3);
        a.fadeDistance.inner = 0;

        a.hideOnEdges = true;
        a.transform.position = Cam.ScreenToWorldPoint(new Vector3(25, 360, 50));
        PlayerLoop.Frame();
        Assert.Equal(25f, a.GetScreenPosition().x, 2);
        Assert.Equal(0.5f, Alpha(a), 3);
    }

    [Fact]
    public void Text2DShowsAndHidesWithAFadeAndDeactivatingResetsItsMode()
    {
        Start();
        var a = T2("A");
        a.SetLanguageMode(TextLanguageMode.Secondary);
        a.SetActive(false);
        PlayerLoop.Frames(5);
        Assert.True(a.gameObject.activeSelf);
        Assert.InRange(Alpha(a), 0.5f, 0.8f);
        Assert.Equal(TextLanguageMode.Primary, a.GetLanguageMode());
        PlayerLoop.Frames(10);
        Assert.False(a.gameObject.activeSelf);
        Assert.False(a.GetGUITextComponent().gameObject.activeSelf);

        a.SetActive(true);
        Assert.True(a.GetGUITextComponent().gameObject.activeSelf);
        PlayerLoop.Frames(5);
        Assert.InRange(Alpha(a), 0.2f, 0.5f);
        PlayerLoop.Frames(10);
        Assert.Equal(1f, Alpha(a), 3);

        a.SetActive(false, true);
        Assert.False(a.gameObject.activeSelf);
        Assert.False(a.GetGUIBackgroundComponent().gameObject.activeSelf);
    }

    [Fact]
    public void FixedText2DAlignsToTheScreenAndOverridesRightToLeftAware()
    {
        Start();
        var f = T2("Fixed");
        var rect = f.GetScreenRect();
        Assert.Equal(10f, rect.x, 2);
        Assert.Equal(708f, rect.yMax, 2);

        k.data.languageId = "ar";
        f.fixedHorzAlign = HorizontalAlign.None;
        PlayerLoop.Frame();
        Assert.InRange(f.GetScreenRect().xMax, 1269f, 1271f);

        f.fixedHorzAlign = HorizontalAlign.Center;
        f.fixedVertAlign = VerticalAlign.Center;
        PlayerLoop.Frame();
        Assert.InRange(f.GetScreenRect().center.x, 637f, 643f);
        Assert.InRange(f.GetScreenRect().center.y, 357f, 363f);

        f.fixedAlignTo = FixedAlignTo.PhysicalScreen;
        f.OverrideFixedPositioning(HorizontalAlign.Right, VerticalAlign.Top);
        PlayerLoop.Frame();
        Assert.Equal(1270f, f.GetScreenRect().xMax, 0);
        Assert.Equal(708f, f.GetScreenRect().yMax, 0);
        f.OverrideFixedPositioning(HorizontalAlign.Left, VerticalAlign.Bottom);
        PlayerLoop.Frame();
        Assert.Equal(10f, f.GetScreenRect().x, 0);
        Assert.Equal(8f, f.GetScreenRect().y, 0);
    }

    [Fact]
    public void RightToLeftLabelsTurnTheirTextAndMirrorTheirIcons()
    {
        Start();
        var a = T2("A");
        var b = Scene.Get<kText3D>("Labels/B");
        float flagLeft = Screen(a.GetGUIFlagComponent()).x, hintRight = Screen(a.GetGUIHintComponent()).x;
        Assert.True(flagLeft < 640 && hintRight > 640);
        Assert.True(b.GetFlagObject().transform.localPosition.x < 0);

        k.data.languageId = "ar";
        a.SetText("שלום עולם");
        b.SetText("שלום");
        PlayerLoop.Frame();
        Assert.Equal("םלוע םולש", a.GetGUITextComponent().text);
        Assert.Equal("םולש", b.GetTextMesh().text);
        Assert.True(Screen(a.GetGUIFlagComponent()).x > 640 && Screen(a.GetGUIHintComponent()).x < 640);
        Assert.True(b.GetFlagObject().transform.localPosition.x > 0);
        a.ignoreRightToLeft = true;
        a.SetText("שלום");
        Assert.Equal("שלום", a.GetText());
    }

    [Fact]
    public void StuckText2DIsClampedToTheScreenMarginsSlidingTowardsItsLine()
    {
        Start();
        var a = T2("A");
        a.stuck = true;
        a.transform.position = new Vector3(80, 0, 0);
        a.lines[0].transform.position = new Vector3(0, -5, 0);
        PlayerLoop.Frame();
        float half = a.GetScreenRect().width * 0.5f;
        Assert.True(a.IsStuck());
        Assert.Equal(1280 - 20 - half, a.GetScreenPosition().x, 2);
        var line = Cam.WorldToScreenPoint(a.lines[0].transform.position);
        var point = Cam.WorldToScreenPoint(a.transform.position);
        float overRun = (point.x - (1280 - 20 - half)) / (point.x - line.x);
        Assert.Equal(Mathf.Lerp(point.y, line.y, overRun), a.GetScreenPosition().y, 2);
        Assert.Equal(Cam.ScreenToWorldPoint(new Vector3(a.GetScreenPosition().x, a.GetScreenPosition().y, point.z)).x, a.GetStuckPosition().x, 2);

        a.lines[0].transform.position = new Vector3(160, -5, 0);
        PlayerLoop.Frame();
        Assert.Equal(0f, Alpha(a));
        a.transform.position = Vector3.zero;
        a.lines[0].transform.position = new Vector3(0, -5, 0);
        PlayerLoop.Frame();
        Assert.False(a.IsStuck());
        Assert.Equal(640f, a.GetScreenPosition().x, 2);
    }

    [Fact]
    public void StickAreaManagerGrowsWindowRectsToTheEdgesAndSticksLabelsBeforeThem()
    {
        Start();
        var manager = PlayerLoop.FindPath("Labels", true).AddComponent<Text2DStickAreaManager>();
        k.windowManager.windowRects = new[] { new Rect(1080, 0, 200, 720), new Rect(10, 10, 100, 100), new Rect(600, 600, 100, 100) };
        var a = T2("A");
        a.stuck = true;
        a.transform.position = new Vector3(45, 0, 0);
        a.lines[0].transform.position = new Vector3(0, 0, 0);
        PlayerLoop.Frames(3);
        Assert.Equal(new Rect(1080, 0, 200, 720), manager.rectData.rightRect);
        Assert.Equal(new Rect(0, 0, 110, 110), manager.rectData.leftTopRect);
        Assert.Equal(new Rect(0, 600, 1280, 120), manager.rectData.bottomRect);
        Assert.True(a.IsStuck());
        var rect = a.GetScreenRect();
        Assert.Equal(1080f, a.GetScreenPosition().x + rect.width * 0.5f, 0);
        Assert.InRange(a.GetScreenPosition().y, 360f - rect.height, 360f + rect.height);

        a.transform.position = new Vector3(10, 0, 0);
        PlayerLoop.Frame();
        Assert.False(a.IsStuck());
        Assert.Equal(Cam.WorldToScreenPoint(a.transform.position).x, a.GetScreenPosition().x, 2);
    }

    [Fact]
    public void Text2DTextHintLinksFlagSelectionAndSkinStates()
    {
        Start();
        var a = T2("A");
        a.SetText("");
        Assert.False(a.HasText());
        Assert.False(a.IsBackgroundVisible());
        a.SetText("Beta");
        Assert.True(a.IsBackgroundVisible());
        Assert.True(a.GetOriginalBackground());
        Assert.True(a.GetGUIFlagComponent().enabled);
        Assert.Equal("hu_small", a.GetGUIFlagComponent().texture.name);
        Assert.True(a.GetGUIHintComponent().enabled);
        Assert.False(a.GetGUILinkComponent().enabled);

        k.links.ids = new[] { "q1" };
        a.SetTranslationId("q1");
        a.CheckLinks();
        PlayerLoop.Frame();
        Assert.True(a.GetGUILinkComponent().enabled);
        k.links.visible = false;
        Scene.Get<kCameraControl>("Cameras/Cam").flags = new[] { CameraFlag.Animated };
        a.hintShowWhenAnimated = false;
        PlayerLoop.Frame();
        Assert.False(a.GetGUILinkComponent().enabled);
        Assert.False(a.GetGUIHintComponent().enabled);

        a.SetMode(TextMode.Game);
        PlayerLoop.Frame();
        Assert.False(a.GetGUITextComponent().enabled);
        Assert.False(a.GetGUIFlagComponent().enabled);
        Assert.True(a.GetGUIBackgroundComponent().enabled);
        Assert.Equal(kConstants.TEXTGAME_HIDDEN_TEXT_WIDTH, a.GetGUIBackgroundComponent().pixelInset.width);
        a.SetMode(TextMode.Common);

        a.SetSelectedState(TextSelectedState.Wrong);
        var selection = a.GetGUISelectionComponent();
        Assert.Equal("Background Selected Wrong", selection.texture.name);
        Assert.True(selection.enabled);
        a.SetSelectedState(TextSelectedState.None);
        Assert.False(selection.gameObject.activeSelf);
        T2("Fixed").SetSelectedState(TextSelectedState.Normal);
        Assert.Same(selection, T2("Fixed").GetGUISelectionComponent());

        kGlobals.skinSize = 2f;
        a.SkinSizeMultiply();
        a.SkinSizeMultiply();
        kGlobals.skinSize = 1f;
        Assert.Equal(40, a.fontSize);
        Assert.Equal(16, a.padding.left);
        a.SetRelativeFontSize(150);
        Assert.Equal(30, a.GetGUITextComponent().fontSize);
    }

    [Fact]
    public void Text3DIsSetUpWithIconsAndBackgroundFadesByDistanceAndKeepsItsStates()
    {
        Start();
        var b = Scene.Get<kText3D>("Labels/B");
        var renderer = b.GetComponent<Renderer>();
        Assert.True(b.gameObject.activeSelf);
        Assert.True(b.GetFlagObject().activeSelf);
        Assert.False(b.GetHintObject().activeSelf);
        Assert.Equal(1f, renderer.material.color.a, 3);
        Assert.Equal(0.2667f, ((BoxCollider)b.GetComponent<Collider>()).size.x, 3);
        var draw = Graphics.MeshDraws.Last();
        Assert.Equal(16 + 4 * 2, draw.mesh.vertices.Length);
        Assert.Equal((18 + 6 * 2) * 3, draw.mesh.triangles.Length);
        Assert.True(b.IsVisibleForCamera());
        Assert.True(b.GetScreenRect().width > 0);

        b.fadeDistance.outer = 60;
        PlayerLoop.Frame();
        float distance = Vector3.Distance(b.transform.position, Cam.transform.position);
        Assert.Equal((60 - distance) / 24f, renderer.material.color.a, 3);
        b.fadeDistance.outer = 0;

        b.SetMode(TextMode.Game);
        Assert.False(renderer.enabled);
        Assert.True(b.IsBackgroundVisible());
        b.SetMode(TextMode.Common);
        b.SetSelectedState(TextSelectedState.Normal);
        PlayerLoop.Frame();
        Assert.Equal("Background Selected Normal", Graphics.MeshDraws.Last().material.GetTexture("_Border").name);
        b.SetNonTextComponentsVisible(false);
        PlayerLoop.Frames(2);
        Assert.False(b.GetFlagObject().activeSelf);
        b.SetNonTextComponentsVisible(true);
        PlayerLoop.Frames(2);
        Assert.True(b.GetFlagObject().activeSelf);

        Assert.Equal("Background Colored", draw.material.GetTexture("_Fill").name);
        b.SetBackgroundTexture(k.textManager.text3DResources.backgroundGrey);
        b.ResetBackgroundTexture();
        Assert.Equal("Background Colored", draw.material.GetTexture("_Fill").name);
        b.SetActive(false);
        PlayerLoop.Frames(15);
        Assert.False(b.gameObject.activeSelf);
    }

    [Fact]
    public void Text3DWithTwoDimensionalBehaviourFacesTheCameraAtAConstantScreenSize()
    {
        Start();
        var b = Scene.Get<kText3D>("Labels/B");
        b.facing = true;
        k.links.ids = new[] { "q1" };
        b.SetTranslationId("q1");
        b.CheckLinks();
        foreach (float z in new[] { -50f, -100f })
        {
            Cam.transform.position = new Vector3(0, 0, z);
            PlayerLoop.Frames(2);
            var mesh = b.GetTextMesh();
            float em = mesh.fontSize * mesh.characterSize * 0.1f;
            float pixels = Cam.WorldToScreenPoint(b.transform.position + Vector3.up * em).y - Cam.WorldToScreenPoint(b.transform.position).y;
            Assert.Equal(28, mesh.fontSize);
            Assert.InRange(pixels, 19.5f, 20.5f);
            Assert.Equal(Vector3.forward, b.transform.forward);
            float colliderX = ((BoxCollider)b.GetComponent<Collider>()).size.x, scale = b.GetFlagObject().transform.localScale.x;
            Assert.Equal(-colliderX * 0.5f - scale * 0.75f, b.GetFlagObject().transform.localPosition.x, 4);
            Assert.Equal(-colliderX * 0.5f - scale * 0.75f - scale, b.GetLinkObject().transform.localPosition.x, 4);
        }
    }

    [Fact]
    public void LabelsFadeWithTheCameraTheyAreSeenByDuringACameraFade()
    {
        Start();
        var a = T2("A");
        var b = Scene.Get<kText3D>("Labels/B");
        b.facing = true;
        a.fadeDistance.outer = 70;
        b.fadeDistance.outer = 70;
        Scene.Get<Camera>("Cameras/Cam2").cullingMask = ~1;
        PlayerLoop.Frame();
        float distanceB = Vector3.Distance(b.transform.position, Cam.transform.position);
        k.cameraManager.SwitchCamera(Scene.Get<kCameraControl>("Cameras/Cam2"), true);
        PlayerLoop.Frames(5);
        Assert.Equal(20f / 28f, Alpha(a), 3);
        Assert.Equal((70 - distanceB) / 28f, b.GetComponent<Renderer>().material.color.a, 3);
        PlayerLoop.Frames(25);
        Assert.True(k.cameraManager.GetCurrentTransition().fadedOut);
        Assert.Equal(20f / 28f, Alpha(a), 3);
        Assert.Equal(0f, b.GetComponent<Renderer>().material.color.a);
    }

    [Fact]
    public void TextLayerBindsItsLabelsToItsCamerasAndTheManagerShowsThemPerCamera()
    {
        Start();
        var layer = Scene.Get<TextLayer>("Labels");
        var cam = Scene.Get<kCameraControl>("Cameras/Cam");
        var cam2 = Scene.Get<kCameraControl>("Cameras/Cam2");
        Assert.Equal(new[] { "A", "Fixed" }, layer.text2Ds.Select(t => t.name).OrderBy(n => n));
        Assert.Equal("B", layer.text3Ds.Single().name);
        Assert.True(T2("A").IsVisibleOnCamera(cam));
        Assert.False(T2("A").IsVisibleOnCamera(cam2));
        Assert.False(Scene.Get<kText3D>("Labels/B").IsVisibleOnCamera(cam2));
        var switcher = new RenderSwitcherTextData { text = PlayerLoop.FindPath("Labels", true) };
        switcher.UpdateVisibility();
        Assert.True(switcher.textVisible);

        k.cameraManager.SwitchCamera(cam2, true);
        PlayerLoop.Frames(80);
        Assert.Same(cam2, k.cameraManager.GetCurrentCamera());
        Assert.False(T2("A").gameObject.activeSelf);
        Assert.False(Scene.Get<kText3D>("Labels/B").gameObject.activeSelf);
        switcher.UpdateVisibility();
        Assert.False(switcher.textVisible);

        k.cameraManager.SwitchCamera(cam, true);
        PlayerLoop.Frames(80);
        Assert.True(T2("A").gameObject.activeSelf);
    }

    [Fact]
    public void ZoomTargetMovesUnderThePointerWhenAZoomStartsUnlessThePointerIsOverTheGUI()
    {
        Start();
        var orbit = Scene.Get<kCameraOrbit>("Cameras/Cam");
        var target = PlayerLoop.FindPath("ZoomTarget", true).transform;
        Input.mousePosition = new Vector3(900, 500, 0);
        PlayerLoop.Frame();
        orbit.Zoom(1);
        var expected = Cam.ScreenToWorldPoint(new Vector3(900, 500, 49));
        PlayerLoop.Frame();
        Assert.Equal(expected.x, target.position.x, 3);
        Assert.Equal(expected.y, target.position.y, 3);
        Assert.Equal(-49f, Cam.transform.position.z, 3);

        k.windowManager.windowRects = new[] { new Rect(1000, 0, 280, 720) };
        Input.mousePosition = new Vector3(1100, 300, 0);
        PlayerLoop.Frames(15);
        orbit.Zoom(1);
        PlayerLoop.Frame();
        Assert.Equal(expected.x, target.position.x, 3);
    }
}
