using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;

public class ControlButtonsTests
{
    // The player view started on its data folder, until its data is in.
    internal static void LoadPlayer()
    {
        Scene.Load("player", "kService.dataFolder=" + Scene.DataFolder, Scene.Offline);
        for (int i = 0; i < 100 && !k.service.ready; i++) { WWW.WaitForPending(2000); PlayerLoop.Frame(); }
    }

    // With dbinit texts given, the buttons are built again from them.
    static kControlButtons Start(string dbinit = null, string language = null)
    {
        LoadPlayer();
        var buttons = Scene.Get<kControlButtons>("ControlButtons");
        PlayerLoop.Frames(8);
        if (dbinit != null)
        {
            kData.dbinit = JsonMapper.ToObject(dbinit);
            kData.language.dbinit = JsonMapper.ToObject(language);
            buttons.initialized = false;
            buttons.Initialize();
        }
        PlayerLoop.Frames(8);
        return buttons;
    }

    static string[] Bar() { return GUIHost.Controls.Where(c => c.Owner.StartsWith("kControlBar")).Select(c => c.Text.Trim('"')).ToArray(); }

    static string Ids() { return string.Join(",", kControlButtons.buttons.Select(b => b.id)); }

    [Fact]
    public void BuildsTheButtonsFromDbinitOneAFrameInOrderWithTheLanguagesTexts()
    {
        LoadPlayer();
        var cb = Scene.Get<kControlButtons>("ControlButtons");
        Assert.True(cb.InitInProgress());
        PlayerLoop.Frames(3);
        Assert.Equal(3, kControlButtons.buttons.Length);
        PlayerLoop.Frames(3);
        Assert.False(cb.InitInProgress());
        Assert.True(cb.initialized);
        Assert.Equal("intro,europe,asia,separator,related", Ids());
        Assert.Equal(new[] { "Bevezetés", "Európa", "Ázsia", "...", "Kapcsolódó" }, kControlButtons.buttons.Select(b => b.text));
        Assert.Equal(ControlButtonType.Separator, kControlButtons.buttons[3].type);
        Assert.True(kControlButtons.buttons[4].toggle);
        Assert.Equal(ControlButtonStyle.Related, kControlButtons.buttons[4].style);
        PlayerLoop.Frame();
        Assert.Equal(new[] { "[ ] Bevezetés", "[ ] Európa", "[ ] Ázsia", "[ ] Kapcsolódó" }, Bar());
    }

