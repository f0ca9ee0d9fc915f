// Stand-in for the rest of the Unity engine the scripts name: Debug, Application, attributes, and plain-data renderers, materials, sprites, particles, audio, lights, TextMesh, Resources.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogException(Exception exception) => EngineHost.LogException(exception);

        private static void Write(string prefix, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            // Line breaks in the message become spaces and the text goes to standard output,
            // whereas Unity keeps multi-line messages intact in its own log.
            Console.WriteLine(prefix + text.Replace("\r\n", " ").Replace('\n', ' '));
        }
    }

    public enum SystemLanguage
    {
        Chinese = 6,
        English = 10,
        ChineseSimplified = 40,
        ChineseTraditional = 41,
        Unknown = 42
    }

    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public static class Application
    {
        public static SystemLanguage systemLanguage
        {
            // Only two languages are ever reported, chosen from the current culture: "zh" gives
            // ChineseSimplified and anything else gives English. Unity reports the operating
            // system's language from its full list.
            get { return CultureInfo.CurrentCulture.TwoLetterISOLanguageName == "zh" ? SystemLanguage.ChineseSimplified : SystemLanguage.English; }
        }

        /// <summary>
        /// Fixed at LinuxPlayer, whereas Unity reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Only logs a line, whereas Unity shuts the player down.
        /// </summary>
        public static void Quit() => Debug.Log("Application.Quit");
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    public class Shader : Object
    {
        /// <summary>
        /// Always returns a new shader carrying the given name, even for a name that matches
        /// nothing, whereas Unity returns null when no shader is found.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Sprite : Object
    {
    }

    public class Font : Object
    {
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;

        public Material() { }
        public Material(Shader shader) => this.shader = shader;

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            color = source.color;
        }
    }

    public enum LineTextureMode
    {
        Stretch = 0,
        Tile = 1,
        DistributePerSegment = 2,
        RepeatPerSegment = 3
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
        public bool receiveShadows = true;
        [SerializeField] private Material m_Material;
        [NonSerialized] private bool ownMaterial;

        public Material sharedMaterial
        {
            get { return m_Material; }
            set { m_Material = value; ownMaterial = false; }
        }

        // As the engine: the first use makes this renderer's own copy of the shared material.
        public Material material
        {
            get
            {
                if (!ownMaterial)
                {
                    m_Material = m_Material == null ? new Material { name = "Default-Material (Instance)" } : new Material(m_Material) { name = m_Material.name + " (Instance)" };
                    ownMaterial = true;
                }
                return m_Material;
            }
            set
            {
                m_Material = value;
                ownMaterial = true;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public Vector2 size = Vector2.one;
    }

    public class TrailRenderer : Renderer
    {
        /// <summary>
        /// Empty here, whereas Unity erases the trail's points.
        /// </summary>
        public void Clear() { }
    }

    public class LineRenderer : Renderer
    {
        public float startWidth = 1f;
        public float endWidth = 1f;
        public LineTextureMode textureMode;
        [SerializeField] private Vector3[] positions = new Vector3[2];

        public int positionCount
        {
            get { return positions.Length; }
            set { Array.Resize(ref positions, Math.Max(0, value)); }
        }

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Light : Behaviour
    {
        public float shadowStrength = 1f;
    }

    public class ParticleSystem : Component
    {
        [SerializeField] private MinMaxGradient startColor = new MinMaxGradient(Color.white);
        [NonSerialized] private bool playing;

        public MainModule main => new MainModule(this);
        public bool isPlaying => playing;
        public void Play() => playing = true;
        public void Stop() => playing = false;

        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) => this.system = system;

            public MinMaxGradient startColor
            {
                get { return system.startColor; }
                set { system.startColor = value; }
            }
        }

        public struct MinMaxGradient
        {
            public Color color;

            public MinMaxGradient(Color color) => this.color = color;

            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }
    }

    public class AudioClip : Object
    {
        public float length = 1f;
    }

    // Plays nothing; isPlaying holds for the clip's length of unscaled time unless looping or stopped.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        [NonSerialized] private double startedAt = -1.0;

        public bool isPlaying
        {
            get
            {
                if (startedAt < 0.0 || clip == null) return false;
                return loop || Time.unscaled - startedAt < clip.length;
            }
        }

        public void Play() => startedAt = Time.unscaled;
        public void Stop() => startedAt = -1.0;
    }

    // A blank object of the asked type named after the path; null for GameObject, components and Object itself.
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            Type t = typeof(T);
            // No asset is ever read from the path. Unlike Unity, which gives null for a path with
            // no asset, any other concrete type yields a fresh object for any path.
            if (t == typeof(Object) || t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) || t.IsAbstract) return null;
            var o = (T)Activator.CreateInstance(t, true);
            o.name = path.Substring(path.LastIndexOf('/') + 1);
            return o;
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off = 0,
        On = 1,
        TwoSided = 2,
        ShadowsOnly = 3
    }
}
