// Stands in for UnityEngine's Renderer, SpriteRenderer, Material, TextMesh, ParticleSystem and Animator: state kept, nothing drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // A shader is known by its name: the legacy additive particle shader (a glow's) has _TintColor, the others _Color.
    public class Shader : Object
    {
        private Shader(string _name) { name = _name; }

        /// <summary>
        /// Any name gives a shader here, even one that does not exist, where Unity's Find returns
        /// null.
        /// </summary>
        public static Shader Find(string _name) { return new Shader(_name); }

        internal string ColorProperty { get { return name == "Legacy Shaders/Particles/Additive" ? "_TintColor" : "_Color"; } }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        private readonly Shader shader;

        internal Material(string _name) { name = _name; }

        public Material(Shader _shader)
        {
            name = _shader.name;
            shader = _shader;
        }

        public Material(Material _source)
        {
            name = _source.name;
            shader = _source.shader;
            foreach (KeyValuePair<string, Color> c in _source.colors) colors[c.Key] = c.Value;
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        /// <summary>
        /// Only the shader's one colour property counts here, while Unity answers true for every
        /// property the shader declares.
        /// </summary>
        public bool HasProperty(string _name) { return _name == (shader == null ? "_Color" : shader.ColorProperty); }

        public Color GetColor(string _name) { Color c; return colors.TryGetValue(_name, out c) ? c : Color.white; }

        public void SetColor(string _name, Color _color) { colors[_name] = _color; }
    }

    public class Renderer : Component
    {
        private static readonly Material DefaultMaterial = new Material("Default");

        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private int m_SortingOrder;
        [SerializeField] private Material m_Material;
        [NonSerialized] private bool instanced;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
        /// <summary>
        /// With no material set, this gives a shared default material, where Unity gives null.
        /// </summary>
        public Material sharedMaterial { get { return m_Material ?? DefaultMaterial; } set { m_Material = value; instanced = false; } }

        // The renderer's own copy, made from the shared material on first use (as Unity does).
        public Material material
        {
            get
            {
                if (!instanced) { m_Material = new Material(sharedMaterial); instanced = true; }
                return m_Material;
            }
            set { sharedMaterial = value; }
        }

        // The local bounds (a sprite's) scaled by the lossy scale, around the world position.
        public Bounds bounds
        {
            get
            {
                Bounds b = LocalBounds;
                Vector3 s = transform.lossyScale, size = Vector3.Scale(b.size, s);
                // Rotation is ignored here, while Unity's bounds is the world axis-aligned box
                // around the rotated renderer.
                return new Bounds(transform.position + Vector3.Scale(b.center, s), new Vector3(Math.Abs(size.x), Math.Abs(size.y), Math.Abs(size.z)));
            }
        }

        internal virtual Bounds LocalBounds { get { return new Bounds(Vector3.zero, Vector3.zero); } }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Color m_Color = Color.white;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }

        internal override Bounds LocalBounds { get { return m_Sprite == null ? base.LocalBounds : m_Sprite.bounds; } }
    }

    public class ParticleSystemRenderer : Renderer { }

    public class TextMesh : Component
    {
        [SerializeField] private string m_Text = "";
        [SerializeField] private Color m_Color = Color.white;

        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
    }

    // Emits no particles; it plays from the start (play on awake) until stopped.
    public class ParticleSystem : Component
    {
        [SerializeField] private float m_Duration = 5f;
        [NonSerialized] private bool playing = true;

        public MainModule main { get { return new MainModule(this); } }
        public bool isPlaying { get { return playing; } }

        public void Play() { playing = true; }
        public void Stop() { playing = false; }
        public int GetParticles(Particle[] _particles) { return 0; }
        public void SetParticles(Particle[] _particles, int _size) { }

        public struct MainModule
        {
            private readonly ParticleSystem system;
            internal MainModule(ParticleSystem _system) { system = _system; }
            public float duration { get { return system.m_Duration; } set { system.m_Duration = value; } }
        }

        public struct Particle
        {
            public Color32 startColor { get; set; }
        }
    }

    /// <summary>
    /// Empty here: unlike Unity's Animator, it plays no animations and keeps no parameters.
    /// </summary>
    public class Animator : Behaviour { }
}
