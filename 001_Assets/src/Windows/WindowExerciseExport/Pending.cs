// TEMPORARY until the screenshot tool is merged.
using UnityEngine;
public enum ExerciseExportType { None, Pair, Complete, Place, Choice, Quiz, YesNo, Related }
public partial class kService { public static kControl control; public static kScreenshotTool screenshotTool; }
public partial class kWindow {
	public virtual kAsset[] GetTextsByCurrentCamera() { return new kAsset[0]; }
	public virtual kAsset GetSelectedTextRight() { return null; }
	public virtual kAsset[] GetSelectedTextWrong() { return new kAsset[0]; }
}
public static partial class kConstants {
	public const float DEFAULT_WINDOW_WIDTH = 1024f;
	public const float DEFAULT_WINDOW_HEIGHT = 768f;
	public const float TEXT2D_SCREENSHOT_FADE_MINIMUM_ALPHA_THRESHOLD = 0.1f;
}
public class kScreenshotTool : kAsset {
	public void GetScreenshot(GameObject g, ExerciseExportType t) { g.SendMessage("OnScreenshotCreated", "iVBORw0KGgo="); }
}
