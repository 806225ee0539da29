using System;
using System.IO;
using System.Linq;
using NativeEdit;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The GalvoDex registration form of the galvodex view against the server stand-in.
public class RegistrationTests
{
    const string R = "GalvoDex/Register/", Form = R + "Registration", F = Form + "/";
    static readonly int port = StartServer();

    static int StartServer()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!Directory.Exists(Path.Combine(dir.FullName, "001_Assets"))) dir = dir.Parent;
        int p = WebServerStandIn.WebServer.FreePort();
        WebServerStandIn.WebServer.Start(Path.Combine(dir.FullName, "001_Assets", "data", "server"), p);
        return p;
    }

    static void Start()
    {
        PlayerPrefs.DeleteAll();
        Application.persistentDataPath = Scene.TempFolder();
        Scene.Load("galvodex", "UnityEngine.WWW.redirect=http://127.0.0.1:8080=http://127.0.0.1:" + port);
        Wait.Started();
    }

    static GameObject Find(string path) { return PlayerLoop.FindPath(path, true); }
    static void Click(string path) { Find(path).GetComponent<Button>().onClick.Invoke(); PlayerLoop.Frames(1); }
    static InputField Field(string name) { return Find(F + name).GetComponent<InputField>(); }
    static string Shown(string name) { return Find(F + "Notification/" + name).GetComponent<Text>().text; }
    static void OpenForm() { Click("GalvoDex/Login/Sign Up"); Click(R + "AgePanel/Over16"); }

    static void Submit(string email, string password, string confirm, string name)
    {
        Field("REmail").text = email; Field("RPassword").text = password; Field("RConfirmPassword").text = confirm; Field("RName").text = name;
        Click(F + "Send");
        Wait.Until(() => !app.register.registrationInProgress);
    }

    [Fact]
    public void TheAgeGateOpensTheFormTheParentPanelOrTheWebRegistrationAndBackGoesBack()
    {
        Start();
        Click("GalvoDex/Login/Sign Up");
        Assert.True(Find(R + "AgePanel").activeInHierarchy);
        Assert.False(Find(Form).activeSelf);
        Assert.Equal(10000, Find(Form).transform.localPosition.x);
        Assert.Equal("Hungary", Find(F + "RCountryInput").GetComponent<Text>().text);   // the device's location
        Click(R + "AgePanel/Parent");
        Assert.True(Find(R + "ParentPanel").activeSelf && !Find(R + "AgePanel").activeSelf);
        Click(R + "ParentPanel/Back");
        Assert.True(Find(R + "AgePanel").activeSelf && !Find(R + "ParentPanel").activeSelf);
        Click(R + "AgePanel/Over16");
        Assert.True(Find(Form).activeSelf && !Find(R + "AgePanel").activeSelf);
        Assert.Equal(0, Find(Form).transform.localPosition.x);
        Assert.All(Find(Form).GetComponentsInChildren<NativeEditBox>(), b => Assert.True(b.enabled));
        Click(F + "Back");
        Assert.False(Find("GalvoDex/Register").activeSelf);
        Assert.True(Find("GalvoDex/Login").activeSelf);

        // under 16: the web registration on Android, a dialog on iOS
        Click("GalvoDex/Login/Sign Up");
        Click(R + "AgePanel/Under16");
        Assert.Contains("Application.OpenURL: http://127.0.0.1:8080/galvodex.eu/en/user.php?cmd=register_main", PlayerLoop.LogLines);
        RenderPlayer.renderPlayer.playerMode = RenderPlayerMode.GalvoDex_Ios;
        Click(R + "AgePanel/Under16");
        Assert.Equal("RegistrationUnder16", GalvoDexAppDialog.activateDialog.id);
        Assert.False(Find(Form).activeSelf);
    }

    [Fact]
    public void TheFirstErrorOfTheFormIsShownWithItsFieldFocusedAndNothingIsSent()
    {
        Start();
        OpenForm();
        Action<string, string, string, string, string, string> check = (name, email, password, confirm, shown, focused) =>
        {
            Submit(email, password, confirm, name);
            Assert.Equal("Registration failed.", Shown("register_error"));
            if (shown != null) Assert.Equal(shown, Shown("register_online"));
            Assert.Equal(focused, Find(Form).GetComponentsInChildren<NativeEditBox>().Single(b => b.focused).name);
            Assert.Equal(password.Length < 8 ? new Color32(195, 0, 1, 255) : new Color32(181, 181, 181, 255), (Color32)Find(F + "Notification").GetComponent<Image>().color);
            Assert.True(Find(F + "Send").GetComponent<Button>().interactable);
        };
        check("", "", "", "", "Please fill in all fields.", "RName");
        check("anna", "anna@example.org", "secret123", "secret123", "Please give your full name.", "RName");
        check("Anna Smith", "", "secret123", "secret123", "Please fill in all fields.", "REmail");
        check("Anna Smith", "anna@example", "secret123", "secret123", "The e-mail address is not valid.", "REmail");
        check("Anna Smith", "anna@example.org", "", "", "Please fill in all fields.", "RPassword");
        check("Anna Smith", "anna@example.org", "short", "short", null, "RPassword");
        check("Anna Smith", "anna@example.org", "secret123", "secret124", "The passwords do not match.", "RConfirmPassword");
        check("Anna-Maria Smith", "anna@example.org", "secret123", "secret123", "The name may contain only letters and spaces.", "RName");
        check("John Asdf", "anna@example.org", "secret123", "secret123", "The name may contain only letters and spaces.", "RName");
        Assert.DoesNotContain(PlayerLoop.LogLines, l => l.Contains("Mobile/api/register"));
    }

    [Fact]
    public void ANewEmailIsRegisteredAndLoggedInAndTheSameOneIsRefused()
    {
        Start();
        OpenForm();
        string email = Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.org";
        Find(F + "Newsletter").GetComponent<Toggle>().isOn = true;
        Click(F + "RCountryInput");
        PlayerLoop.Frames(10);
        Click("GalvoDex/CountryPicker/Picker Scroll/PickerHolder/Germany");
        PlayerLoop.Frames(5);
        Assert.False(Find("GalvoDex/CountryPicker").activeSelf);
        Assert.All(Find(Form).GetComponentsInChildren<NativeEditBox>(), b => Assert.True(b.visible));
        Field("RName").text = "anna SMITH";
        Field("RName").onEndEdit.Invoke("anna SMITH");
        Assert.Equal("Anna Smith ", Field("RName").text);
        Submit(email, "secret123", "secret123", Field("RName").text);

        string url = RenderPlayer.downloadManager.downloads.Select(d => d.url).Last(u => u.Contains("Mobile/api/register"));
        Assert.Contains("/galvodex.com/en/Mobile/api/register?reg_email=" + email.Replace("@", "%40") + "&reg_name=Anna+Smith+&", url);
        Assert.Contains("&reg_site=3&reg_country_id=DE&newsletter=true", url);
        Assert.DoesNotContain("profiling", url);
        Wait.Until(() => PlayerLoop.LogLines.Contains("Logged in: " + email.Split('@')[0]));
        Assert.NotEmpty(app.manager.galvodexLoginInfo.loginToken);
        Assert.Equal(app.manager.galvodexLoginInfo.loginToken, RenderPlayer.renderPlayer.GetLoginToken());
        Assert.False(app.manager.galvodexLoginInfo.IsPremiumUser());
        Wait.Until(() => !Find("GalvoDex/Register").activeSelf);
        Assert.Empty(app.panels.history);
        Assert.True(Find(R + "AgePanel").activeSelf);
        Assert.Equal("", Field("REmail").text);
        Assert.False(Find(F + "Newsletter").GetComponent<Toggle>().isOn);

        // the same e-mail again: the server's field error, no login
        app.manager.galvodexLoginInfo.loginToken = "";
        OpenForm();
        Submit(email, "secret123", "secret123", "Anna Smith");
        Assert.Equal("Registration failed.", Shown("register_error"));
        Assert.Equal("This e-mail address is already registered.", Shown("register_online"));
        Assert.Empty(app.manager.galvodexLoginInfo.loginToken);
        Assert.DoesNotContain("newsletter", RenderPlayer.downloadManager.downloads.Select(d => d.url).Last(u => u.Contains("Mobile/api/register")));
    }

    [Fact]
    public void WithoutAnAnswerTheFormLinksToTheWebRegistrationAndAFailureNeverLocksIt()
    {
        Start();
        OpenForm();
        app.server.GetForcedCoreServer().serverPrefix = "127.0.0.1:" + WebServerStandIn.WebServer.FreePort() + "/";
        Submit("bea@example.org", "secret123", "secret123", "Bea Smith");
        Assert.Equal("Registration failed.", Shown("register_error"));
        Assert.Equal("Register on the GalvoDex website instead.", Shown("register_online"));
        Assert.True(Find(F + "Notification/register_online").GetComponent<Button>().enabled);
        Click(F + "Notification/register_online");
        Assert.Contains("Application.OpenURL: https://www.learning-portal.example/user.php?cmd=register_main", PlayerLoop.LogLines);

        // an exception while sending (the country field gone) leaves the form open to the next try
        Find(F + "RCountryInput").name = "Country";
        Submit("bea@example.org", "secret123", "secret123", "Bea Smith");
        Assert.False(app.register.registrationInProgress);
    }
}
