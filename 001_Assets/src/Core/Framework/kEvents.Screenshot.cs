// The screenshot events.
public partial class kEvents {
	public virtual void DoExerciseShotTaken() {
		Send("OnExerciseShotTaken", null);
	}

	public virtual void DoScreenshotTaken() {
		Send("OnScreenshotTaken", null);
	}
}
