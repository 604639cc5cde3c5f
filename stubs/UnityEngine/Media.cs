// Stand-in for the Unity engine: sound, particles, renderers and materials, animation, UI (art is a blank placeholder).
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object { public float length { get; set; } }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, mute, playOnAwake = true;
        public float volume = 1, pitch = 1;
        bool playing;
        float from;
        public void Play() { if (clip != null) { playing = true; from = Time.time; } }
        public void Stop() { playing = false; }
        /// <summary>
        /// Playback is judged only by elapsed Time.time against the clip length, so pitch does not
        /// change when a clip ends, unlike Unity, where a higher pitch plays it faster.
        /// </summary>
        public bool isPlaying => playing && clip != null && (loop || Time.time - from < clip.length);
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        /// <summary>
        /// The withChildren argument is ignored and child particle systems are not started, unlike
        /// Unity, where true also plays them.
        /// </summary>
        public void Play(bool withChildren) => Play();
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Vector2 mainTextureOffset;
    }

    public class Renderer : Component
    {
        Material own;
        public Material material { get => own ?? (own = new Material()); set => own = value; }
        internal override void Cloned() { if (own != null) own = (Material)own.Copy(); }
    }

    public class Texture : Object { public float mipMapBias; }
    public class Sprite : Object { }
    public class LensFlare : Behaviour { public float brightness = 1; }
    public class CanvasGroup : Behaviour { public float alpha = 1; }

    public class AnimationClip : Object { public float length { get; set; } }

    public class AnimationState
    {
        public AnimationClip clip;
        public float speed = 1;
        public float length => clip.length;
    }

    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        AnimationState playing;
        float from;
        public AnimationClip clip;
        public AnimationState this[string name] => states.TryGetValue(name, out AnimationState s) ? s : null;
        public void AddClip(AnimationClip clip, string newName)
        {
            states[newName] = new AnimationState { clip = clip };
            if (this.clip == null) this.clip = clip;
        }
        public bool Play()
        {
            foreach (AnimationState s in states.Values) if (s.clip == clip) { playing = s; from = Time.time; return true; }
            return false;
        }
        public bool isPlaying => playing != null && (Time.time - from) * playing.speed < playing.length;
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour { public string text = ""; }
    public class Image : Behaviour { public Sprite sprite; }
}
