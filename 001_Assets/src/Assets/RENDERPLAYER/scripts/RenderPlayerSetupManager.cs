/*
 * Holds per-build configuration. RenderPlayerSetupStruct describes one named setup: player mode,
 * product identity, service start and quit behaviour, bundle caching, build output and icons,
 * camera colour, and subscription and store flags, with defaults set in its constructor.
 * RenderPlayerSetupManager is a component that keeps an array of these setups together with the
 * selected setupMode, a list of scene names and paths to validate. Both are serializable, so their
 * values can be edited in the Unity inspector.
 */
using UE = UnityEngine;
using UnityEngine;
using UnityScript.Lang;

/// <summary>
/// Not a component: being serializable lets Unity store it inline in the manager's
/// setupModeSettings array.
/// </summary>
[System.Serializable]
public class RenderPlayerSetupStruct
{
	public string setupName;
	public RenderPlayerMode renderPlayerMode;
	public string productName;
	public string bundleIdentifier;
	/// <summary>
	/// Adds ten pixels of space in the inspector, which visually groups the fields that follow.
	/// </summary>
	[Space(10f)]
	public bool useGUIServerLoader;
	public bool ignoreStartupHelp;
	public bool debugMessages;
	public ServiceStartAction startAction;
	public ServiceQuitAction quitAction;
	public TelriLiaCommunicationMode telriLiaCommunicationMode;
	public UnityEngine.RuntimePlatform[] externalDataAccessModes;
	public  string galvoDexOpenUrl;
	public bool useLanguageTemplate;
	public bool useBundleCaching;
	/// <summary>
	/// Given in megabytes; the default is 150, with caching switched on.
	/// </summary>
	public int bundleCacheSizeInMB;
	public UnityEngine.TextAsset[] dbInitOverrides;
	public UnityEngine.GameObject[] keepTheseObjects;
	[Space(10f)]
	public bool forceSingleInstance;
	public bool runInBackground;
	public RenderPlayerCustomSetupOptions[] customSetupOptions;
	[Space(10f)]
	public string buildIconFolder;
	public  string[] buildIconNames;
	public UnityEngine.RuntimePlatform buildTargetGroupSelector;
	public string editorBuildTarget;
	public string editorBuildOption;
	public string buildFolderPrefix;
	public string buildFolderPostfix;
	public string buildFile;
	public UnityEngine.Color32 cameraBackgroundColor;
	[Space(10f)]
	public bool isSubscriptionAllowed;
	public string appServerLockID;
	public bool isPlayStoreAllowed;
	
	public RenderPlayerSetupStruct() {
		setupName = string.Empty;
		renderPlayerMode = RenderPlayerMode.Unset;
		// These placeholder defaults stay in place unless a setup sets its own product name and
		// bundle identifier.
		productName = "???";
		bundleIdentifier = "com.example.???";
		useGUIServerLoader = false;
		ignoreStartupHelp = false;
		debugMessages = false;
		startAction = ServiceStartAction.Wait;
		quitAction = ServiceQuitAction.ExternalApplicationQuitEvent;
		telriLiaCommunicationMode = TelriLiaCommunicationMode.InternalService;
		// Empty by default, so a setup lists no platforms here until configured.
		externalDataAccessModes = new UnityEngine.RuntimePlatform[] { };
		galvoDexOpenUrl = "http://www.lexicon.example/lexikon.php?cmd=getlist&let=7";
		useLanguageTemplate = true;
		useBundleCaching = true;
		bundleCacheSizeInMB = 150;
		dbInitOverrides = new UnityEngine.TextAsset[] { };
		keepTheseObjects = new UnityEngine.GameObject[] { };
		forceSingleInstance = false;
		runInBackground = false;
		// The default holds a single option, OnlyFlatSkinResources.
		customSetupOptions = new RenderPlayerCustomSetupOptions[] { RenderPlayerCustomSetupOptions.OnlyFlatSkinResources};
		buildIconFolder = "Assets/RENDERPLAYER/images/Icon";
		buildIconNames = new string[] { };
		editorBuildTarget = string.Empty;
		editorBuildOption = string.Empty;
		buildFolderPrefix = string.Empty;
		buildFolderPostfix = string.Empty;
		buildFile = string.Empty;
		// Color32 channels are bytes from 0 to 255; an alpha of 255 makes the default background
		// fully opaque.
		cameraBackgroundColor = new UnityEngine.Color32(87, 110, 156, 255);
		isSubscriptionAllowed = true;
		appServerLockID = string.Empty;
		isPlayStoreAllowed = true;
	}
}

[System.Serializable]
public class RenderPlayerSetupManager : MonoBehaviour
{
	public RenderPlayerMode setupMode;
	public RenderPlayerSetupStruct[] setupModeSettings;
	public string[] scenesInBuild;
	/// <summary>
	/// The tooltip appears when hovering the field in the inspector; it stresses that the
	/// External/Scripts folder must be kept for a release.
	/// </summary>
	[Tooltip("Fontos hogy External/Scripts ne legyen törölve release esetén!!")]
	public  string[] validateExternalNotEmpty;
	public RenderPlayer player;
	public RenderPlayerExternalCommunication valdatroCommunication;
	
	public RenderPlayerSetupManager() {
		// Unset matches the renderPlayerMode that each new setup struct starts with.
		setupMode = RenderPlayerMode.Unset;
		setupModeSettings = new RenderPlayerSetupStruct[] { };
		scenesInBuild = new string[] { };
		// The default list contains a single script path under Assets/External/Scripts.
		validateExternalNotEmpty = new string[] { "Assets/External/Scripts/TemplateEventManager/TemplateEventManager.js"};
	}
}
