using UnityEngine;

// The scene's display controls (k.control): full screen and the screenshot (freeze) mode.
public partial class kControl : kAsset
{
    public virtual void SetFullScreen(bool _fullScreen)
    {
        kGlobals.fullScreen = _fullScreen;
        Screen.fullScreen = _fullScreen;
    }

    public virtual void SetScreenshot(bool _enabled)
    {
        k.screenshotTool.SetScreenshotMode(_enabled);
    }
}
