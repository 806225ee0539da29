using UnityEngine;

// A big screen (an interactive board or a large display): a diagonal of at least bigScreenInches.
public partial class kScreen {
	public float bigScreenInches = 50f;

	public virtual bool HasBigScreen() {
		return Screen.dpi > 0 && Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height) / Screen.dpi >= bigScreenInches;
	}
}
