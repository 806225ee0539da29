using UnityEngine;

// The screenshot button of the scene's GUI, with the panel shown while the scene is held for a screenshot.
public class TakeScreenshotButton : MonoBehaviour
{
    public GameObject screenshotPanel;
}
