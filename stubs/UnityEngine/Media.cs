// Stand-in for what Unity draws, sounds and reads from devices: renderers, materials, particles,
// lights, sprites, textures, the webcam, audio, gizmos and the camera. Nothing is shown or heard:
// each records what it was told (state to read back; sounds as lines in Host.Log). The camera does
// the real maths of turning a screen point into a ray.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Material : Object
    {
        [NonSerialized] private readonly Dictionary<string, object> _properties = new Dictionary<string, object>();

        public Texture mainTexture { get; set; }
        public void SetColor(string name, Color value) { _properties[name] = value; }
        public Color GetColor(string name) { return _properties.TryGetValue(name, out var v) ? (Color)v : Color.white; }
        public void SetTextureOffset(string name, Vector2 value) { _properties[name + "Offset"] = value; }
    }

    public class Renderer : Component
    {
        [NonSerialized] private Material _material;
        public bool enabled { get; set; } = true;
        public Material material { get { return _material ?? (_material = new Material()); } set { _material = value; } }
        /// <summary>
        /// Always a one-element array holding material, whereas Unity returns a copy of every
        /// material on the renderer.
        /// </summary>
        public Material[] materials { get { return new[] { material }; } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public class TrailRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        /// <summary>
        /// This stub keeps exactly two positions, so SetPosition with an index outside 0 to 1
        /// throws. Unity instead sizes the list through positionCount.
        /// </summary>
        [NonSerialized] private readonly Vector3[] _positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) { _positions[index] = position; }
    }

    public class ParticleSystem : Component
    {
        [NonSerialized] private bool _playing;
        public Color startColor { get; set; } = Color.white;
        public bool isPlaying { get { return _playing; } }
        public bool isStopped { get { return !_playing; } }
        /// <summary>
        /// Always 0 in this stub, which spawns no particles. In Unity this is the number of live
        /// particles.
        /// </summary>
        public int particleCount { get { return 0; } }
        public void Play() { _playing = true; }
        public void Stop() { _playing = false; }
    }

    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
    }

    public static class RenderSettings
    {
        public static Color ambientLight { get; set; } = Color.white;
        public static Rendering.AmbientMode ambientMode { get; set; }
    }

    /// <summary>Placeholder art: the host makes empty sprites with new Sprite().</summary>
    public sealed class Sprite : Object { }

    public class Texture : Object { }

    public class WebCamTexture : Texture
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; Host.Record("WebCamTexture plays"); }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = lengthSamples / (float)frequency };
        }
    }

    /// <summary>Plays until Stop, or until the clip's length has passed unless it loops.</summary>
    public class AudioSource : Behaviour
    {
        [NonSerialized] private bool _playing;
        [NonSerialized] private float _played;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool isPlaying { get { return _playing; } }

        public void Play()
        {
            if (clip == null) return;
            _playing = true;
            _played = 0f;
            Host.Record(name + " plays " + clip.name);
        }

        public void Stop() { _playing = false; }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null) Debug.LogError("PlayOneShot was called with a null AudioClip.");
            else Host.Record(name + " plays one shot " + clip.name);
        }

        internal override void EngineUpdate()
        {
            if (!_playing || AudioListener.pause) return;
            _played += Time.unscaledDeltaTime;
            if (!loop && _played >= clip.length) _playing = false;
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        /// <summary>
        /// Every Gizmos draw call has an empty body here and draws nothing, while Unity draws these
        /// shapes in the Scene view.
        /// </summary>
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawIcon(Vector3 center, string name) { }
        public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
    }

    /// <summary>A perspective camera over the stand-in Screen; Camera.main is the one tagged MainCamera.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;

        public static Camera main
        {
            get { return Engine.LiveComponents().OfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera"); }
        }

        internal Vector2 Tangents
        {
            get
            {
                float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
                return new Vector2(t * Screen.width / Screen.height, t);
            }
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            var t = Tangents;
            var local = new Vector3((position.x / Screen.width * 2f - 1f) * t.x, (position.y / Screen.height * 2f - 1f) * t.y, 1f);
            return new Ray(transform.position, transform.rotation * local);
        }
    }

    public class Canvas : Behaviour { }

    public class CanvasGroup : Component
    {
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }

    public static class RectTransformUtility
    {
        /// <summary>Where the screen point's ray meets the rectangle's plane; with no camera the canvas is the screen.</summary>
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            var ray = cam == null ? new Ray(new Vector3(screenPoint.x, screenPoint.y, rect.position.z - 1000f), Vector3.forward) : cam.ScreenPointToRay(screenPoint);
            var ok = new Plane(rect.rotation * Vector3.back, rect.position).Raycast(ray, out var enter);
            worldPoint = ok ? ray.GetPoint(enter) : Vector3.zero;
            return ok;
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum AmbientMode { Skybox = 0, Trilight = 1, Flat = 3, Custom = 4 }
}
