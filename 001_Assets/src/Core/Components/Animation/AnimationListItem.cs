using System;
using UnityEngine;

[Serializable]
public class AnimationListItem {
	public string id = string.Empty;
	public bool autoplay = true;
	public bool autorewind = true;
	public bool loop = false;
	public float startTime = 0;
	public float endTime = 0;
	public float speed = 1;
	public bool adjustSpeedToLongestSound = false;
	public Animation[] animations = new Animation[0];
	public AudioSource[] sounds = new AudioSource[0];

	[HideInInspector]
		public Animation longestAnimation;

	public virtual void ResetAnimation (Animation anim) {
		if (anim && anim.clip) {
			anim.cullingType = AnimationCullingType.AlwaysAnimate;
			AnimationState currentState = anim[anim.clip.name];
			currentState.time = 0;
			currentState.speed = 0;
			if (currentState.wrapMode == WrapMode.Default || currentState.wrapMode == WrapMode.Once) {
				currentState.wrapMode = WrapMode.ClampForever;
			}
			anim.Play();
		}
	}

	public virtual void ResetAnimations () {
		int i = 0;
		for (i = 0 ; i < animations.Length ; i++) ResetAnimation(animations[i]);
	}

	public virtual void ResetSound (AudioSource sound) {
		if (sound && sound.clip) {
			sound.time = 0;
			sound.Stop();
		}
	}

	public virtual void ResetSounds () {
		int i = 0;
		for (i = 0 ; i < sounds.Length ; i++) ResetSound(sounds[i]);
	}

	public virtual void ResetItem () {
		ResetAnimations();
		ResetSounds();
		SetAnimationsStartTime();
		SetSoundsStartTime();

		if (speed == 0) speed = 1;
	}

	public virtual void SetAnimationsStartTime () {
		int i = 0;
		Animation anim;
		for (i = 0 ; i < animations.Length ; i++) {
			anim = animations[i];
			if (anim && anim.clip) anim[anim.clip.name].time = startTime;
		}
	}

	public virtual void SetSoundsStartTime () {
		int i = 0;
		AudioSource audioSource;
		for (i = 0 ; i < sounds.Length ; i++) {
			audioSource = sounds[i];
			if (audioSource && audioSource.clip) audioSource.time = startTime;
		}
	}

	public virtual Animation GetLongestAnimation () {
		Animation a = null;
		int i = 0;
		Animation b;
		for (i = 0 ; i < animations.Length ; i++) {
			b = animations[i];
			if (b && b.clip) {
				if (a != null) {
					if (a[a.clip.name].length < b[b.clip.name].length) {
						a = b;
					}
				} else {
					a = b;
				}
			}
		}
		return a;
	}

	public virtual AudioSource GetLongestSound () {
		AudioSource a = null;
		int i = 0;
		AudioSource b;
		for (i = 0 ; i < sounds.Length ; i++) {
			b = sounds[i];
			if (b && b.clip && b.clip.name != kConstants.DUMMY_AUDIO_CLIP_NAME) {
				if (a == null || (a != null && a.clip && b.clip.length > a.clip.length)) {
					a = b;
				}
			}
		}
		return a;
	}

	public virtual bool HasAnimationAttached () {
		bool hasAnimation = false;
		int i = 0;
		for (i = 0 ; i < animations.Length ; i++) {
			if (animations[i] && animations[i].clip) {
				hasAnimation = true;
				break;
			}
		}
		return hasAnimation;
	}
}
