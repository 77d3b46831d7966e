// Stand-in for the Unity engine's value types, renderers, UI, resources, saves, input and time
// (UnityEngine, UnityEngine.UI), not Unity itself: only what the game's scripts use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }

        public static Vector3 Scale(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }

        public override string ToString()
        {
            // Only x and y are printed here; Unity's Vector3.ToString also prints z.
            return string.Format("({0:0.00}, {1:0.00})", x, y);
        }
    }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 size;

        /// <summary>
        /// min and max are flat here, with z left at 0, and Intersects tests only x and y; Unity's
        /// Bounds work in all three axes.
        /// </summary>
        public Vector3 min { get { return new Vector3(center.x - size.x / 2, center.y - size.y / 2); } }
        public Vector3 max { get { return new Vector3(center.x + size.x / 2, center.y + size.y / 2); } }

        public bool Intersects(Bounds other)
        {
            return min.x <= other.max.x && max.x >= other.min.x && min.y <= other.max.y && max.y >= other.min.y;
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white { get { return new Color(1, 1, 1); } }
        public static Color red { get { return new Color(1, 0, 0); } }
        public static Color green { get { return new Color(0, 1, 0); } }

        public override string ToString()
        {
            // Gives a colour name rather than Unity's RGBA(...) text, and any colour other than
            // pure red or green prints as "white".
            return r == 1 && g == 0 && b == 0 ? "red" : r == 0 && g == 1 && b == 0 ? "green" : "white";
        }
    }

    public enum KeyCode { Escape }

    public enum TextAnchor { UpperLeft, UpperCenter, MiddleCenter, LowerLeft, LowerCenter, LowerRight }

    public class Sprite : Object
    {
        public float width, height;

        public Sprite(string name, float width, float height)
        {
            this.name = name;
            this.width = width;
            this.height = height;
        }
    }

    public class AudioClip : Object { }

    public class TextAsset : Object
    {
        public string text;
    }

    public class Renderer : Behaviour { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;

        public Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                // The size is the sprite size times lossyScale, centred on the position; rotation
                // and pivot are not taken into account.
                return new Bounds { center = transform.position, size = sprite == null ? Vector3.zero : new Vector3(sprite.width * scale.x, sprite.height * scale.y) };
            }
        }
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class Animator : Behaviour
    {
        public string trigger;

        public void SetTrigger(string name)
        {
            trigger = name;
        }
    }

    public class AudioSource : Behaviour
    {
        /// <summary>Every clip played, in order.</summary>
        public static List<string> played = new List<string>();

        public void PlayOneShot(AudioClip clip)
        {
            played.Add(clip.name);
            Debug.Log("sound: " + clip.name);
        }
    }

    public static class Application
    {
        public static string loadedLevelName = "";
        public static int targetFrameRate;

        public static void LoadLevel(string name)
        {
            Engine.nextLevel = name;
        }

        public static void LoadLevelAsync(string name)
        {
            Engine.nextLevel = name;
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float time;
        /// <summary>
        /// A fixed 1/60 s times timeScale, so each frame is one sixtieth of a second; Unity
        /// measures the real frame time.
        /// </summary>
        public static float deltaTime { get { return timeScale / 60f; } }
    }

    public static class Input
    {
        internal static HashSet<object> pressed = new HashSet<object>();

        /// <summary>Called by the host: the key or tap counts as pressed during the next frame.</summary>
        public static void Press(object keyOrButton)
        {
            pressed.Add(keyOrButton);
        }

        public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return pressed.Contains(button); }
    }

    public static class Random
    {
        public static System.Random generator = new System.Random();

        public static float Range(float min, float max)
        {
            return min + (float)generator.NextDouble() * (max - min);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    /// <summary>Reads Resources/ beside the program: text files, PNG sprites and the host's prefabs.</summary>
    public static class Resources
    {
        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(GameObject))
                return Engine.Prefab(path) as T;
            string dir = Path.Combine(Root, Path.GetDirectoryName(path));
            string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault();
            return file == null ? null : new TextAsset { name = path, text = File.ReadAllText(file) } as T;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return Directory.GetFiles(Path.Combine(Root, path), "*.png").OrderBy(f => f, StringComparer.Ordinal).Select(f =>
            {
                byte[] header = File.ReadAllBytes(f);
                int width = header[16] << 24 | header[17] << 16 | header[18] << 8 | header[19];
                int height = header[20] << 24 | header[21] << 16 | header[22] << 8 | header[23];
                return new Sprite(Path.GetFileNameWithoutExtension(f), width / 100f, height / 100f);
            }).OfType<T>().ToArray();
        }
    }

    /// <summary>Saved values in a file, read at first use and written at each change. Its path comes
    /// from the PLAYERPREFS setting (an environment variable), else PlayerPrefs.txt in the working folder.</summary>
    public static class PlayerPrefs
    {
        public static string path = Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "PlayerPrefs.txt";
        static Dictionary<string, string> values;
        static string loadedPath;

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null || loadedPath != path)
                {
                    loadedPath = path;
                    values = File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static int GetInt(string key) { return HasKey(key) ? int.Parse(Values[key]) : 0; }
        public static string GetString(string key) { return HasKey(key) ? Values[key] : ""; }
        public static void SetInt(string key, int value) { SetString(key, value.ToString()); }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            File.WriteAllLines(path, Values.Select(p => p.Key + "\t" + p.Value));
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public float fillAmount = 1;
        public Color color = Color.white;

        /// <summary>
        /// Does nothing here; in Unity it resizes the image to its sprite's pixel size.
        /// </summary>
        public void SetNativeSize() { }
    }

    public class LayoutElement : Behaviour
    {
        public float preferredHeight;
    }
}
