/*
 * Drives a mobile account sign-up flow: an age gate, a parent panel for younger users and a
 * registration form whose fields are native edit boxes mirrored into Unity InputFields. Typical
 * order is InitRegister, then RegistrationPanelController picking the panel, then RegisterWrapper
 * starting the Register coroutine, which validates locally, calls the register API and on success
 * logs the user in through LoginAfterRegistration. Error display is shared between errorText,
 * which shows a generic failure line, and errorOnlineText, which shows the specific reason or an
 * online-registration prompt. The country picker pair DoCountryPicker and PickerCallbackCountry
 * hides and then restores the native boxes around the picker, and ClearRegister resets fields,
 * errors, colours and every scene Toggle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using LitJson;
using UnityEngine.UI;
using NativeEdit;

public class GalvoDexAppRegistration : MonoBehaviour
{
    /// <summary>
    /// The age panel and parent panel are switched with SetActive only, while registrationPanel is
    /// also moved sideways, so all three must be assigned in the inspector.
    /// </summary>
    public GameObject agePanel;
    public GameObject registrationPanel;
    public GameObject parentPanel; 
    public GameObject notificationPanel;
	bool over16 = false;
    /// <summary>
    /// When true, the next StartsWithBigLetter call rewrites the name. ClearRegister and
    /// RegistrationFailure set it back to true, so the name is reformatted once per attempt.
    /// </summary>
    bool nameToBigLetter = true;
	/// <summary>
	/// One-shot flag, so the country picker setup and location lookup run only on the first
	/// RegistrationPanelController call.
	/// </summary>
	bool getCountrylistFromApi= true;
    /// <summary>
    /// Selects how the register response is read. When true, the success and per-field valid and
    /// error keys are parsed and the server's message is shown. When false, any response without
    /// loginname gets the generic failure.
    /// </summary>
    public bool usingGalvoDexAPIResponse;


    /// <summary>
    /// Toggled by Checkbox and appended to the request as newsletter=true or profiling=true only
    /// when set.
    /// </summary>
    bool newsletter = false;
    bool profiling = false;


    Text errorText;
    Text errorOnlineText;

    GUIStyle style;
 

    /// <summary>
    /// Both Text objects are looked up by name under this GameObject, so later methods assume these
    /// children exist once Start has run.
    /// </summary>
    public virtual void Start()
    {
         errorText = m3DStatic.FindObject(gameObject, "register_error").GetComponent<Text>();
        errorOnlineText = m3DStatic.FindObject(gameObject, "register_online").GetComponent<Text>();
		style = m3DStatic.GetDefaultStyle(errorText);
    }

    /// <summary>
    /// Each call flips the matching flag, so it must be called once per UI toggle change to stay in
    /// step with the toggle. Unknown names are ignored.
    /// </summary>
    public virtual void Checkbox(string s)
    {
        if (s == "newsletter") newsletter = !newsletter;
        else if (s == "profiling") profiling = !profiling;


    }

    /// <summary>
    /// Order matters: the login form is closed before the age panel is shown, and the country field
    /// is filled last.
    /// </summary>
    public virtual void InitRegister()
    {
        // close login form
        app.login.CloseLogin();


        // do age panel, etc.
        RegistrationPanelController("AgePanel");

        // get country, etc.
        app.country.SetRegisterPanelCountry();
    }

    public virtual void RegistrationBack()
    {
        DoRegistrationBack();
    }

    public virtual void DoRegistrationBack()
    {
        app.panels.PanelHistory(true);
    }

    public virtual void AgePanelBack()
    {
        app.panels.PanelHistory(true);
    }

    public virtual void ParentPanelBack()
    {
        RegistrationPanelController("AgePanel");
    }

 


    /// <summary>
    /// Guards the location lookup in ClearRegister separately from getCountrylistFromApi, so each
    /// of the two paths starts it at most once.
    /// </summary>
    bool locationSet;


    

    /// <summary>
    /// Accepts "AgePanel", "Registration" or "ParentPanel". Any other string changes no panel but
    /// still runs the one-time country setup.
    /// </summary>
    public virtual void RegistrationPanelController(string s)
    {
        if (getCountrylistFromApi == true)
        {
            getCountrylistFromApi = false;
            gameObject.GetComponent<GalvoDexAppCountry>().SetupCountryPicker();
            StartCoroutine(((GalvoDexAppLocationServices)FindObjectOfType(typeof(GalvoDexAppLocationServices))).GetLocation());
        }

        if (s=="AgePanel") 
        {
            agePanel.SetActive(true);
            parentPanel.SetActive(false);


            // While hidden, the registration panel is pushed to x = 10000 in local space, well
            // outside the view. The Registration case puts it back at x = 0.
            var x = 10000;
            var posreg = registrationPanel.transform.localPosition;
            posreg.x = x;

            registrationPanel.transform.localPosition = posreg;
            registrationPanel.SetActive(false);
        }
        else if(s == "Registration")
        {
            agePanel.SetActive(false);
            parentPanel.SetActive(false);
 
            var x = 0;
            var posreg = registrationPanel.transform.localPosition;
            posreg.x = x;

            registrationPanel.transform.localPosition = posreg;
            registrationPanel.SetActive(true);

            // The native boxes are enabled only after the panel is active and back in place.
            ActivateRegistrationInputFields();
        }
        else if (s == "ParentPanel")
        {
            agePanel.SetActive(false);
            parentPanel.SetActive(true);
 
            var x = 10000;
            var posreg = registrationPanel.transform.localPosition;
            posreg.x = x;

            registrationPanel.transform.localPosition = posreg;
            registrationPanel.SetActive(false);
        }
            

    }

    public virtual void Over16Button()
    {
        over16 = true;
        RegistrationPanelController("Registration");
    }

    /// <summary>
    /// Android modes, including the Chinese variant, open the web registration page in the webview.
    /// iOS shows a warning dialog with a single back button. Any other player mode does nothing.
    /// </summary>
    public virtual void Under16()
    {
        if (RenderPlayer.renderPlayer.playerMode == RenderPlayerMode.GalvoDex_Android || RenderPlayer.renderPlayer.playerMode == RenderPlayerMode.GalvoDex_Android_Chinese)
        {
            app.webview.OpenURLWithPost("user.php?cmd=register_main");
        }
        else if (RenderPlayer.renderPlayer.playerMode == RenderPlayerMode.GalvoDex_Ios)
        {
            DialogBoxButton[] buttonArray = new DialogBoxButton[0];

            buttonArray = buttonArray.Concat(new DialogBoxButton[] {
						new DialogBoxButton("sandwich_go_back", "Dialog Back", ButtonValue.negative)
					}).ToArray();

            GalvoDexAppDialog.CreateDialog("RegistrationUnder16", "warning", "registration_prepanel_under_16", DialogStyle.elnono, buttonArray, false);
        }
    }

	public bool showKeyboard = false;
    /// <summary>
    /// Set by RegisterWrapper and cleared in Register's finally block, so a second tap while the
    /// request is running is ignored.
    /// </summary>
    public bool registrationInProgress= false;

	public virtual void RegisterWrapper()
	{
		if(!registrationInProgress)
		{
			registrationInProgress = true;
			StartCoroutine(Register());
		}
	}

    /// <summary>
    /// Copied from the webview controller by CheckWebView and written back before the
    /// post-registration login, so that login follows the same webview setting.
    /// </summary>
    public bool webviewAfterRegistration;

    /// <summary>
    /// Flow: sync native text into the InputFields, validate, then either report the first local
    /// error or send the request and handle the response. The try/finally clears
    /// registrationInProgress even if parsing throws, for example when bool.Parse meets a missing
    /// or non-boolean field.
    /// </summary>
    public virtual IEnumerator Register()
    {

        string errorMessage = null;
        try {

        
        // Keeps the online-error text from acting as a button until RegistrationFailure enables it
        // again.
        errorOnlineText.GetComponent<Button>().enabled = false;

        // Hides old messages but keeps their parent container active.
        if (errorText.transform.gameObject.activeInHierarchy)
        {
            errorText.transform.gameObject.SetActive(false);
            errorOnlineText.transform.gameObject.SetActive(false);
            errorText.transform.parent.gameObject.SetActive(true);
        }


        // Native edit boxes hold the typed text, so it is copied into each InputField before the
        // .text values below are read.
        m3DStatic.FindObject(gameObject,"REmail").GetComponent<NativeEditBox>().SetInputTextFromNative();
        m3DStatic.FindObject(gameObject,"RPassword").GetComponent<NativeEditBox>().SetInputTextFromNative();
        m3DStatic.FindObject(gameObject,"RConfirmPassword").GetComponent<NativeEditBox>().SetInputTextFromNative();
        m3DStatic.FindObject(gameObject,"RName").GetComponent<NativeEditBox>().SetInputTextFromNative();


        string _email = m3DStatic.FindObject(gameObject, "REmail").GetComponent<InputField>().text;
		string _password = m3DStatic.FindObject(gameObject,"RPassword").GetComponent<InputField>().text;
		string _confirmPassword = m3DStatic.FindObject(gameObject,"RConfirmPassword").GetComponent<InputField>().text;
		string _name = m3DStatic.FindObject(gameObject,"RName").GetComponent<InputField>().text;



		string[] validationResults = ValidateRegister(_email, _password, _confirmPassword, _name);

        // new bool() is false. It is only set from the response when usingGalvoDexAPIResponse is
        // true.
        var isRegisterSuccess = new bool();


        if (validationResults.Length == 0)
		{
			// Fields are cleared before the request, so a failed server response leaves the form
			// empty.
			m3DStatic.FindObject(gameObject, "REmail").GetComponent<InputField>().text = string.Empty;
			m3DStatic.FindObject(gameObject,"RPassword").GetComponent<InputField>().text = string.Empty;
			m3DStatic.FindObject(gameObject,"RConfirmPassword").GetComponent<InputField>().text = string.Empty;
			m3DStatic.FindObject(gameObject,"RName").GetComponent<InputField>().text = string.Empty;

            
            notificationPanel.GetComponent<Image>().color = new Color32(181, 181, 181, 255);



            if (errorText.transform.gameObject.activeInHierarchy)
            {
                errorText.transform.gameObject.SetActive(false);
                errorOnlineText.transform.gameObject.SetActive(false);
                errorText.transform.parent.gameObject.SetActive(true);
            }

            GameObject fieldObject = m3DStatic.FindObject(gameObject, "RCountryInput");
			// The country field holds a display name, and the country component maps it to the id
			// sent as reg_country_id.
			string registerCountryCode = gameObject.GetComponent<GalvoDexAppCountry>().GetCountryCode(fieldObject.GetComponent<Text>().text);




            string parameters = "?reg_email=" + WWW.EscapeURL(_email) + "&reg_name=" + WWW.EscapeURL(_name) + "&reg_password=" + WWW.EscapeURL(_password) + "&reg_password_conf=" + WWW.EscapeURL(_password) + "&reg_site=3" + "&reg_country_id=" + registerCountryCode;
			if (newsletter) parameters = parameters + "&newsletter=true";
			if (profiling) parameters = parameters + "&profiling=true";
            
            // Built as server base plus "/" plus the lower-cased language id plus the API path
            // plus the query. For example, a language id of "HU" gives
            // ".../hu/Mobile/api/register?reg_email=...".
            var regUrl = app.server.CreateUrl(false, true) + "/" +(app.manager.languageId.ToLower())  +"/" + "Mobile/api/register" + parameters;


            // Only the part before '?' is logged, so the query with email and password stays out
            // of the log.
            UnityEngine.Debug.Log(regUrl.Split('?')[0]);

            // Any spaces left in the URL, such as from the server base or language id, become '+'.
            if(regUrl.Contains (" "))
                regUrl = regUrl.Replace(" ", "+");


			DownloadStruct responseData = RenderPlayer.downloadManager.CreateDownload(regUrl, false);
			UnityEngine.Debug.Log("Regisztráció API hívás: " + regUrl.Split('?')[0]);


            // Waits for the download coroutine, so the response fields below are filled in.
            yield return StartCoroutine(responseData.WaitForDownload());

			if (string.IsNullOrEmpty(responseData.error) && !kUtils.StringEmpty(responseData.text))
			{

				JsonData responseJSON = JsonMapper.ToObject<JsonData>(kJson.CleanJsonDataString(responseData.text));

                if (usingGalvoDexAPIResponse)
                {

                    // success must parse as a boolean. Otherwise bool.Parse throws and the
                    // coroutine ends through the finally block.
                    isRegisterSuccess = bool.Parse(kJson.JsonGetData(responseJSON, "success").ToString());

                    if (!isRegisterSuccess)
                    {
                        bool validEmail = bool.Parse(kJson.JsonGetData(responseJSON, "email/valid").ToString());
                        bool validName = bool.Parse(kJson.JsonGetData(responseJSON, "name/valid").ToString());
                        bool validCountry = bool.Parse(kJson.JsonGetData(responseJSON, "country/valid").ToString());
                        bool validPassword = bool.Parse(kJson.JsonGetData(responseJSON, "password/valid").ToString());


                        // Each invalid field overwrites errorMessage, so when several fail, the
                        // last one checked wins, in the order email, name, country, password.
                        errorMessage = null;

                        if (!validEmail) errorMessage = kJson.JsonGetData(responseJSON, "email/error").ToString();

                        if (!validName) errorMessage = kJson.JsonGetData(responseJSON, "name/error").ToString();

                        if (!validCountry) errorMessage = kJson.JsonGetData(responseJSON, "country/error").ToString();

                        if (!validPassword) errorMessage = kJson.JsonGetData(responseJSON, "password/error").ToString();

                        // Hibaüzenet fut hiba után.
                        Debug.Log(errorMessage);

                        ShowErrorFromApi(errorMessage);

                    }
                }


				// A loginname key is taken as a successful registration, whatever the success flag
				// said. The user is then logged in with the typed credentials and the form is
				// cleared.
				if (kJson.JsonContainsKey(responseJSON, "loginname"))
				{
                    app.webviewController.webviewAfterLogin = webviewAfterRegistration;
                    
					StartCoroutine(LoginAfterRegistration(_email, _password));
					ClearRegister();
				}
                else
                {
                    if (usingGalvoDexAPIResponse == false)
                        RegistrationFailure();
                    else
                        ShowErrorFromApi(errorMessage);
                }

			}
            else
            {
                // A network error or an empty body always gives the generic failure with the
                // online-registration prompt.
                RegistrationFailure();
            }

		}
		else
		{
			//register unsuccessful
            gameObject.BroadcastMessage("ActivateRegistrationButtonCallback");

            GameObject emailField = m3DStatic.FindObject(gameObject, "REmail");
			GameObject passwordField = m3DStatic.FindObject(gameObject,"RPassword");
			GameObject confirmPasswordField = m3DStatic.FindObject(gameObject,"RConfirmPassword");
			GameObject nameField = m3DStatic.FindObject(gameObject,"RName");

			// Validation can return several codes at once. This chain shows only the first match,
			// in this order, and focuses its field. For example, an empty password yields
			// NecessaryPassword and Password, and NecessaryPassword is reported.
			if (m3DStatic.ArrayContains(validationResults, "NeccessaryName"))
			{
				ShowError("register_neccesary");
				nameField.GetComponent<NativeEditBox>().SetFocus(true);
			}
			else if (m3DStatic.ArrayContains(validationResults, "NeccessaryFullName"))
			{
				ShowError("registration_form_error_fullname");
				nameField.GetComponent<NativeEditBox>().SetFocus(true);
			}
			else if (m3DStatic.ArrayContains(validationResults, "NecessaryEmail"))
			{
				ShowError("register_neccesary");
				emailField.GetComponent<NativeEditBox>().SetFocus(true);
			}
			else if (m3DStatic.ArrayContains(validationResults, "InvalidEmail"))
			{
				ShowError("feedback_error_email_format");
				emailField.GetComponent<NativeEditBox>().SetFocus(true);
			}
			else if (m3DStatic.ArrayContains(validationResults, "NecessaryPassword"))
			{
				ShowError("register_neccesary");
				passwordField.GetComponent<NativeEditBox>().SetFocus(true);
			}
			else if (m3DStatic.ArrayContains(validationResults, "Password"))
			{
				// An empty id makes ShowError show only the generic failure line. For short
				// passwords the red notification colour below serves as the hint.
				ShowError(string.Empty);
				passwordField.GetComponent<NativeEditBox>().SetFocus(true);
			}
			else if (m3DStatic.ArrayContains(validationResults, "PasswordDoesntMatch"))
			{
				ShowError("register_password_confirm_doesnt_match");
				confirmPasswordField.GetComponent<NativeEditBox>().SetFocus(true);
			}
			else if (m3DStatic.ArrayContains(validationResults, "ConfirmPassword"))
			{
				ShowError(string.Empty);
				confirmPasswordField.GetComponent<NativeEditBox>().SetFocus(true);
			}
			else if (m3DStatic.ArrayContains(validationResults, "InvalidName"))
			{
				ShowError("register_username_invalid");
				nameField.GetComponent<NativeEditBox>().SetFocus(true);
			}
			else
			{
				if (errorText.transform.gameObject.activeInHierarchy)
					errorText.transform.parent.gameObject.SetActive(false);
			}

			// Red (195,0,1) marks a too-short or empty password. Any other outcome restores the
			// neutral grey (181,181,181) also used by ClearRegister.
			if (m3DStatic.ArrayContains(validationResults, "Password"))
			{
                notificationPanel.GetComponent<Image>().color = new Color32(195, 0, 1, 255);
			}
            else
            {
                notificationPanel.GetComponent<Image>().color = new Color32(181, 181, 181, 255);         
            }

		}

		} finally {
		registrationInProgress = false;
		}

	}

    /// <summary>
    /// The localized specific message is shown only when id is non-empty. The generic
    /// register_failure text is always shown.
    /// </summary>
    public virtual void ShowError(string id)
    {
        if (id != string.Empty)
        {
            errorOnlineText.text = app.language.GetLanguageItem(id, errorOnlineText);
            errorOnlineText.gameObject.SetActive(true);
        }

        errorText.transform.parent.gameObject.SetActive(true);
        errorText.text = app.language.GetLanguageItem("register_failure", errorText);
        errorText.gameObject.SetActive(true);
    }

    /// <summary>
    /// Unlike ShowError, the text is the server's message as received, not a language key, and the
    /// register button is re-enabled here.
    /// </summary>
    public virtual void ShowErrorFromApi(string error)
    {
        gameObject.BroadcastMessage("ActivateRegistrationButtonCallback");
        errorText.transform.parent.gameObject.SetActive(true);
        errorText.text = app.language.GetLanguageItem("register_failure", errorText);
        errorText.gameObject.SetActive(true);

        errorOnlineText.transform.parent.gameObject.SetActive(true);
        errorOnlineText.text = error;
        errorOnlineText.gameObject.SetActive(true);
    }

    /// <summary>
    /// The login coroutine is started but not awaited. After 0.2 s the panels transition out and
    /// the flow is reset to the age panel, whether or not login has finished.
    /// </summary>
    public virtual IEnumerator LoginAfterRegistration(string _email, string _password)
    {
        StartCoroutine(app.login.Login(_email, _password, LoginMethod.SemiSilent));
        yield return new WaitForSeconds(0.2f);
        StartCoroutine(app.panels.PanelTransitionAllOut());
        RegistrationPanelController("AgePanel");
    }

    /// <summary>
    /// Enables the button on errorOnlineText so the register_online prompt can be tapped, and
    /// re-arms name capitalisation for the next attempt.
    /// </summary>
    void RegistrationFailure()
    {

        errorOnlineText.GetComponent<Button>().enabled = true;
        
        gameObject.BroadcastMessage("ActivateRegistrationButtonCallback");
        errorText.transform.parent.gameObject.SetActive(true);
        errorText.text = app.language.GetLanguageItem("register_failure", errorText);
        errorText.gameObject.SetActive(true);

        errorOnlineText.text = app.language.GetLanguageItem("register_online", errorOnlineText);

        errorOnlineText.gameObject.SetActive(true);
        nameToBigLetter = true;
    }

    /// <summary>
    /// Returns every failing rule as a code string, and an empty array means valid. Codes can
    /// repeat, because InvalidName can be added by the regex and by each blacklisted word. For
    /// example, "Anna Kiss" passes, "Anna" fails NeccessaryFullName and "Asdf Kiss" fails
    /// InvalidName.
    /// </summary>
    string[] ValidateRegister(string email,string password,string confirmPassword,string name )
	{
		string[] validationResult = new string[0];

        // Any space-separated word of the name that starts with one of these case-sensitive
        // fragments adds InvalidName.
        string[] word = {"Asdf","Qwer","Fgh","Ghj","Sdf","Zxc","Dfg","Hjk","Bnm","Cvb","Dft","Jkl","Trhx"};
        // The name may contain only ASCII letters, characters in the á–ű and Á–Ű ranges, Cyrillic
        // letters and spaces. Digits, hyphens and apostrophes fail.
        Regex r = new Regex("^[a-zA-Zá-űÁ-Ű\\p{IsCyrillic} ]+$");

        char[] delimiterChars = { ' ' };
        string[] result = name.Split(delimiterChars);

        if (string.IsNullOrEmpty(email))
			validationResult = validationResult.Concat(new string[] { "NecessaryEmail" }).ToArray();

		if (!m3DStatic.ValidateEmail(email)) validationResult = validationResult.Concat(new string[] { "InvalidEmail" }).ToArray(); 

		if (string.IsNullOrEmpty(password)) validationResult = validationResult.Concat(new string[] { "NecessaryPassword" }).ToArray(); 

        // Passwords shorter than 8 characters get Password. An empty one also got
        // NecessaryPassword above.
        if (string.IsNullOrEmpty(password) || password.Length < 8) validationResult = validationResult.Concat(new string[] { "Password" }).ToArray();

        if (string.IsNullOrEmpty(name)) validationResult = validationResult.Concat(new string[] { "NeccessaryName" }).ToArray(); 

        // A full name needs at least two non-empty words. For example, "Anna " contains a space
        // but SplitCount gives 1, so it still fails.
        if (!name.Contains(" ") || SplitCount(name, " ") < 2) validationResult = validationResult.Concat(new string[] { "NeccessaryFullName" }).ToArray();
       
        if (string.IsNullOrEmpty(confirmPassword)) validationResult = validationResult.Concat(new string[] { "ConfirmPassword" }).ToArray();    

        // Compared with ordinal string equality, so case and trailing spaces must match exactly.
        if (password != confirmPassword ) validationResult = validationResult.Concat(new string[] { "PasswordDoesntMatch" }).ToArray(); 

        if (!r.IsMatch(name)) validationResult = validationResult.Concat(new string[] { "InvalidName" }).ToArray();

        foreach (string e in result)
        {
            for (int i = 0; i < word.Length; i++)
                if(e.StartsWith(word[i]) && e.Contains(word[i])) validationResult = validationResult.Concat(new string[] { "InvalidName" }).ToArray();

        }
        
        return validationResult;
	}

    /// <summary>
    /// Splits on the first character of c only and counts the non-empty pieces. For example, "Anna
    /// Kiss" splits to ["Anna","","Kiss"] and gives 2.
    /// </summary>
    int SplitCount(string s, string c)
    {
        string[] temp = s.Split(c[0]);
        int count = 0;
        foreach (string t in temp) if (t != string.Empty && t != " ") count++;

        return count;
    }

    public virtual void CountryPicker()
    {
        StartCoroutine(DoCountryPicker());
    }

    /// <summary>
    /// The picker gets an empty array and the field is named Country. After 0.1 s every native edit
    /// box on the Register panel is hidden, and PickerCallbackCountry shows them again.
    /// </summary>
    public virtual IEnumerator DoCountryPicker()
    {
        string[] countryArray = new string[0];
        GalvoDexAppPicker.ShowCountryPicker(countryArray, "register_country_placeholder", "Country",string.Empty);

        yield return new WaitForSeconds(0.1f);

        GameObject registrationPanel = app.panels.GetPanelByName("Register").@object;
        NativeEditBox[] natives = registrationPanel.GetComponentsInChildren<NativeEditBox>();

        for (int j = 0; j < natives.Length; j++)
            natives[j].SetVisible(false);
    }
    
    public virtual IEnumerator PickerCallbackCountry(string picked)
    {
        // "Dismiss" means nothing was picked, so the field keeps its previous text.
        if (picked != "Dismiss")
        {
            GameObject fieldObject = m3DStatic.FindObject(gameObject, "RCountryInput");
            if (fieldObject != null) fieldObject.GetComponent<Text>().text = picked;
        }
 
        // The short delay comes before the native boxes are shown again.
        yield return new WaitForSeconds(0.05f);

        GameObject registrationPanel = app.panels.GetPanelByName("Register").@object;
        NativeEditBox[] natives = registrationPanel.GetComponentsInChildren<NativeEditBox>();

        for (int j = 0; j < natives.Length; j++)
        {
            natives[j].SetVisible(true);
            // Each native box is re-aligned to its InputField's text rect, since the layout may
            // have shifted while the boxes were hidden.
            natives[j].SetRectNative(natives[j].GetComponent<InputField>().textComponent.GetComponent<RectTransform>());
        }

        NativeEditBox activate = null;
        // Focus moves to the first empty field in child order. When all fields are filled, none is
        // activated.
        for (int i = 0; i < natives.Length; i++)
        {
            if (natives[i].gameObject.GetComponent<InputField>().text == string.Empty)
            {
                activate = natives[i];
                break;
            }
        }

        if (activate) StartCoroutine(activate.ActivateInputField());
    }

    public virtual void RegisterOnGalvodex()
    {
        // Opens the fixed web registration page in the system browser instead of using the in-app
        // form.
        Application.OpenURL("https://www.learning-portal.example/user.php?cmd=register_main");
    }

    public virtual void CloseRegister()
    {
        ClearRegister();
    }

    /// <summary>
    /// Resets the form to its initial state: errors hidden, neutral grey notification, empty fields
    /// and password masking restored. It also starts the location lookup the first time it runs.
    /// </summary>
    public virtual void ClearRegister()
    {

        errorText.transform.parent.gameObject.SetActive(false);
        errorText.text = string.Empty;
        errorText.gameObject.SetActive(false);

        errorOnlineText.text = string.Empty;
        errorOnlineText.gameObject.SetActive(false);

        notificationPanel.GetComponent<Image>().color = new Color32(181, 181, 181, 255);

        if (!locationSet)
        {
            locationSet = true;
            StartCoroutine(((GalvoDexAppLocationServices)FindObjectOfType(typeof(GalvoDexAppLocationServices))).GetLocation());
        }
        m3DStatic.FindObject(gameObject, "REmail").GetComponent<InputField>().text = string.Empty;
        m3DStatic.FindObject(gameObject, "RPassword").GetComponent<InputField>().text = string.Empty;
        m3DStatic.FindObject(gameObject, "RConfirmPassword").GetComponent<InputField>().text = string.Empty;
        m3DStatic.FindObject(gameObject, "RName").GetComponent<InputField>().text = string.Empty;

        // Restores masking, which may have been switched off to show the password.
        m3DStatic.FindObject(gameObject, "RPassword").GetComponent<InputField>().contentType = InputField.ContentType.Password;
        m3DStatic.FindObject(gameObject, "RConfirmPassword").GetComponent<InputField>().contentType = InputField.ContentType.Password;

        nameToBigLetter = true;



        // The picker list is scrolled back to the top and its vertical motion stopped. This is
        // skipped when no "Picker Scroll" object is found.
        var scroll = m3DStatic.FindObject(gameObject, "Picker Scroll");

        if (scroll)
        {
            scroll.GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
            var velocity = scroll.GetComponent<ScrollRect>().velocity;
            velocity.y = 0;
            scroll.GetComponent<ScrollRect>().velocity = velocity;
        }

        // FindObjectsOfType covers every active Toggle in the scene, not only this form's. The
        // newsletter and profiling flags are not changed here.
        Toggle[] ts = (Toggle[])FindObjectsOfType(typeof(Toggle));
        foreach (Toggle t in ts) t.isOn = false;
    }

    /// <summary>
    /// The true argument includes inactive children, so boxes under hidden objects are enabled as
    /// well.
    /// </summary>
    public virtual void ActivateRegistrationInputFields()
    {

        NativeEditBox[] natives = registrationPanel.GetComponentsInChildren<NativeEditBox>(true);



        foreach (NativeEditBox native in natives)
        {
            if (native.enabled)
                UnityEngine.Debug.Log("Nem kéne látnunk");
            native.enabled = true;
        }

        // showKeyboard is one-shot: it focuses the name field once and then clears itself.
        if (showKeyboard)
        {
            showKeyboard = false;
            GameObject fieldObject = m3DStatic.FindObject(gameObject, "RName");
            
            
                fieldObject.GetComponent<NativeEditBox>().SetFocus(true);
        }


    }

    /// <summary>
    /// Must run before Register for the saved webview setting to reach the post-registration login.
    /// </summary>
    public virtual void CheckWebView()
    {
        webviewAfterRegistration = app.webviewController.webviewAfterLogin;
    }


    /// <summary>
    /// Capitalises each space-separated word and lower-cases the rest. For example, "aNNA kISS"
    /// becomes "Anna Kiss " with a trailing space, since every word gets one. Runs only while
    /// nameToBigLetter is true.
    /// </summary>
    public virtual void StartsWithBigLetter()
    {


        m3DStatic.FindObject(gameObject, "RName").GetComponent<NativeEditBox>().SetInputTextFromNative();
        string name = m3DStatic.FindObject(gameObject, "RName").GetComponent<InputField>().text;
        char[] whiteChar = { ' ' };


        if (nameToBigLetter)
        {
            string[] temp = name.Split(whiteChar);

            name = null;
            foreach (string t in temp)
            {
                // Empty pieces from repeated spaces are skipped, so "anna  kiss" becomes "Anna
                // Kiss " with one space between the words.
                if (t == string.Empty) continue;
                string temp2 = char.ToUpper(t.First()) + t.Substring(1).ToLower() + " ";
                name = name + temp2;
            }
            // The result is written to the native box, which is where the typed text lives, so the
            // next SetInputTextFromNative copies it into the InputField.
            m3DStatic.FindObject(gameObject, "RName").GetComponent<NativeEditBox>().SetTextNative(name);
            nameToBigLetter = false;
        }


    }
}
