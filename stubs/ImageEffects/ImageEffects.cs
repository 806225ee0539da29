// Stand-in for the old Unity standard-asset image effects SunShafts and Vignetting (global namespace, as the callers use them;
// the standard assets are not available here): components that can be switched on and off; no image is processed.
using UnityEngine;

public class SunShafts : MonoBehaviour
{
}

public class Vignetting : MonoBehaviour
{
}
