using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using LitJson;
using UnityEngine;
using Xunit;

public class ExerciseExportTests
{
    // The player view in English (or the given language), the exercise window opened by the add-task icon, on the given control button.
    static WindowExerciseExport Open(string button, string language = "en", string folder = null)
    {
        Scene.Load("player", "kService.dataFolder=" + (folder ?? Scene.DataFolder), "kData.languageId=" + language, Scene.Offline);
        for (int i = 0; i < 100 && !k.service.ready; i++) { WWW.WaitForPending(2000); PlayerLoop.Frame(); }
        PlayerLoop.Frames(10);
        Press(Control("kControlIcons", "\"[ ] addTask\""));
        Button(button);
        return Scene.Get<WindowExerciseExport>("ExerciseExport");
    }

    static void Button(string id)
    {
        k.controlBar.ClickOnButton(id);
        PlayerLoop.Frames(60);
    }

    static GUIHost.Control Control(string owner, string text)
    {
        return GUIHost.Controls.Last(c => c.Owner.StartsWith(owner) && c.Text == text);
    }

    static void Press(GUIHost.Control control)
    {
        GUIHost.Click(control.Rect.center);
        PlayerLoop.Frames(2);
    }

    static void Item(string text) { Press(Control("WindowExerciseExport", "\"" + text + "\"")); PlayerLoop.Frames(20); }

    static bool Ready() { return Control("WindowExerciseExport", "\"Generate\"").Style == "Exercise Export Button Enabled"; }

    // Generate, the screenshot taken, and the exercise JSON that TelriLia got for the activity.
    static JsonElement Generate(string activity)
    {
        k.telriLiaJsonInspector.activity = null;
        Press(Control("WindowExerciseExport", "\"Generate\""));
        PlayerLoop.Frames(80);
        Assert.Equal(activity, k.telriLiaJsonInspector.activity);
        return JsonDocument.Parse(kConverter.SwapBrackets(Encoding.UTF8.GetString(Convert.FromBase64String(k.telriLiaJsonInspector.data)))).RootElement;
    }

    static string Text(JsonElement json, string answer) { return json.GetProperty(answer).GetProperty("text").GetString(); }

    [Fact]
    public void ChoiceSendsTheRandomRightLabelFirstAndTheWrongOnesAfterIt()
    {
        var window = Open("europe");
        Assert.Equal(ExerciseExportType.Choice, window.GetSelectedType());
        kAsset right = window.GetSelectedTextRight();
        kAsset[] wrong = window.GetSelectedTextWrong();
        Assert.NotNull(right);
        Assert.InRange(wrong.Length, 1, 3);
        Assert.DoesNotContain(right, wrong);
        Assert.True(window.IsTextSelected(right) && Ready());
        string[] texts = new[] { right }.Concat(wrong).Select(t => t.GetRawText()).ToArray();
        var json = Generate("quiz");
        Assert.Equal("Which label is the \"right\" one?", json.GetProperty("question_text").GetString());
        Assert.Equal("Europe", json.GetProperty("exercise_button").GetString());
        Assert.Equal(wrong.Length + 1, json.GetProperty("num_of_answers").GetInt32());
        Assert.Equal(texts, Enumerable.Range(0, texts.Length).Select(i => Text(json, "answer_" + i)));
        Assert.Equal(0, json.GetProperty("correct_answer").GetInt32());
        Assert.StartsWith("iVBOR", k.telriLiaJsonInspector.image);
    }

    [Fact]
    public void PlaceSendsTheLabelsOnScreenWithTheirPinsInTheScreenshotsAspect()
    {
        var window = Open("europe");
        Item("Place the labels");
        Assert.Equal(ExerciseExportType.Place, window.GetSelectedType());
        // the numbers are written the same way in a language with a decimal comma
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("hu-HU");
        JsonElement json;
        try { json = Generate("matching"); }
        finally { CultureInfo.CurrentCulture = culture; }
        Assert.Equal("Put the labels in their places.", json.GetProperty("question_text").GetString());
        Assert.Equal(3, json.GetProperty("num_of_answers").GetInt32());
        Assert.Equal(new[] { "Budapest", "Vienna", "EU" }, new[] { 0, 1, 2 }.Select(i => Text(json, "answer_" + i)));

        // Vienna's pin is the end of its line and its label's point, both corrected from the 16:9 screen to 4:3.
        Camera camera = k.cameraManager.GetCurrentCamera().GetComponent<Camera>();
        float aspect = (Screen.width / (float)Screen.height) / (4f / 3f);
        float lineX = 0.5f + (camera.WorldToViewportPoint(PlayerLoop.FindPath("Labels/Vienna/Point", true).transform.position).x - 0.5f) * aspect;
        float labelX = 0.5f + (Scene.Get<kText2D>("Labels/Vienna").GetGUITextComponent().transform.position.x - 0.5f) * aspect;
        var vienna = json.GetProperty("answer_1");
        Assert.Equal(lineX, vienna.GetProperty("pinx1").GetSingle(), 4);
        Assert.Equal(labelX - lineX, vienna.GetProperty("pinx2").GetSingle(), 4);
        Assert.Equal(0, json.GetProperty("answer_2").GetProperty("pinx2").GetSingle());
    }

