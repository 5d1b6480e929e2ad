// Stand-in for Unity's rendering types (no GPU here): Camera, Shader, Material, textures, Graphics,
// renderers, ParticleSystem and the GlitchEffect image effect. Nothing is drawn; each type keeps the
// state src/ sets so the game logic and a host can read it back.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float aspect { get; set; } = 16f / 9f;

        /// <summary>The first live, active, enabled camera tagged "MainCamera".</summary>
        public static Camera main
        {
            get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera"); }
        }

        /// <summary>Every live, active, enabled camera.</summary>
        public static Camera[] allCameras
        {
            get { return FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray(); }
        }

        /// <summary>Projects as an orthographic camera looking down +z: (0,0) bottom left, (1,1) top right.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 cam = transform.position;
            return new Vector3(
                (position.x - cam.x) / (2f * orthographicSize * aspect) + 0.5f,
                (position.y - cam.y) / (2f * orthographicSize) + 0.5f,
                position.z - cam.z);
        }
    }

    public class Shader : Object
    {
        internal Shader() { }

        /// <summary>Every shader exists here: returns one with that name.</summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        [NonSerialized] private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        [NonSerialized] private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        [NonSerialized] private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Shader shader { get; set; }

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
            colors["_Color"] = new Color(1f, 1f, 1f, 1f);
        }

        /// <summary>The main colour, the "_Color" property.</summary>
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0f; }
        public void SetColor(string name, Color value) { colors[name] = value; }
        public Color GetColor(string name) { Color v; return colors.TryGetValue(name, out v) ? v : default(Color); }
        public void SetTexture(string name, Texture value) { textures[name] = value; }
    }

    public class Texture : Object { }

    public class Texture2D : Texture { }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { }
    }

    public static class Graphics
    {
        /// <summary>Would draw source into dest (the screen when dest is null); nothing is drawn here.</summary>
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    /// <summary>The stand-in makes no per-renderer copy of the material.</summary>
    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material m_Material;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public Material material { get { return m_Material; } set { m_Material = value; } }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        [SerializeField] private Vector3[] m_Positions = new Vector3[0];

        /// <summary>Resizing keeps the positions that still fit; new ones are zero.</summary>
        public int positionCount
        {
            get { return m_Positions.Length; }
            set { Array.Resize(ref m_Positions, Math.Max(0, value)); }
        }

        /// <summary>Sets the first positionCount positions from the array (fewer if it is shorter).</summary>
        public void SetPositions(Vector3[] positions)
        {
            Array.Copy(positions, m_Positions, Math.Min(positions.Length, m_Positions.Length));
        }

        public Vector3 GetPosition(int index) { return m_Positions[index]; }
    }

    public class ParticleSystem : Component
    {
        [NonSerialized] private bool _playing;

        public bool isPlaying { get { return _playing; } }

        public void Play(bool withChildren = true) { SetPlaying(true, withChildren); }
        public void Stop(bool withChildren = true) { SetPlaying(false, withChildren); }

        private void SetPlaying(bool value, bool withChildren)
        {
            if (!withChildren) { _playing = value; return; }
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true)) ps._playing = value;
        }
    }
}

/// <summary>An image effect from an asset; src/ only switches it on and off.</summary>
public class GlitchEffect : UnityEngine.MonoBehaviour { }
