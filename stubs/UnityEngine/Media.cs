// Stand-in for UnityEngine (Unity's engine): the legacy Animation component with its clip states, audio clips and
// sources, and particle systems. They keep their state (which clip plays and for how long, which sound is
// playing) and make no picture or sound.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class TrackedReference { }

    public class AnimationClip : Object
    {
        public float length = 1f;
        public WrapMode wrapMode;
    }

    public class AnimationState : TrackedReference
    {
        public bool enabled;
        public float weight, time, speed = 1f, length = 1f;
        public int layer;
        public WrapMode wrapMode;
        public float normalizedTime { get => length > 0f ? time / length : 0f; set => time = value * length; }
        internal AnimationState Copy() => (AnimationState)MemberwiseClone();
    }

    // States are made on first use of a clip name (a clip is 1 s long unless AddClip says otherwise). Time runs
    // for enabled states each frame; a Once clip stops and rewinds at its end. Cross-fades switch at once.
    public class Animation : Behaviour
    {
        Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        public AnimationClip clip;
        public WrapMode wrapMode;

        public AnimationState this[string name]
        {
            get
            {
                if (!states.TryGetValue(name, out AnimationState s)) states[name] = s = new AnimationState();
                return s;
            }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            AnimationState s = this[newName];
            s.length = clip.length; s.wrapMode = clip.wrapMode;
        }

        public bool Play() { if (clip == null) return false; if (!states.ContainsKey(clip.name)) AddClip(clip, clip.name); return Play(clip.name); }
        public bool Play(string animation)
        {
            AnimationState s = this[animation];
            foreach (AnimationState o in states.Values) if (o != s && o.layer == s.layer) Stop(o);
            if (!s.enabled) s.time = 0f;
            s.enabled = true;
            s.weight = 1f;
            return true;
        }
        public void CrossFade(string animation, float fadeLength) => Play(animation);
        public void Stop() { foreach (AnimationState s in states.Values) Stop(s); }
        public void Stop(string name) { if (states.TryGetValue(name, out AnimationState s)) Stop(s); }
        static void Stop(AnimationState s) { s.enabled = false; s.time = 0f; }
        public bool IsPlaying(string name) => states.TryGetValue(name, out AnimationState s) && s.enabled;

        internal void Advance(float dt)
        {
            foreach (AnimationState s in states.Values)
            {
                if (!s.enabled) continue;
                s.time += dt * s.speed;
                WrapMode mode = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
                if (mode == WrapMode.ClampForever) { if (s.time > s.length) s.time = s.length; }
                else if (mode != WrapMode.Loop && mode != WrapMode.PingPong && s.time >= s.length) Stop(s);
            }
        }

        internal override void OnCloned(Component source)
        {
            foreach (var kv in ((Animation)source).states) states[kv.Key] = kv.Value.Copy();
        }
    }

    public class AudioClip : Object { }

    // Plays (isPlaying) from Play until Stop, while the source is enabled and its object active.
    public class AudioSource : Behaviour
    {
        [System.NonSerialized] bool playing;
        public AudioClip clip;
        public bool isPlaying => playing && isActiveAndEnabled;
        public void Play() => playing = isActiveAndEnabled;
        public void Stop() => playing = false;
    }

    public class ParticleSystem : Component
    {
        [System.NonSerialized] bool playing;
        public bool isPlaying => playing;
        public void Play() { foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) p.playing = true; }
        public void Stop() { foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) p.playing = false; }
        public void Clear() { }
    }
}
