using UnityEngine;

// The scene's animation with narration: played on without waiting for the narration.
public partial class kAnimationPlayer : kAsset {
	public virtual void PlayWithoutNarration() {
		Animation animation = GetComponent<Animation>();
		if (animation) animation.Play();
	}
}
