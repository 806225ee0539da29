// The player's modes and setup choices, and the player's parts its setup names.
using UnityEngine;

// <product>_<platform>: the self-updater reads the version file under these two names.
public enum RenderPlayerMode { Unset, GalvoDex_Android, GalvoDex_Android_Chinese, GalvoDex_Ios }

public enum ServiceStartAction { Wait }

public enum TelriLiaCommunicationMode { InternalService }

public enum RenderPlayerCustomSetupOptions { OnlyFlatSkinResources }

// The player's link to an outside host program (set in the setup; nothing here talks to it).
public class RenderPlayerExternalCommunication : MonoBehaviour {
}

// The critical-update dialog object of the self-updater (the critical update opens the update scene instead).
public class RenderPlayerCriticalUpdateAvailable : MonoBehaviour {
}