    [Fact]
    public void LabelsTakeTheirTextsFromTheLanguagesDataAndPlaceSendsTheirTranslationIds()
    {
        Func<string[]> texts = () => new[] { "Budapest", "Vienna" }.Select(n => Scene.Get<kText2D>("Labels/" + n).GetRawText()).ToArray();
        Open("europe", "he");
        Assert.Equal(new[] { "בודפשט", "וינה" }, texts());
        Open("europe", "hu");
        Assert.Equal(new[] { "Budapest", "Bécs" }, texts());
        Assert.Equal("Magyarország fővárosa", Scene.Get<kText2D>("Labels/Budapest").hint);
        Open("europe");
        Item("Place the labels");
        var json = Generate("matching");
        Assert.Equal("labels.budapest.text", json.GetProperty("answer_0").GetProperty("text_trans_id").GetString());
        Assert.Equal("labels.eu.text", json.GetProperty("answer_2").GetProperty("text_trans_id").GetString());

        // A data.xml without the label's element: the label keeps the view's text, and the scene's start goes on.
        string sample = Scene.DataFolder, copy = Scene.TempFolder();
        foreach (string file in Directory.GetFiles(sample, "*", SearchOption.AllDirectories))
        {
            Directory.CreateDirectory(Path.GetDirectoryName(copy + file.Substring(sample.Length)));
            File.Copy(file, copy + file.Substring(sample.Length));
        }
        File.WriteAllText(Path.Combine(copy, "en/data.xml"), Regex.Replace(File.ReadAllText(Path.Combine(sample, "en/data.xml")), "<labels>.*</labels>", "", RegexOptions.Singleline));
        Open("europe", "en", copy);
        Assert.Equal("Vienna", texts()[1]);
        Assert.Equal(new[] { "HU,FR", "HU,FR,NO", "NO,CH" }, Scene.Get<LogicQuizClickTortTopoCsatak>("Quiz").colorData.Select(d => string.Join(",", d.renderers.Select(r => r.name))));
    }

    [Fact]
    public void PairSendsTheShownHintWithItsLabelAndTheOtherLabelsWithoutAnImage()
    {
        var window = Open("europe");
        Item("Pair the hints");
        Assert.Equal("Capital of Hungary", k.textHint.GetHint().rawText);
        Assert.True(window.IsHintLocked() && Ready());
        var json = Generate("pair");
        Assert.Equal("", k.telriLiaJsonInspector.image);
        Assert.Equal(4, json.GetProperty("num_of_answers").GetInt32());
        Assert.Equal("Capital of Hungary", Text(json, "answer_0"));
        Assert.Equal("1", json.GetProperty("answer_0").GetProperty("link").GetString());
        Assert.Equal("Budapest", Text(json, "answer_1"));
        Assert.Equal("0", json.GetProperty("answer_1").GetProperty("link").GetString());
        Assert.Equal(new[] { "Vienna", "Political and economic blocs" }, new[] { 2, 3 }.Select(i => Text(json, "answer_" + i)));

        // A label without hint saying what a paired one says is no wrong answer.
        Scene.Get<kText2D>("Labels/Vienna").SetText("Budapest");
        json = Generate("pair");
        Assert.Equal(3, json.GetProperty("num_of_answers").GetInt32());
        Assert.Equal("Political and economic blocs", Text(json, "answer_2"));

        // The hint hidden, there is nothing to pair.
        k.textHint.HideImmediate();
        PlayerLoop.Frame();
        Assert.False(Ready());
    }

    [Fact]
    public void QuizSendsTheQuizOfItsButton()
    {
        var window = Open("asia");
        Assert.True(Scene.Get<WindowQuiz>("Quiz Window").enabled);
        Item("Quiz");
        Assert.Equal(ExerciseExportType.Quiz, window.GetSelectedType());
        var json = Generate("quiz");
        Assert.Equal("Which country is in the \"EFTA\"?", json.GetProperty("question_text").GetString());
        Assert.Equal("quiz.asia.kerdes", json.GetProperty("question_text_trans_id").GetString());
        Assert.Equal(new[] { "Hungary", "Norway", "France" }, new[] { 0, 1, 2 }.Select(i => Text(json, "answer_" + i)));
        Assert.Equal("quiz.asia.a2", json.GetProperty("answer_1").GetProperty("trans_id").GetString());
        Assert.Equal(1, json.GetProperty("correct_answer").GetInt32());
    }

