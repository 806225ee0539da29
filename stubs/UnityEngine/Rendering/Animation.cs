// Stand-in for the legacy UnityEngine.Animation, AnimationState and AnimationClip (Unity's engine is not available here):
// states play with the game clock (time, speed, wrap mode as Unity's); no curves are sampled.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AnimationCullingType { AlwaysAnimate, BasedOnRenderers, BasedOnClipBounds, BasedOnUserBounds }

    public class AnimationClip : Object
    {
        public AnimationClip() { name = ""; }
        // Settable here so that a view can give a clip its length (Unity reads it from the curves).
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }
    }

    public sealed class AnimationState
    {
        internal Animation owner;
        bool playing;
        float stored, since, speedValue = 1f;

        internal AnimationState(Animation owner, AnimationClip clip, string name)
        {
            this.owner = owner; this.clip = clip; this.name = name; wrapMode = clip != null ? clip.wrapMode : WrapMode.Default;
        }
        internal AnimationState CopyFor(Animation newOwner)
        {
            var s = (AnimationState)MemberwiseClone();
            s.owner = newOwner;
            return s;
        }

        public string name { get; set; }
        public AnimationClip clip { get; private set; }
        public float length { get { return clip != null ? clip.length : 0f; } }
        public WrapMode wrapMode { get; set; }

        WrapMode Effective { get { return wrapMode != WrapMode.Default ? wrapMode : owner != null && owner.wrapMode != WrapMode.Default ? owner.wrapMode : WrapMode.Once; } }
        // Time runs at `speed` while the state is enabled; a Once state that reaches its end stops and rewinds, as in Unity.
        void Advance()
        {
            if (playing)
            {
                stored += (Time.time - since) * speedValue;
                if (Effective == WrapMode.Once && ((speedValue > 0f && stored >= length) || (speedValue < 0f && stored <= 0f))) { playing = false; stored = 0f; }
            }
            since = Time.time;
        }
        public bool enabled { get { Advance(); return playing; } set { Advance(); playing = value; } }
        public float time { get { Advance(); return stored; } set { Advance(); stored = value; } }
        public float speed { get { return speedValue; } set { Advance(); speedValue = value; } }

        internal void Start() { Advance(); playing = true; }
        internal void Stop() { playing = false; stored = 0f; }
    }

    public class Animation : Behaviour, IEnumerable
    {
        List<AnimationState> states = new List<AnimationState>();
        AnimationClip clipValue;
        internal override void ResetAfterClone() { states = states.Select(s => s.CopyFor(this)).ToList(); }

        public WrapMode wrapMode { get; set; }
        public AnimationCullingType cullingType { get; set; }
        // The default clip; setting it also adds its state.
        public AnimationClip clip
        {
            get { return clipValue; }
            set { clipValue = value; if (value != null && this[value.name] == null) AddClip(value, value.name); }
        }
        public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }
        public IEnumerator GetEnumerator() { return states.ToList().GetEnumerator(); }

        public void AddClip(AnimationClip clip, string newName)
        {
            states.RemoveAll(s => s.name == newName);
            states.Add(new AnimationState(this, clip, newName));
        }

        public bool isPlaying { get { return states.Any(s => s.enabled); } }

        public bool Play() { return clipValue != null && Play(clipValue.name); }
        bool Play(string animation)
        {
            var state = this[animation];
            if (state == null) { Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
            foreach (var s in states) if (s != state) s.Stop();
            state.Start();
            return true;
        }

        internal override string Shown()
        {
            if (states.Count == 0) return "no clips";
            return string.Join("; ", states.Select(s => ShownText.Q(s.name) + (s.enabled ? " playing " : " stopped ") + ShownText.F(s.time) + "/" + ShownText.F(s.length)
                + " speed " + ShownText.F(s.speed) + (s.clip == clipValue ? " (default)" : "")));
        }
    }
}
