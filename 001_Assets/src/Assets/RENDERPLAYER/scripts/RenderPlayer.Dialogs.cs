using UnityEngine;

// The player's parts the scene's dialogs use: the display of a failed bundle load, the way back to the app, and the
// access check before a bundle is loaded.
public partial class RenderPlayer {
	public RenderPlayerBundleLoadFailedDisplay bundleLoadFailedDisplay;

	public virtual void ShowElnono3DApp() {
		StartCoroutine(OnQuitToApp(new object[] { ApplicationQuitEvent.ToolBarExitButton }));
	}

	public virtual void CheckAccessAndLoadBundle(object[] _params) {
		StartCoroutine(k.galvoDexSceneAccessManager.RequestOpenBundle(_params));
	}
}

// What went wrong when a bundle did not load: its details shown or hidden.
public class RenderPlayerBundleLoadFailedDisplay : MonoBehaviour {
	public string details = string.Empty;
	public bool showDetails;

	public virtual void ToggleDetails() {
		showDetails = !showDetails;
	}

	public virtual void OnGUI() {
		if (showDetails) GUI.Label(new Rect(10, 10, Screen.width - 20, 60), details);
	}
}