    [Fact]
    public void CompleteMakesBlanksOfTheBoldWordsOfTheInfoOneOfCloseOnes()
    {
        var window = Open("intro");
        Item("Complete the text");
        Assert.Same(k.infoPage, k.pageManager.GetCurrentPage());
        Assert.True(Ready());
        var json = Generate("completion_image");
        Assert.Equal("infos.members.text", json.GetProperty("completion_text_trans_id").GetString());
        Assert.Equal("id_1", json.GetProperty("completion_text_paragraph_ids")[0].GetString());
        Assert.Equal(3, json.GetProperty("num_of_answers").GetInt32());
        Assert.Equal("European Union", Text(json, "answer_0"));
        Assert.Equal("EFTA", Text(json, "answer_1"));
        string last = Text(json, "answer_2"), other = last == "Switzerland" ? "Liechtenstein" : "Switzerland";
        Assert.Equal("The #ANSWER_0# has 27 members, the #ANSWER_1# has 4: Norway, Iceland, " + (last == "Switzerland" ? other + " and #ANSWER_2#." : "#ANSWER_2# and " + other + "."),
            json.GetProperty("completion_text").GetString());

        // Punctuation stays outside the blank in its order; bold punctuation alone is text.
        kData.language.dbinit["infos"]["members"]["text"] = new JsonData("Members\nIs it <b>red?!</b> or <b>.</b> so <b>„yes.”</b> end");
        json = Generate("completion_image");
        Assert.Equal("Is it #ANSWER_0#?! or . so „#ANSWER_1#.” end", json.GetProperty("completion_text").GetString());
        Assert.Equal(new[] { "red", "yes" }, new[] { 0, 1 }.Select(i => Text(json, "answer_" + i)));

        // Bold too long for a blank: no answers.
        kData.language.dbinit["infos"]["members"]["text"] = new JsonData("Members\nA <b>bold run that is too long to be one blank</b> end");
        json = Generate("completion_image");
        Assert.Equal(0, json.GetProperty("num_of_answers").GetInt32());

        // The info page closed, Complete is not ready.
        k.pageManager.HidePage();
        PlayerLoop.Frame();
        Assert.False(Ready());
    }

    static bool[] States(WindowExerciseExport window) { return window.exerciseExportItems.Select(i => i.state).ToArray(); }

