/*
 * Holds a group of Animation and AudioSource references together with playback settings. ResetItem
 * resets the group in a fixed order. First each animation is rewound to time 0 with speed 0 and
 * played, so it holds its first frame, and each sound is stopped. Then both are moved to
 * startTime. Query methods find the longest animation clip and the longest sound, or test whether
 * any animation has a clip. Every loop skips entries that are null or have no clip.
 */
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
			// AlwaysAnimate lets the held state keep being evaluated even when the renderer is off
			// screen.
			anim.cullingType = AnimationCullingType.AlwaysAnimate;
			AnimationState currentState = anim[anim.clip.name];
			currentState.time = 0;
			// Speed 0 together with the Play call below freezes the clip on its current frame
			// rather than leaving it stopped.
			currentState.speed = 0;
			// Default and Once are switched to ClampForever so that a state reaching its end holds
			// the last frame; other wrap modes set earlier are kept.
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
		// Start times are applied after the resets, so they overwrite the time 0 written above;
		// with startTime 0 nothing changes.
		SetAnimationsStartTime();
		SetSoundsStartTime();

		// Only a speed of exactly 0 is replaced; negative or other values stay as they are.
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
		Animation longest = null;
		int i = 0;
		Animation current;
		for (i = 0 ; i < animations.Length ; i++) {
			current = animations[i];
			if (current && current.clip) {
				if (longest != null) {
					// Compares lengths through the clip's AnimationState; on equal lengths the
					// earlier array entry is kept.
					if (longest[longest.clip.name].length < current[current.clip.name].length) {
						longest = current;
					}
				} else {
					longest = current;
				}
			}
		}
		return longest;
	}

	public virtual AudioSource GetLongestSound () {
		AudioSource longest = null;
		int i = 0;
		AudioSource current;
		for (i = 0 ; i < sounds.Length ; i++) {
			current = sounds[i];
			// Sounds whose clip name equals kConstants.DUMMY_AUDIO_CLIP_NAME never count as the
			// longest.
			if (current && current.clip && current.clip.name != kConstants.DUMMY_AUDIO_CLIP_NAME) {
				// Strict greater-than keeps the first of equal-length sounds; for example, lengths
				// 3, 5 and 5 return the entry at index 1.
				if (longest == null || (longest != null && longest.clip && current.clip.length > longest.clip.length)) {
					longest = current;
				}
			}
		}
		return longest;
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
