// The dialog manager's members on the k-component base (kWindowDialogManager overrides them).
public partial class kAsset {
	public virtual void OnApplicationFocus(bool hasFocus) {}
	public virtual void OnWindowDialogClosed(object[] _params) {}
	public virtual kWindowDialog GetWindowDialog(string _windowId) { return null; }
	public virtual void ShowGalvodexFreeLimitReachedDialog(string _limitResetDate, string _premiumUrl) {}
	public virtual void ShowGalvodexFreeLimitReachedDialog(string _limitResetDate, string _premiumUrl, string lexikonId) {}
	public virtual void ShowGalvodexOpenPremiumContentDialog(object[] _params, int _remaining, string _premiumUrl, SceneOpenMode _openMode) {}
	public virtual void ShowGalvodexOpenPremiumContentDialog(object[] _params, int _remaining, string _premiumUrl, SceneOpenMode _openMode, string lexikonId) {}
	public virtual void ShowGalvodexRegisterNewAccountDialog(object[] _params, SceneOpenMode _openMode) {}
	public virtual void ShowGalvodexRegisterNewAccountDialog(object[] _params, SceneOpenMode _openMode, string lexikonId) {}
	public virtual void ShowNarrationLoadingDialog(kAnimationPlayer _narrAnimPlayer) {}
	public virtual void ShowQuitWindowDialog() {}
	public virtual void ShowBackToMenu3DWindowDialog() {}
	public virtual void ShowNavigateToMenu3DDialog() {}
	public virtual void ShowOpenRelatedDialog(RelatedStruct _related) {}
	public virtual void ShowOpenRelatedDialog(RelatedStruct _related, string _startButton) {}
	public virtual void HideAllDialogs() {}
	public virtual void HideOpenRelatedDialog() {}
	public virtual void ShowLoadFailedDialog() {}
	public virtual void ShowAccessForbiddenDialog() {}
	public virtual void ShowUnknownErrorContactDialog() {}
	public virtual void ShowBigScreenDialog() {}
	public virtual void ShowBigScreenBookLicenceDialog() {}
	public virtual void ShowBigScreenStudentDialog() {}
	public virtual void ShowBigScreenFreeUserDialog() {}
	public virtual void ShowCriticalUpdateDialog() {}
	public virtual void ShowCommonUpdateDialog() {}
	public virtual void ShowUpdateFailedDialog() {}
	public virtual void ProcessButtonPress(kWindowDialog dialog, string button) {}
	public virtual void ExecuteQueuedSceneStartRequest() {}
}