    [Fact]
    public void TheButtonAndItsCameraDecideTheTypesAndTheDataWhichAreShown()
    {
        var window = Open("intro");
        Assert.Equal(new[] { "Choice", "Place", "Pair", "Quiz", "Complete" }, window.exerciseExportItems.Select(i => i.id));
        Assert.Equal(new[] { true, true, true, true, true }, States(window));
        Button("asia");
        Assert.Equal(new[] { true, true, true, true, false }, States(window));
        Assert.Equal(ExerciseExportType.Choice, window.GetSelectedType());

        // Without hints on the camera no Pair; a button not in the template has no Choice and Place.
        Scene.Get<kText2D>("Labels/Budapest").hint = "";
        Button("europe");
        Assert.Equal(new[] { true, true, false, true, true }, States(window));
        Scene.Get<TemplateEventManager>("templateManager").buttons[1].id = "other";
        Button("asia");
        Button("europe");
        Assert.Equal(new[] { false, false, false, true, true }, States(window));
        Assert.Equal(ExerciseExportType.Complete, window.GetSelectedType());

        // Shown: by the data's order and visibility, a default quiz, a label with hint, two labels, a button with info.
        kData.service = JsonMapper.ToObject(@"{""windowExerciseExportItems"": {""Choice"": {""order"": 5, ""visible"": true},
            ""Place"": {""order"": 4, ""visible"": true}, ""Pair"": {""order"": 3, ""visible"": true}, ""Quiz"": {""order"": 2, ""visible"": true},
            ""Complete"": {""order"": 1, ""visible"": false}}}");
        window.CreateExerciseExportItems();
        Assert.Equal(new[] { "Complete", "Quiz", "Pair", "Place", "Choice" }, window.exerciseExportItems.Select(i => i.id));
        Assert.Equal(new[] { false, true, false, true, true }, window.exerciseExportItems.Select(i => i.visible));
        Scene.Get<WindowQuiz>("Quiz Window").defaultLogic = false;
        k.textManager.text2Ds = k.textManager.text2Ds.Take(1).ToArray();
        window.CreateExerciseExportItems();
        Assert.Equal(new[] { false, false, false, false, false }, window.exerciseExportItems.Select(i => i.visible));
    }

    [Fact]
    public void AClickOnTheBarAndPreviousMoveTheCameraToTheButtonsViewAndTheOfferFollowsIt()
    {
        var window = Open("intro");
        Scene.Get<Camera>("Cameras/Top Camera").cullingMask = 1 << 8;
        Press(Control("kControlBar", "\"[ ] Asia\""));
        PlayerLoop.Frames(60);
        Assert.Equal("Top Camera", k.cameraManager.GetCurrentCamera().name);
        Assert.Equal(new[] { false, false, false, true, false }, States(window));
        k.controlButtons.SwitchToPreviousButton();
        PlayerLoop.Frames(60);
        Assert.Equal("europe", k.controlButtons.GetCurrentButton().id);
        Assert.Equal("Main Camera", k.cameraManager.GetCurrentCamera().name);
    }

    [Fact]
    public void TheSubmenuListsTheButtonsOfTheTypeAndSwitchesToThem()
    {
        var window = Open("intro");
        var toggles = GUIHost.Controls.Where(c => c.Kind == "Button" && c.Style == "Exercise Export Item Panel Toggle Icon").ToArray();
        Assert.Equal(4, toggles.Length);
        Press(toggles[3]);
        Assert.Equal(new[] { "\"Introduction\"", "\"Europe\"" }, GUIHost.Controls.Where(c => c.Style == "Exercise Export Window Panel Item").Select(c => c.Text));
        var panel = GUIHost.Controls.Last(c => c.Style == "Exercise Export Window Panel").Rect;
        Input.mousePosition = new Vector3(panel.center.x, Screen.height - panel.center.y, 0);
        Assert.True(window.IsMouseOverWindow());
        Press(toggles[1]);
        Assert.Equal(new[] { "\"Introduction\"", "\"Europe\"", "\"Asia\"" }, GUIHost.Controls.Where(c => c.Style == "Exercise Export Window Panel Item").Select(c => c.Text));
        Press(Control("WindowExerciseExport", "\"Asia\""));
        PlayerLoop.Frames(30);
        Assert.Equal("asia", k.controlButtons.GetCurrentButton().id);
        Assert.Equal(ExerciseExportType.Place, window.GetSelectedType());
        Assert.DoesNotContain(GUIHost.Controls, c => c.Style == "Exercise Export Window Panel Item");
        Input.mousePosition = Vector3.zero;
        Assert.False(window.IsMouseOverWindow());
    }

    [Fact]
    public void ClickedLabelsBecomeTheRightAnswerOrUpToSixWrongOnes()
    {
        var window = Open("europe");
        var vienna = Scene.Get<kText2D>("Labels/Vienna");
        var labels = Enumerable.Range(0, 8).Select(i => i < 2 ? vienna : ((GameObject)UnityEngine.Object.Instantiate(vienna.gameObject)).GetComponent<kText2D>()).ToArray();
        labels[1] = Scene.Get<kText2D>("Labels/Budapest");
        k.textManager.text2Ds = k.textManager.text2Ds.Concat(labels.Skip(2)).ToArray();
        kCameraControl[] cameras = k.cameraManager.cameras;
        kEvents.Send("OnBeforeCameraChange", new object[] { cameras[0], cameras[1] });
        Assert.Null(window.GetSelectedTextRight());
        Assert.Empty(window.GetSelectedTextWrong());

        foreach (var label in labels) label.gameObject.SendMessage("OnMouseUpAsButton");
        PlayerLoop.Frame();
        Assert.Same(labels[0], window.GetSelectedTextRight());
        Assert.Equal(labels.Skip(2), window.GetSelectedTextWrong());
        Assert.Equal(new Color(1, 0, 0, 0.5f), labels[7].backgroundColor);
        Assert.Equal(vienna.GetOriginalBackgroundColor(), labels[1].backgroundColor);
        Assert.True(Ready());

        labels[0].gameObject.SendMessage("OnMouseUpAsButton");
        labels[4].gameObject.SendMessage("OnMouseUpAsButton");
        labels[3].gameObject.SendMessage("OnMouseUpAsButton");
        Assert.Same(labels[4], window.GetSelectedTextRight());
        Assert.Equal(new[] { labels[2], labels[5], labels[6], labels[7] }, window.GetSelectedTextWrong());
        Assert.Equal(new Color(0, 1, 0, 0.5f), labels[4].backgroundColor);

        // Only while Choice is selected.
        Item("Place the labels");
        Assert.Null(window.GetSelectedTextRight());
        labels[2].gameObject.SendMessage("OnMouseUpAsButton");
        Assert.Null(window.GetSelectedTextRight());

        // The add-task icon again closes the window.
        Press(Control("kControlIcons", "\"[x] addTask\""));
        Assert.False(window.enabled);
        Assert.False(k.controlIcons.GetIcon(kConstants.CI_TYPE_ADDTASK).state);
    }
}
