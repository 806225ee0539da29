using System.Collections;
using UnityEngine;

// The members of the screenshot tool that its component overrides.
public partial class kAsset {
	public virtual void OnLanguageChanged() {}
	public virtual void OnBeforeCameraChange() {}
	public virtual void GetScreenshot(GameObject callback, ExerciseExportType type) {}
	public virtual Texture2D GetScreenshot() { return null; }
	public virtual Texture2D GetScreenshot(Rect rect) { return null; }
	public virtual bool IsScreenshotInProgress() { return false; }
	public virtual IEnumerator CreateAndSendScreenshot() { yield break; }
	public virtual IEnumerator CreateAndSendScreenshot(Rect rect) { yield break; }
	public virtual IEnumerator DoScreenshotExercise() { yield break; }
	public virtual IEnumerator DoScreenshot() { yield break; }
	public virtual IEnumerator DoScreenshot(Rect frameRect) { yield break; }
	public virtual IEnumerator DoScreenshot(Rect frameRect, Rect cropRect, bool isExercise) { yield break; }
	public virtual void DisableFullscreenMode() {}
	public virtual void SendPNG(Texture2D texture) {}
	public virtual bool IsTakingScreenshot() { return false; }
	public virtual void SetScreenshotMode(bool enabled) {}
	public virtual void SetScreenshotColors(ExerciseExportType type) {}
	public virtual void SetOriginalColors(ExerciseExportType type) {}
	public virtual void SetTexts() {}
	public virtual void OnScreenshotModeEnabled(object[] _params) {}
	public virtual void OnScreenshotModeDisabled() {}
}
