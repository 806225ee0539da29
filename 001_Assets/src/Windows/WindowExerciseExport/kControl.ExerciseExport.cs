// The scene's quiz windows, and the labels switched on (the current camera's labels shown).
public partial class kControl : kAsset {
	public virtual WindowQuiz[] GetWindowQuiz() {
		return FindObjectsOfType<WindowQuiz>();
	}

	public virtual void SetTexts(bool _visible) {
		if (_visible) k.textManager.UpdateTexts();
	}
}
