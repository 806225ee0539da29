/*
 * Holds the static registry `app`, through which scene components reach each other, along with
 * shared colors and constants and a set of small MonoBehaviours for cards, pickers, dialogs,
 * scroll items and forms. Most members here read `app.*` fields without checking them, so those
 * fields must be assigned before these components run. A project card sets itself up in Update
 * once its container has data, then handles play, favorites, details and sharing through the
 * registry. Picker and dialog items pass clicks to static handlers on GalvoDexAppPicker and
 * GalvoDexAppDialog. Scroll items switch their canvas layer based on distance from
 * `app.centerDummy`.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Every field starts null. In this file, only ChangeToId checks `app.language` and only SetPlayed
/// checks `app.controller`; every other access assumes the field is set.
/// </summary>
public class app {

	public static GalvoDexFreeViewManager manager;  	
	public static GalvoDexAppController controller;
    public static GalvoDexAppPanels panels;
	public static GalvoDexAppViews views;
	public static GalvoDexAppAccess access;
	public static GalvoDexAppOptions options;
	public static GalvoDexAppLang language;
	public static ValdatroPrefs prefs;
	public static GalvoDexAppBackButton backButton;
	public static GalvoDexAppText texts;
	public static GalvoDexAppModel model;
	public static GalvoDexAndroidUtilities utilities;
	public static GalvoDexAppAnimation animation;
	public static GalvoDexAppState state;
	public static GalvoDexAppWebView webview;
	public static GalvoDexAppWebViewController webviewController;
	public static GalvoDexAppQR qr;
	public static GalvoDexAppHeader header;
	public static GalvoDexAppDev dev;
	public static GalvoDexAppObjectManager om;
	public static GalvoDexAppCountry country;
	public static GalvoDexAppServer server;
	public static AppOffline offline;
	public static GalvoDexAppLogin login;
	public static GalvoDexAppRegistration register;
	public static GalvoDexAppBookCodePanel bookcode;
	public static GalvoDexAppCategory category;
	public static GalvoDexAppDetails details;
	public static GalvoDexAppSearch search;
	public static GalvoDexAppLoading loading;	
	public static m3DStatic m3;
	public static GalvoDexAppUtils utils;

	//static 
	public static Color32 red = new Color32(255,0,0,255);
	public static Color32 black = new Color32(0,0,0,255);
	public static Color32 white = new Color32(255,255,255,255);
	public static Color32 blue = new Color32(0,0,255,255);
	public static Color32 valdatroBlue = new Color32(0,135,237,255);
	public static Color32 grey = new Color32(183,183,183,255);
	public static Color32 categoryGrey = new Color32(50,50,50,217);
	public static Color32 categoryBlue = new Color32(0,135,237,255);
	public static Color32 headerGreen  = new Color32(30,214,96,255);
	public static string SUGGESTED_TAG = "_javasolt";
	/// <summary>
	/// GalvoDexAppScrollItem copies centerDummy and scrollRect once in its Start, so reassigning
	/// them later does not reach items that have already started.
	/// </summary>
	public static Transform centerDummy;
	public static UnityEngine.UI.ScrollRect scrollRect;
	public static GalvoDexAppScrollExtensions scroll;

	public static string session_limit_reached_response = "SessionLimitReached";
}

public class AppScaledText : MonoBehaviour {

	public string scaledValue;
}

public class GalvoDexAppCenterDummy : MonoBehaviour {

}

public class GalvoDexAppDialogEntity : MonoBehaviour {

	/// <summary>
	/// Only the exact string "Dismiss" does anything; any other message is ignored.
	/// </summary>
	public void MessageReceiver(string msg) {
		if(msg == "Dismiss")
			GalvoDexAppDialog.DismissCallback();
	}

	public void ButtonCallback(DialogBoxButton button) {
        GalvoDexAppDialog.ButtonCallback(button);
	}
}


public class GalvoDexAppDialogEntityButton : MonoBehaviour {

	public DialogBoxButton button;
	public GameObject seperator;
	public void OnButtonClicked() {
		// Goes through the currently active dialog, so `GalvoDexAppDialog.activateDialog` must be
		// set whenever this button can be clicked.
		GalvoDexAppDialog.activateDialog.entity.ButtonCallback (button);
	}
}

public class GalvoDexAppLanguagePickerItem : MonoBehaviour {

	public Image flagImage;
	public Text text;
	public string id;

	private Image thisPanel;

	public GalvoDexAppLanguagePickerItem () {
		// If no id is assigned, ChangeToId passes an empty string.
		id = string.Empty;
	}

	public void Awake () {
		thisPanel = gameObject.GetComponent<Image> ();
	}

	public void ChangeToId () {
		// Raises the "ChangeLanguage" loading flag, which is not cleared here. If `app.language`
		// is not registered yet, it searches the scene for a GalvoDexAppLang instead, and then
		// highlights this item.
		app.manager.SetLoading ("ChangeLanguage");
		if (app.language)
			app.language.ChangeLanguage (id);
		else
			((GalvoDexAppLang)GameObject.FindObjectOfType (typeof(GalvoDexAppLang))).ChangeLanguage (id);
		ActivateUI ();
	}

	public void ActivateUI () {
		// Fetches the Image again so this works even if Awake has not run yet. The tint is
		// (0,91,158) at alpha 26, which is about 10% opacity.
		thisPanel = gameObject.GetComponent<Image> ();
		thisPanel.color = new Color32 (0, 91, 158, 26);
	}

	public void DeactivateUI () {	
		// Relies on thisPanel having been set by Awake or an earlier ActivateUI.
		thisPanel.color = new Color32 (0, 0, 0, 0);
	}


}

public class GalvoDexAppPickerItem : MonoBehaviour {

	public void DestroyPicker ( GameObject picker ) {
		// Hides the picker, then empties its "PickerHolder" child so the next fill starts with no
		// items.
		picker.SetActive (false);
		m3DStatic.DestroyAllChildren (m3DStatic.FindObject (picker, "PickerHolder"));
	}

	public void PickerCallback () {
		// The pick value is the label text shown in the "picker_text" child. FaderTurnOff sends
		// the literal "Dismiss" through the same handler.
		GalvoDexAppPicker.HandlePick(m3DStatic.FindObject(gameObject,"picker_text").GetComponent<Text>().text);
	}
}

public class GalvoDexAppPickerPanel : MonoBehaviour {

	public float destroySpeed;
	public bool isDestroy;

	public GalvoDexAppPickerPanel() {
		// By default, turning off fades for 0.3 and destroys the picker instead of hiding the
		// panel.
		destroySpeed = 0.3f;
		isDestroy = true;
	}

	public void OnEnable () {
		GameObject pickerScroll = m3DStatic.FindObject(gameObject, "Picker Scroll");
		if(pickerScroll != null){
			// On every enable, zeroes vertical scroll velocity and keeps horizontal, so leftover
			// motion from an earlier fling stops.
			pickerScroll.GetComponent<ScrollRect>().velocity = new Vector2(pickerScroll.GetComponent<ScrollRect>().velocity.x,  0);
		}
	}
	
	public void SetupTurnOffPanel ( GameObject picker ) {
        TurnOffPanel ( picker );
	}

	public void FaderTurnOff () {
		GalvoDexAppPicker.HandlePick("Dismiss");
	}

	void TurnOffPanel ( GameObject picker ) {
		// Finds the animation whose GameObject is named after the picker's instance ID; for
		// example, ID -1234 matches an object named "-1234". If several match, the last one wins.
		// If none match, anim stays null and the destroy path throws.
		GalvoDexAppAnimation anim = null;
		
		GalvoDexAppAnimation[] anims = (GalvoDexAppAnimation[]) GameObject.FindObjectsOfType(typeof(GalvoDexAppAnimation));
		foreach(GalvoDexAppAnimation a in anims) {
			if(a.gameObject.name == picker.GetInstanceID().ToString()) anim = a;
		}
		
		if(isDestroy) anim.FadeAndDestroy( picker, destroySpeed, 0);
		else {
			// The keep path hides this panel rather than the picker and needs a CanvasGroup on it.
			gameObject.SetActive(false);
			gameObject.GetComponent<CanvasGroup>().alpha = 0;
		}
	}
}

public class GalvoDexAppProject : MonoBehaviour {

	//UI Elements
	private bool projectInitialized;
	public RawImage thumbnail;
	public GalvoDex3DContainer container;
	public Text title;
	public Text description;
	public RawImage mainImage;

	public GameObject play;
	public GameObject played;
	public GameObject giftImage;
	public Image favImage;

	public GameObject center;
	public float centerTreshold;

	public bool initComplete;

	public bool hasDetails;
	public bool isSpecial;
	public bool mobileNet;

	public bool skipInit;
    private bool checkingInternetConnection;

	public bool runningPlayCheck;

	public GalvoDexAppProject () {
		// Cards open details and count as mobile-net by default.
		hasDetails = true;
		mobileNet = true;
	}

	public void Awake () {
		// If no thumbnail is assigned, uses the first direct child named "thumbnail".
		if(thumbnail == null) {
			for(int i=0; i<transform.childCount; i++)
				if(transform.GetChild(i).gameObject.name == "thumbnail") {
					thumbnail = transform.GetChild(i).gameObject.GetComponent<RawImage>();
					break;
				}
		}
	}

	public void SetImage () {
       SetImage ( null );
	}

    public void SetImage(Texture2D img){
        // Uses the container's icon, then small, then full image. The argument is used only when
        // all three are missing, so SetImage() with no argument can leave the texture null.
        if (container.iconImage != null) mainImage.texture = container.iconImage;
		else if (container.smallImage != null) mainImage.texture = container.smallImage;
		else if (container.fullImage != null) mainImage.texture = container.fullImage;
		else mainImage.texture = img;
    }

	public void Update () {

		// Initializes once, as soon as the container has data. If skipInit is cleared later,
		// initialization can still happen on a later frame.
		if(!projectInitialized && !container.IsNullOrEmpty() && !skipInit) {
			projectInitialized = true;
			InitProject();
		}
	} 
	

	//button callbacks
	public void Play () {
		StartCoroutine_Auto(Play3DScene());

	}

	//main logic
	IEnumerator Play3DScene() {
		// Prevents overlapping checks: a second tap while one is running only logs a message. The
		// flag is cleared at the end of the run.
		if(!runningPlayCheck) {
			runningPlayCheck = true;
			// Waits for the loading background to be set before raising the "Play" loading flag.
			yield return StartCoroutine_Auto(app.loading.SetBackgroundImmediate(false));
			app.manager.SetLoading("Play");

			if(!app.offline.IsOfflineModeActivated()) {
				// Wi-Fi, or mobile with play allowed, may continue. Non-MOZ categories go through
				// the access check, while MOZ loads directly after clearing the flag. Mobile alone
				// shows the network dialog, and no connection logs the type and clears the flag.
				if(app.server.internet.IsMobileAndPlay() || app.server.internet.IsWifi()) {
					if (container.category != CatType.MOZ) {
						yield return StartCoroutine_Auto( app.access.CheckSceneAccessForGalvodexApp (container) );
					} else {
						if(app.manager.IsLoading("Play")) app.manager.SetLoading(false, "Play");
						StartCoroutine_Auto( app.manager.Load3D (container) );
					}
						
				} else if(app.server.internet.IsMobile()) {
					if(app.manager.IsLoading("Play")) app.manager.SetLoading(false, "Play");
					app.server.ShowNetDialog(container);
				} else {
					UnityEngine.Debug.Log(app.server.internet.internetType.ToString());
					app.manager.SetLoading(false, "Play");
				}
			} else if(app.offline.IsOfflineModeActivated()) {
				// Offline mode loads only if the container still has access, otherwise it shows
				// the "offline_expired" toast. The loading flag is cleared either way.
				if(app.offline.HasAccess(container)) {
					StartCoroutine_Auto( app.manager.Load3D (container) );
				} else {
					app.utilities.PopToast ("offline_expired", 3);
				}
				app.manager.SetLoading(false, "Play");
			} else {
				app.manager.SetLoading(false, "Play");
				yield return StartCoroutine_Auto(app.loading.WaitForLoadingPanel());
			}
			runningPlayCheck = false;
		} else {
			UnityEngine.Debug.Log("Check already running");
		}
	} 

	public void SetProjectTexts () {

		// Flips the alignment of both texts. In RTL mode, both texts are converted using the
		// description's style and each rect's own width; otherwise each is trimmed with dots to
		// fit its rect.
		m3DStatic.ReverseTextAlignment(title);
		m3DStatic.ReverseTextAlignment(description);

		if(app.language.isRTL) {
			GUIStyle style = m3DStatic.GetDefaultStyle(description);
			title.text = kConverter.TextToRTL(container.title, title.rectTransform.rect.width, style, false, false, true);
			description.text = kConverter.TextToRTL(container.description, description.rectTransform.rect.width, style, false, false, true);
		} else {
			title.text = m3DStatic.FitTextToRectWithDots(container.title, title);
			description.text = m3DStatic.FitTextToRectWithDots(container.description, description);
		}
	}

	public void InitProject () {
		if (!skipInit) {
			if (container.isFree) {
				// The gift marker is only ever switched on here, so a reused card keeps it.
				giftImage.SetActive(true);
			}

			SetPlayed ();
			SetFavorites ();
			StartCoroutine_Auto (SetSpecial ());
			initComplete = true;
		}
	}

	public IEnumerator SetSpecial () {
		// Special cards load the full image if it is missing, then show it in place of the normal
		// texture.
		if(isSpecial) {
			if(!container.fullImage)
				yield return StartCoroutine_Auto(app.model.LoadImage(container, this, ImageType.full));
			mainImage.texture = container.fullImage;
		}
	}

	public void SetPlayed () {
		// `played` is a space-separated list of "sceneId#lexikonID" tokens. Padding both sides
		// with spaces forces whole-token matches: with played "12#3 7#1", the key 7#1 matches "
		// 7#1 ", but 2#3 does not match inside "12#3". An empty title or id, or no controller,
		// shows play.
		if(container != null && container.title != string.Empty && app.controller && (" " + app.controller.played + " ").Contains(" " + container.sceneId + "#" + container.lexikonID + " ") && container.sceneId != string.Empty && container.lexikonID != string.Empty) {
			play.SetActive(false);
			played.SetActive(true);
		} else {
			play.SetActive(true);
			played.SetActive(false);
		}
	}

	public void SetFavorites () {
		// When either id is empty, the color is left unchanged. Otherwise the icon is orange for a
		// favorite and grey for anything else.
		if(container.sceneId != string.Empty && container.lexikonID != string.Empty)
			if(app.controller.favorites.Contains(container.sceneId+"#"+container.lexikonID))
				favImage.color = new Color32(252,154,38,255);
			else
				favImage.color = new Color32(164,164,164,255); 
	}

	public void Favorites () {
		// Ignored while loading. Removal uses the "sceneId#lexikonID" key, but adding takes the
		// whole container; the icon is refreshed afterwards.
		if(!app.manager.IsLoading()) {
			if(app.controller.favorites.Contains(container.sceneId+"#"+container.lexikonID)) {
				app.controller.RemoveFavorite(container.sceneId+"#"+container.lexikonID);
			}
			else {
				app.controller.AddFavorite(container);
			}

			SetFavorites ();
		}
	}

	public void CallDetailsSetup () {
		// Opens details only when the card allows it and nothing is loading.
		if(hasDetails && !app.manager.IsLoading()) { DetailsSetup (); }
	}

	public void DetailsSetup () {
			// When not online and offline mode is off, nothing happens.
			if(app.server.internet.online) app.details.CallDetailsLoading(container);
			else if(app.offline.IsOfflineModeActivated()) app.offline.ShowOfflineDialog();
	}

	public void CallSuggestionDetailsSetup () {
		SuggestionDetailsSetup ();
	}

	public void SuggestionDetailsSetup () {
		// Skips the loading and connectivity checks and runs the details coroutine on this card.
		StartCoroutine_Auto (app.details.StartDetailsLoading(container));
	}

	public void SetShare () {
		if(!app.manager.IsLoading()) {		
			// Builds the address as server base + "/" + language id + "/" + item name, for example
			// base/en/item. Ignored while loading.
			string url = app.server.CreateUrl() + "/" + app.manager.languageId + "/" + container.extraItemName;
			NativeShareOnPlatforms.Share(url, "valdatroShare");
		}
	}
}


public class GalvoDexAppSandwichMenuButton : MonoBehaviour {
	public PanelButtonConditions buttonConditions;
	public TriBool statusSetFromCode;

	public GalvoDexAppSandwichMenuButton () {
		// Each button starts with its own fresh conditions and no status set from code.
		buttonConditions = new PanelButtonConditions();
		statusSetFromCode = TriBool.None;
	}
}


public class GalvoDexAppScrollItem : MonoBehaviour {

	public Transform center;
	private float distance;

	private Canvas thisCanvas;
	private UnityEngine.UI.ScrollRect thisScroll;

	public float distanceTreshold;
	public Vector2 prevScreen;

	public GalvoDexAppScrollItem() {

	}

	public void Awake () {

	}

	public void Start () {
		// Reads the registry once. If scrollRect is null, Update never changes the layer.
		center = app.centerDummy;

		thisCanvas = GetComponent<Canvas> ();

		thisScroll = app.scrollRect;

		prevScreen.x = Screen.width;
		prevScreen.y = Screen.height;
		// The threshold is the screen height in pixels, compared against a world-space distance.
		distanceTreshold = Screen.height;
	}

	public void Update () {
		if(thisScroll) {
			// Beyond the threshold the canvas moves to layer 4, and within it back to layer 5. For
			// example, with a height of 1920, an item 2000 away goes to layer 4.
			distance = Vector3.Distance(center.position, transform.position);
			if(distance > distanceTreshold)
				thisCanvas.gameObject.layer = 4;
			else if(thisCanvas.gameObject.layer != 5) thisCanvas.gameObject.layer = 5;
		}
		
		// After a resolution or orientation change, the threshold follows the new screen height.
		if(prevScreen.x != Screen.width || prevScreen.y != Screen.height) {
			distanceTreshold = Screen.height;
			prevScreen.x = Screen.width;
			prevScreen.y = Screen.height;
		}
	}
}

public class GalvoDexAppTextItem: MonoBehaviour {
	public GalvoDexAppTextElement element;
}

public class GalvoDexAppTextRightAlignedDummy : MonoBehaviour {

	public void Start ( ){

	}

	public void Update () {

	}
}

public class ScreenshotHolder : MonoBehaviour {

	public void Start () {

	}

	public void Update () {

	}
}

public class TitleScript: MonoBehaviour{
	public void Start(){
	}
	
	public void Update(){
	}
}

public class GalvoDexAndroidClear : MonoBehaviour {

	private GalvoDexFreeViewManager manager;

	//login
	public InputField loginUsername;
	public InputField loginPassword;
	public GameObject errorPanel;
	public Text errorPanelText;
	public Image loginEye;

	//register
	public InputField registerUsername;
	public InputField registerEmail;
	public InputField registerPassword;
	public InputField registerPasswordConfirm;
	public InputField registerCountry;
	public GameObject registerErrorPanel;
	public Text registerErrorText;
	public Image registerPasswordEye;
	public Image registerPasswordConfirmEye;

	//search
	public InputField searchField;

	//profile
	public Text profileData;
	public Text profileName;
	public Text profileUsername;
	public Text profileEmail;
	public Text profileCountry;
	public Text profilePremiumStatus;
	public Text profilePremiumDate;
	public GameObject profilePremiumButton;

	public Text sandwichLogin;
	public GameObject sandwichRegister;
	public GameObject sandwichPremium;

	private GalvoDexAppController appController;

	private string[] dateRet;

	public GalvoDexAndroidClear(){
		// Starts as an empty array. GetDate returns this same instance on every call, and nothing
		// here fills it.
		dateRet = new string[] {};
	}

	// Use this for initialization
	public void Start(){
		manager = GetComponent<GalvoDexFreeViewManager>();
		appController = GetComponent<GalvoDexAppController>();
	}
	
	// Update is called once per frame
	public void Update(){
	}

	public void ClearLogin()
	{
		// If the password is shown as plain text, masks it again and greys the eye icon to
		// 183/255, the same value as `app.grey`. Then clears both fields and hides the error
		// panel.
		if(loginPassword.inputType == InputField.InputType.Standard)
		{
			loginEye.color = new Color(183.0f/255, 183.0f/255, 183.0f/255, 1);
			loginPassword.inputType = InputField.InputType.Password;
		}
		loginUsername.text = string.Empty;
		loginPassword.text =  string.Empty;
		errorPanelText.text = string.Empty;
		errorPanel.SetActive(false);
	}

	public void ClearRegister()
	{
	}

	public void ClearSearch(){
		searchField.text = string.Empty;
	}

	public string[] GetDate(){
		return dateRet;
	}
}
