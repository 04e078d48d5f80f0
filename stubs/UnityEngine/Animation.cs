// Stand-in for UnityEngine.Animation, AnimationState, AnimationClip and their enums: nothing moves; an Animation keeps
// its named states, and a state counts as playing from Play/CrossFade until Stop, or until its length has passed when it
// does not loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum AnimationBlendMode { Blend = 0, Additive = 1 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum AnimationPlayMode { Stop = 0, Queue = 1, Mix = 2 }

    public sealed partial class AnimationClip : Object
    {
        public AnimationClip() { name = ""; }
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }
    }

    public sealed partial class AnimationState
    {
        internal float startTime;
        internal Animation owner;

        public AnimationClip clip { get; internal set; }
        public string name { get; set; }
        public bool enabled { get; set; }
        public float weight { get; set; }
        public float speed { get; set; } = 1f;
        public int layer { get; set; }
        public AnimationBlendMode blendMode { get; set; }
        public WrapMode wrapMode { get; set; }
        public float length { get { return clip == null ? 0f : clip.length; } }
        /// <summary>
        /// time stays at whatever it was set to in this stub, since nothing advances it, unlike
        /// Unity, where it grows while the state plays; normalizedTime follows it.
        /// </summary>
        public float time { get; set; }
        public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
        public float normalizedSpeed { get { return length > 0f ? speed / length : 0f; } set { speed = value * length; } }
        public static implicit operator bool(AnimationState s) { return !ReferenceEquals(s, null); }

        internal bool Playing
        {
            get
            {
                if (!enabled) return false;
                WrapMode mode = wrapMode == WrapMode.Default ? owner.wrapMode : wrapMode;
                if (mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever || speed == 0f) return true;
                return Time.time <= startTime + length / Math.Abs(speed);
            }
        }
    }

    public sealed partial class Animation : Behaviour, IEnumerable
    {
        List<AnimationState> statesValue = new List<AnimationState>();
        int statesOf;

        // A copy made by Instantiate gets its own states the first time it uses them.
        List<AnimationState> states
        {
            get
            {
                if (statesOf != GetInstanceID())
                {
                    statesValue = statesValue.Select(s => new AnimationState { clip = s.clip, name = s.name, owner = this, wrapMode = s.wrapMode,
                        layer = s.layer, speed = s.speed, blendMode = s.blendMode }).ToList();
                    statesOf = GetInstanceID();
                }
                return statesValue;
            }
        }

        public AnimationClip clip { get; set; }
        public WrapMode wrapMode { get; set; }

        public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }
        public IEnumerator GetEnumerator() { return states.ToList().GetEnumerator(); }

        // Adds a named state for a clip (the host does this when it builds an object with animations).
        public void AddClip(AnimationClip clip, string newName)
        {
            states.RemoveAll(s => s.name == newName);
            states.Add(new AnimationState { clip = clip, name = newName, owner = this, wrapMode = clip.wrapMode });
            if (this.clip == null) this.clip = clip;
        }

        public bool isPlaying { get { return states.Any(s => s.Playing); } }
        public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.Playing; }

        static void Start(AnimationState s)
        {
            s.enabled = true;
            s.weight = 1f;
            s.time = 0f;
            s.startTime = Time.time;
        }

        public bool Play() { return clip != null && Play(clip.name); }
        public bool Play(AnimationPlayMode mode) { return Play(); }
        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
        public bool Play(string animation, PlayMode mode)
        {
            AnimationState s = this[animation] ?? states.FirstOrDefault(x => x.clip != null && x.clip.name == animation);
            if (s == null) return false;
            foreach (AnimationState o in states)
                if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) o.enabled = false;
            Start(s);
            return true;
        }

        /// <summary>
        /// Every CrossFade here plays the state at once with weight 1 and ignores fadeLength,
        /// unlike Unity, which fades it in over that time.
        /// </summary>
        public void CrossFade(string animation) { Play(animation, PlayMode.StopSameLayer); }
        public void CrossFade(string animation, float fadeLength) { Play(animation, PlayMode.StopSameLayer); }
        public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }

        public void Blend(string animation) { Blend(animation, 1f, 0.3f); }
        public void Blend(string animation, float targetWeight) { Blend(animation, targetWeight, 0.3f); }
        /// <summary>
        /// The weight is set at once and fadeLength is ignored in this stub, unlike Unity, which
        /// moves the weight toward targetWeight over fadeLength.
        /// </summary>
        public void Blend(string animation, float targetWeight, float fadeLength)
        {
            AnimationState s = this[animation];
            if (s == null) return;
            if (!s.enabled) { Start(s); }
            s.weight = targetWeight;
        }

        public void Stop() { foreach (AnimationState s in states) { s.enabled = false; s.time = 0f; } }
        public void Stop(string name) { AnimationState s = this[name]; if (s != null) { s.enabled = false; s.time = 0f; } }
        /// <summary>
        /// Sample does nothing in this stub, unlike Unity, which applies the current animation
        /// states to the object at that moment.
        /// </summary>
        public void Sample() { }
        public void SyncLayer(int layer) { }
    }
}
