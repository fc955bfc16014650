// Stand-in for the Unity engine: rendering, audio, particles and animation as data holders, and a
// Camera that turns screen points into rays and world points into screen points.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Holds rendering, audio and animation settings as plain data, with a Camera that maps between
    /// screen pixels and world space through its transform.
    /// </summary>
    public class Texture : Object { public int width, height; }
    public class Texture2D : Texture { }
    public class Shader : Object { }
    public class Font : Object { }
    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Bounds bounds = new Bounds(Vector3.zero, Vector3.one);
    }
    public class Material : Object
    {
        public Color color = Color.white;
        Dictionary<string, float> floats = new Dictionary<string, float>();
        public Material() { }
        public Vector2 mainTextureOffset;
        /// <summary>
        /// Copies only the colour, whereas Unity's copy constructor copies all of the source
        /// material's properties.
        /// </summary>
        public Material(Material source) { color = source.color; }
        /// <summary>
        /// The property name is ignored and the main offset is always set, unlike Unity, which sets
        /// the named texture's offset.
        /// </summary>
        public void SetTextureOffset(string name, Vector2 offset) { mainTextureOffset = offset; }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0f; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
        public Material sharedMaterial { get { return material; } set { material = value; } }
        public Material[] materials { get { return new[] { material }; } set { material = value.Length > 0 ? value[0] : null; } }
        public bool receiveShadows, castShadows;
        /// <summary>
        /// Built from the position and scale alone, unlike Unity, whose renderer bounds enclose the
        /// rendered mesh.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh; }
    public class TrailRenderer : Renderer { public float time; }
    public class ParticleRenderer : Renderer { }
    public class LineRenderer : Renderer { }
    public class MeshFilter : Component { public Mesh mesh = new Mesh(); public Mesh sharedMesh { get { return mesh; } set { mesh = value; } } }
    public class ParticleEmitter : Component { public bool emit, enabled = true; public float minEmission, maxEmission; public Vector3 worldVelocity; }
    public class ParticleAnimator : Component { public float sizeGrow; }

    public class TextMesh : Component { public string text = ""; public Color color = Color.white; public Font font; }
    public class GUIText : Behaviour { public string text = ""; public Color color = Color.white; }
    /// <summary>A screen-space button; pixelInset is its rectangle in screen pixels.</summary>
    public class GUITexture : Behaviour
    {
        public Color color = Color.white;
        public Texture texture;
        public Rect pixelInset;
        public bool HitTest(Vector3 screenPosition) { return enabled && gameObject.activeInHierarchy && pixelInset.Contains(screenPosition); }
    }

    public enum LightShadows { None, Hard, Soft }
    public class Light : Behaviour { public Color color = Color.white; public LightShadows shadows; }

    public class AudioClip : Object { public float length; }
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }
    /// <summary>Plays nothing: each play is reported to the host by the clip's name.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        public bool loop, playOnAwake, mute;
        public AudioRolloffMode rolloffMode;
        public bool isPlaying { get; private set; }
        public void Play() { if (clip != null) { isPlaying = true; Application.report("Sound " + clip.name); } }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip c, float volumeScale = 1f) { if (c != null) Application.report("Sound " + c.name); }
    }

    public class AnimationState { public float speed = 1f, time; }
    public enum QueueMode { CompleteOthers, PlayNow }
    public class Animation : Behaviour
    {
        Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        public string playing = "";
        public bool isPlaying { get { return playing != ""; } }
        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                if (!states.TryGetValue(name, out s)) states[name] = s = new AnimationState();
                return s;
            }
        }
        public bool Play() { return true; }
        public bool Play(string name) { playing = name; return true; }
        public AnimationState PlayQueued(string name, QueueMode mode = QueueMode.CompleteOthers) { playing = name; return this[name]; }
        public void Stop() { playing = ""; }
    }
    public class Animator : Behaviour
    {
        public float speed = 1f;
        Dictionary<string, float> floats = new Dictionary<string, float>();
        public void SetFloat(string name, float value) { floats[name] = value; }
        /// <summary>
        /// An empty body, unlike Unity, which starts the named state.
        /// </summary>
        public void Play(string name) { }
    }

    public class Terrain : Behaviour
    {
        public bool drawTreesAndFoliage = true;
        public float treeDistance = 2000, basemapDistance = 1000, heightmapPixelError = 5, detailObjectDistance = 80;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f, orthographicSize = 5f, nearClipPlane = 0.3f, farClipPlane = 1000f, depth;
        public bool orthographic;
        public static Camera main { get { GameObject g = GameObject.FindWithTag("MainCamera"); return g == null ? null : g.GetComponent<Camera>(); } }
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        /// <summary>A point in view space (x right, y up, z forward) for a screen point at depth z.</summary>
        Vector3 ViewPoint(Vector3 screen)
        {
            float nx = screen.x / Screen.width * 2f - 1f, ny = screen.y / Screen.height * 2f - 1f;
            if (orthographic) return new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, screen.z);
            float t = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3(nx * t * aspect * screen.z, ny * t * screen.z, screen.z);
        }
        public Ray ScreenPointToRay(Vector3 p)
        {
            Vector3 near = transform.TransformPoint(ViewPoint(new Vector3(p.x, p.y, nearClipPlane)));
            Vector3 far = transform.TransformPoint(ViewPoint(new Vector3(p.x, p.y, nearClipPlane + 1f)));
            return new Ray(near, far - near);
        }
        public Vector3 ScreenToWorldPoint(Vector3 p) { return transform.TransformPoint(ViewPoint(p)); }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 v = transform.InverseTransformPoint(w);
            float hx, hy;
            if (orthographic) { hy = orthographicSize; hx = hy * aspect; }
            else
            {
                float t = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * (v.z == 0 ? 1e-6f : v.z);
                hy = t; hx = t * aspect;
            }
            return new Vector3((v.x / hx + 1f) * 0.5f * Screen.width, (v.y / hy + 1f) * 0.5f * Screen.height, v.z);
        }
    }
}
