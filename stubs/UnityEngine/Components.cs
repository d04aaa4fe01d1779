// Stand-in for the engine's built-in components and assets. Audio, video, cameras, renderers and
// materials keep their values and make no sound or picture. The Animator plays the clips that the
// host registers on it (AddClip: a trigger or state name, a length and the animation events it
// sends), since what a clip does is asset content.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        private bool _playing;
        private float _startTime;

        public bool isPlaying => _playing && (loop || Time.time - _startTime < (clip == null ? 0 : clip.length));

        public void Play()
        {
            _playing = true;
            _startTime = Time.time;
        }

        public void Stop() => _playing = false;

        /// <summary>
        /// Has no effect in this stub, not even on isPlaying; Unity plays the given clip once,
        /// alongside whatever the source is already playing.
        /// </summary>
        public void PlayOneShot(AudioClip clip)
        {
        }
    }

    public struct AnimatorStateInfo
    {
        internal string state;

        public bool IsName(string name) => state == name;
    }

    public class Animator : Behaviour
    {
        [Serializable]
        public class Clip
        {
            public string name;
            public float length;
            public List<Event> events = new List<Event>();
        }

        [Serializable]
        public class Event
        {
            public float time;
            public string function;
            public string argument;
        }

        [SerializeField] private List<Clip> clips = new List<Clip>();
        private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        private Clip _playing;
        private float _clipTime;

        public float speed = 1f;

        /// <summary>The state now playing: the last clip started, until it ends.</summary>
        public string state { get; private set; } = "";

        /// <summary>Every trigger set and state played, in order (the host's and tests' view).</summary>
        public readonly List<string> played = new List<string>();

        /// <summary>The stand-in's own: registers what a trigger or state does (length in seconds, then events as time, method name and optional argument).</summary>
        public Animator AddClip(string name, float length, params (float time, string function, string argument)[] events)
        {
            clips.Add(new Clip { name = name, length = length, events = events.Select(e => new Event { time = e.time, function = e.function, argument = e.argument }).ToList() });
            return this;
        }

        public void SetBool(string name, bool value) => _bools[name] = value;

        public void SetTrigger(string name) => Play(name);

        public void Play(string stateName)
        {
            played.Add(stateName);
            Clip clip = clips.FirstOrDefault(c => c.name == stateName);
            if (clip == null) return;
            _playing = clip;
            _clipTime = 0;
            state = stateName;
            Advance(0);
        }

        /// <summary>
        /// Ignored in this stub, so neither state nor played changes; Unity's Animator jumps to the
        /// state with that hash.
        /// </summary>
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
        }

        /// <summary>
        /// Always false here; Unity reports true while a layer blends between states.
        /// </summary>
        public bool IsInTransition(int layerIndex) => false;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { state = state };

        internal void Advance(float dt)
        {
            Clip clip = _playing;
            if (clip == null) return;
            float from = _clipTime;
            _clipTime += dt * speed;
            foreach (Event e in clip.events)
            {
                bool due = e.time <= _clipTime && (e.time > from || (from == 0 && e.time == 0 && dt == 0));
                if (!due || _playing != clip || !isActiveAndEnabled) continue;
                EngineLoop.SendMessage(gameObject, e.function, e.argument);
            }
            if (_playing == clip && _clipTime >= clip.length)
            {
                _playing = null;
            }
        }
    }

    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0, 0, 1, 1);

        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));
    }

    public class Canvas : Behaviour
    {
        public bool overrideSorting;
        public int sortingOrder;

        public static void ForceUpdateCanvases() => UI.VerticalLayoutGroup.LayoutAll();
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public class CanvasRenderer : Component
    {
        public float alpha = 1f;

        public void SetAlpha(float alpha) => this.alpha = alpha;
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class SphereCollider : Collider
    {
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
    }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        private readonly Color[] _pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            _pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color) => _pixels[y * width + x] = color;

        public void Apply()
        {
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        /// <summary>
        /// Keeps only the texture; rect, pivot and pixelsPerUnit are dropped, while Unity's sprite
        /// keeps them.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => new Sprite { texture = texture };
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// The camera is ignored and x and y come back unchanged, which matches Unity only when cam
        /// is null; with a camera Unity projects the point onto the screen.
        /// </summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => new Vector2(worldPoint.x, worldPoint.y);
    }
}