    [Fact]
    public void TextsTypesStylesAndVisibilityComeFromTheLanguageAndDbinit()
    {
        Start(@"{""controlButtons"": {
            ""a"": {""order"": 2, ""popupButtons"": {""p2"": {""order"": 2}, ""p1"": {""order"": 1, ""visible"": false}}},
            ""b"": {""order"": 1, ""visible"": false},
            ""c"": {""order"": 3, ""style"": ""quizgame""},
            ""d"": {""order"": 4, ""forceHidden"": true, ""visible"": true},
            ""e"": {""order"": 5, ""serviceLangId"": ""windows/title""},
            ""f"": {""order"": 6}}}",
            @"{""controlButtons"": {""a"": {""text"": ""A"", ""popupButtons"": {""p1"": {""text"": ""P1""}}},
            ""c"": {""text"": ""C""}, ""e"": {""text"": ""E""}, ""f"": {""type"": ""separator"", ""visible"": false, ""style"": ""timeline""}}}");
        Assert.Equal("b,a,c,d,e,f", Ids());
        var a = kControlButtons.buttons[1];
        Assert.Equal(new[] { "p1", "p2" }, a.popupButtons.Select(p => p.id));
        Assert.Equal(new[] { "P1", "..." }, a.popupButtons.Select(p => p.text));
        Assert.False(a.popupButtons[0].visible);
        Assert.Equal(new[] { false, true, true, false, true, false }, kControlButtons.buttons.Select(b => b.visible));
        Assert.Equal(ControlButtonStyle.QuizGame, kControlButtons.buttons[2].style);
        Assert.Equal("E", kControlButtons.buttons[4].text);
        var f = kControlButtons.buttons[5];
        Assert.Equal(ControlButtonType.Separator, f.type);
        Assert.Equal(ControlButtonStyle.Timeline, f.style);

        kData.language.service = JsonMapper.ToObject(@"{""windows"": {""title"": ""From service""}}");
        kControlButtons.buttons[0].SetVisible(true);
        k.controlButtons.UpdateTexts();
        Assert.Equal("From service", kControlButtons.buttons[4].text);
        Assert.True(kControlButtons.buttons[0].visible);
        Assert.False(kControlButtons.buttons[3].visible);
    }

    [Fact]
    public void ButtonsAreLookedUpByIdAndTheirTextVisibilityAndStateSet()
    {
        var cb = Start();
        Assert.Same(kControlButtons.buttons[1], cb.GetButton("EUROPE"));
        Assert.Null(cb.GetButton("nothing"));
        Assert.Equal("Európa", cb.GetText("europe"));
        Assert.Equal("", cb.GetText("separator"));
        Assert.Equal("Az EU és az EFTA", cb.GetButtonInfo(kData.language.dbinit, "europe"));
        Assert.Equal("", cb.GetButtonInfo(kData.language.dbinit, "asia"));
        Assert.Equal("Ázsia", kJson.JsonToString(cb.GetButtonData(kData.language.dbinit, "Asia")["text"]));
        Assert.Null(cb.GetButtonData(kData.language.dbinit, "separator"));

        cb.SetState("asia", true);
        Assert.Same(cb.GetButton("asia"), cb.GetCurrentButton());
        Assert.Equal("asia", kGlobals.currentButtonId);
        Assert.Equal(cb.GetButton("asia").rect, Scene.Get<kControlBar>("ControlButtons").currentRect);
        cb.SetState("related", true);
        Assert.True(cb.GetState("related"));
        Assert.True(cb.GetState("asia"));
        cb.SetState("asia", false);
        Assert.Null(cb.GetCurrentButton());
        Assert.False(cb.GetState("asia"));
        Assert.True(cb.GetState("related"));

        cb.SetText("intro", "Start");
        cb.SetVisible("related", false);
        Assert.True(cb.GetVisible("separator"));
        PlayerLoop.Frames(2);
        Assert.False(cb.GetVisible("separator"));
        Assert.Equal(new[] { "[ ] Start", "[ ] Európa", "[ ] Ázsia" }, Bar());
    }

    [Fact]
    public void NextAndPreviousWrapAroundOverTheButtonsThatCanBeCurrent()
    {
        var cb = Start(@"{""controlButtons"": {""a"": {""order"": 1}, ""s"": {""order"": 2, ""type"": ""Separator""}, ""b"": {""order"": 3},
            ""t"": {""order"": 4, ""toggle"": true}, ""Feladat"": {""order"": 5}, ""q"": {""order"": 6, ""style"": ""QuizGame"", ""visible"": true},
            ""h"": {""order"": 7, ""visible"": false}, ""c"": {""order"": 8}}}", "{}");
        Assert.Equal("a,s,b,t,Feladat,q,h,c", Ids());
        Assert.Equal(2, cb.GetNextControlButtonIndex(0));
        Assert.Equal(7, cb.GetNextControlButtonIndex(2));
        Assert.Equal(0, cb.GetNextControlButtonIndex(7));
        Assert.Equal(7, cb.GetPreviousControlButtonIndex(0));
        Assert.Equal(2, cb.GetPreviousControlButtonIndex(7));
        Assert.Equal(0, cb.GetPreviousControlButtonIndex(2));

        k.controlBar.ClickOnButton("c");
        Assert.Equal("c", cb.GetCurrentButton().id);
        cb.SwitchToNextButton();
        Assert.Equal("a", cb.GetCurrentButton().id);
        cb.SwitchToPreviousButton();
        Assert.Equal("c", cb.GetCurrentButton().id);
        cb.SwitchToPreviousButton();
        Assert.Equal("b", cb.GetCurrentButton().id);

        foreach (var id in new[] { "a", "c" }) cb.GetButton(id).visible = false;
        Assert.Equal(2, cb.GetNextControlButtonIndex(2));
        Assert.Equal(2, cb.GetPreviousControlButtonIndex(2));
    }

    [Fact]
    public void KeysClickTheirButtonsThroughTheTemplateManagerOutsideTestMode()
    {
        var cb = Start();
        Input.Press(KeyCode.Alpha2);
        PlayerLoop.Frame();
        Assert.Equal("europe", cb.GetCurrentButton().id);
        Input.Press(KeyCode.Alpha5);
        PlayerLoop.Frame();
        Assert.True(cb.GetState("related"));
        Assert.Equal("europe", cb.GetCurrentButton().id);

        k.testMode.enabled = true;
        Input.Press(KeyCode.Alpha3);
        PlayerLoop.Frame();
        Assert.Equal("europe", cb.GetCurrentButton().id);
        k.testMode.enabled = false;
        cb.GetButton("asia").visible = false;
        Input.Press(KeyCode.Alpha3);
        PlayerLoop.Frame();
        Assert.Equal("europe", cb.GetCurrentButton().id);
    }

    [Fact]
    public void HiddenCurrentAndToggleButtonsFallBackAndRelatedTogglesSwitchOff()
    {
        var cb = Start();
        kGlobals.projectStarted = true;
        try
        {
            k.controlBar.ClickOnButton("asia");
            k.controlBar.ClickOnButton("related");
            Assert.True(cb.GetState("related"));
            cb.GetButton("asia").visible = false;
            cb.GetButton("related").visible = false;
            k.events.DoCustomEvent("OnLanguageChanged", new object[1]);
            PlayerLoop.Frames(20);
            Assert.Equal("asia", cb.GetCurrentButton().id);
            PlayerLoop.Frames(10);
            Assert.Equal("intro", cb.GetCurrentButton().id);
            Assert.False(cb.GetState("related"));

            var other = new ControlButtonStruct { toggle = true, style = ControlButtonStyle.Related, state = true };
            kControlButtons.buttons = kControlButtons.buttons.Concat(new[] { other }).ToArray();
            cb.GetButton("related").state = true;
            cb.DeactivateRelatedButtons(other);
            Assert.False(cb.GetState("related"));
            Assert.True(other.state);
            cb.DeactivateRelatedButtons();
            Assert.False(other.state);
        }
        finally { kGlobals.projectStarted = false; }
    }

    [Fact]
    public void DbinitWithoutControlButtonsEndsInitializationWithNone()
    {
        var cb = Start("{}", "{}");
        Assert.Empty(kControlButtons.buttons);
        Assert.True(cb.initialized);
        Assert.False(cb.InitInProgress());
        cb.SwitchToNextButton();
        Assert.Null(cb.GetCurrentButton());
    }

    [Fact]
    public void ControlIconsReadTheirStyleAndLoadTheirIconsFromTheSkin()
    {
        Start();
        var icon = new ControlIconStruct();
        icon.JsonToObject("find", JsonMapper.ToObject(@"{""style"": ""search"", ""order"": 3, ""visible"": true}"));
        Assert.Equal(ControlIconStyle.Search, icon.style);
        Assert.Equal(3, icon.order);
        Assert.True(icon.visible);
        Assert.Equal("ControlIcon Search Disabled", icon.iconDisabled.name);
        Assert.Equal("ControlIcon Search Enabled", icon.iconEnabled.name);
        foreach (ControlIconStyle style in System.Enum.GetValues(typeof(ControlIconStyle)))
            Assert.Equal(style, icon.IconStyleToEnum(icon.IconStyleToString(style)));
        Assert.Equal(ControlIconStyle.None, icon.IconStyleToEnum("unknown"));

        var custom = new ControlIconStruct("myIcon", ControlIconStyle.Custom, 1, true, false);
        Assert.Equal("ControlIcon myIcon Enabled", custom.iconEnabled.name);
        k.skinManager.developmentSkin = true;
        k.skinManager.developmentSkinPrefix = "Dev ";
        icon.ReloadIcons();
        Assert.Equal("Dev ControlIcon Search Enabled", icon.iconEnabled.name);
        k.skinManager.developmentSkin = false;

        kGlobals.kioskMode = true;
        icon.SetVisible(true);
        custom.SetVisible(true);
        kGlobals.kioskMode = false;
        Assert.False(icon.visible);
        Assert.True(custom.visible);

        icon.JsonToObject("broken", JsonMapper.ToObject(@"{""style"": ""map""}"));
        Assert.Contains(PlayerLoop.LogLines, l => l.Contains(kLogMessages.ERR_DATA_MISSINGKEY_DBINIT));
    }
}
