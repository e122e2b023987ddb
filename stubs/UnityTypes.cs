// Stand-in for the Unity engine's value types and services: vectors, colours, time, random
// numbers, preferences, input, the application, physics 2D, sprites, textures, sound and
// animation. Only the members that the scripts and the example use.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static float Distance(Vector2 a, Vector2 b) { return (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y)); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public Vector3(float x, float y) : this(x, y, 0) { }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
        public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
        public static Vector3 operator /(Vector3 a, float f) { return new Vector3(a.x / f, a.y / f, a.z / f); }
        public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).magnitude < 1e-5f; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
        public override bool Equals(object o) { return o is Vector3 && this == (Vector3)o; }
        public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode(); }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
        public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp01(t);
            return a + (b - a) * t;
        }
        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z); }
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Vector3 u = new Vector3(q.x, q.y, q.z);
            Vector3 t = cross(u, v) * 2;
            return v + t * q.w + cross(u, t);
        }
        static Vector3 cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
    }

    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 extents { get { return size / 2; } }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }
        internal bool overlaps2D(Vector2 a, Vector2 b)
        {
            return min.x < Math.Max(a.x, b.x) && max.x > Math.Min(a.x, b.x) && min.y < Math.Max(a.y, b.y) && max.y > Math.Min(a.y, b.y);
        }
        internal bool contains2D(Vector2 p) { return p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1) { }
        public static Color clear { get { return new Color(0, 0, 0, 0); } }
        public static Color white { get { return new Color(1, 1, 1, 1); } }
        public static Color black { get { return new Color(0, 0, 0, 1); } }
    }

    public static class Mathf
    {
        public static float Clamp01(float v) { return v < 0 ? 0 : v > 1 ? 1 : v; }
    }

    public static class Time
    {
        /// <summary>
        /// A writable field in this stub, unlike Unity, where Time.time is a read-only property.
        /// </summary>
        public static float time;
        /// <summary>
        /// This has no setter and follows the engine's frame time, unlike Unity, where
        /// fixedDeltaTime is a settable physics step.
        /// </summary>
        public static float fixedDeltaTime { get { return Engine.frameTime; } }
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        /// <summary>
        /// This reseeds System.Random, so a given seed yields a different sequence here than
        /// Unity's Random gives for the same seed.
        /// </summary>
        public static void InitState(int seed) { random = new System.Random(seed); }
        /// <summary>The max is excluded for ints.</summary>
        public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }
        /// <summary>
        /// Max is never returned here, because NextDouble stays below 1; Unity's float Range can
        /// return max.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.print("" + message); }
    }

    /// <summary>Preferences in a file in Application.persistentDataPath, loaded on first use and written by Save.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string file { get { return Path.Combine(Application.persistentDataPath, "prefs.txt"); } }

        static Dictionary<string, string> all
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(file))
                        foreach (string line in File.ReadAllLines(file))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
                        }
                }
                return values;
            }
        }

        internal static void reload() { values = null; }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string v;
            int i;
            return all.TryGetValue(key, out v) && v.StartsWith("i:") && int.TryParse(v.Substring(2), out i) ? i : defaultValue;
        }
        public static string GetString(string key, string defaultValue = "")
        {
            string v;
            return all.TryGetValue(key, out v) && v.StartsWith("s:") ? v.Substring(2) : defaultValue;
        }
        public static void SetInt(string key, int value) { all[key] = "i:" + value; }
        /// <summary>
        /// Each newline becomes a space, so such a string does not read back as it was set; Unity
        /// stores the string as given.
        /// </summary>
        public static void SetString(string key, string value) { all[key] = "s:" + value.Replace("\n", " "); }
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(file, all.Select(p => p.Key + "\t" + p.Value));
        }
    }

    public enum RuntimePlatform { WindowsEditor, Android, IPhonePlayer }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static string persistentDataPath = Path.GetFullPath("data");
        /// <summary>
        /// Always Android, and isEditor is always false, whatever machine runs this; Unity reports
        /// the platform that is actually running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isEditor { get { return false; } }
        public static bool runInBackground;
        /// <summary>The example's network switch.</summary>
        public static bool networkOn = true;
        public static NetworkReachability internetReachability
        {
            get { return networkOn ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
        }
        /// <summary>
        /// This only prints the address, where Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) { Engine.print("open " + url); }
        /// <summary>Preferences are written on quit, as Unity does.</summary>
        public static void Quit()
        {
            PlayerPrefs.Save();
            Engine.print("quit");
            Engine.quit = true;
        }
        /// <summary>A renderer's part: writes a blank picture of the screen.</summary>
        public static void CaptureScreenshot(string fileName)
        {
            Directory.CreateDirectory(persistentDataPath);
            File.WriteAllBytes(Path.Combine(persistentDataPath, fileName), new Texture2D(16, 16).EncodeToPNG());
            Engine.print("screenshot " + fileName);
        }
    }

    public static class Screen
    {
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public enum KeyCode { None, Escape }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    /// <summary>A tap is one frame of a touch that began and of mouse button 0 up; the back key is Escape for one frame.</summary>
    public static class Input
    {
        static bool tapped, back;
        static Vector3 tapPoint;
        public static bool multiTouchEnabled;
        public static void tap(Vector3 worldPoint) { tapped = true; tapPoint = worldPoint; }
        public static void pressBack() { back = true; }
        internal static void endFrame() { tapped = false; back = false; }
        public static bool GetKeyDown(KeyCode key) { return key == KeyCode.Escape && back; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && tapped; }
        public static Vector3 mousePosition { get { return tapPoint; } }
        public static int touchCount { get { return tapped ? 1 : 0; } }
        /// <summary>
        /// The index is ignored and the phase is always Began, unlike Unity, which returns that
        /// touch with its real phase.
        /// </summary>
        public static Touch GetTouch(int i) { return new Touch { phase = TouchPhase.Began, position = tapPoint }; }
    }

    public class Camera : Behaviour
    {
        static Camera mainCamera = new Camera();
        public static Camera main { get { return mainCamera; } }
        /// <summary>The screen maps to the world one to one.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p) { return p; }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        /// <summary>A body of unit mass.</summary>
        public void AddForce(Vector3 force) { velocity = velocity + force * Time.fixedDeltaTime; }
        internal void fixedStep() { transform.position = transform.position + velocity * Time.fixedDeltaTime; }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 size = new Vector2(1, 1);
        public Bounds bounds
        {
            // The collider's offset and the object's rotation are ignored, unlike Unity, where the
            // bounds follow both.
            get { return new Bounds(transform.position, Vector3.Scale(new Vector3(size.x, size.y, 0), transform.lossyScale)); }
        }
    }
    public class BoxCollider2D : Collider2D { }

    /// <summary>Overlaps over the enabled colliders of active objects, with bounds from position and scale.</summary>
    public static class Physics2D
    {
        static IEnumerable<Collider2D> colliders()
        {
            return Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled);
        }
        public static Collider2D[] OverlapAreaAll(Vector2 a, Vector2 b)
        {
            return colliders().Where(c => c.bounds.overlaps2D(a, b)).ToArray();
        }
        /// <summary>With several, the one nearest the camera (lowest z).</summary>
        public static Collider2D OverlapPoint(Vector2 p)
        {
            return colliders().Where(c => c.bounds.contains2D(p)).OrderBy(c => c.transform.position.z).FirstOrDefault();
        }
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        /// <summary>
        /// Always a unit square scaled by lossyScale, unlike Unity, where the sprite's own size
        /// sets the bounds.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.Scale(new Vector3(1, 1, 0), transform.lossyScale)); } }
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        Color[] pixels;
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = Enumerable.Repeat(Color.white, width * height).ToArray();
        }
        static Texture2D black;
        /// <summary>One shared built-in texture, as in Unity.</summary>
        public static Texture2D blackTexture
        {
            get
            {
                if (black == null)
                {
                    black = new Texture2D(4, 4);
                    black.SetPixels(Enumerable.Repeat(Color.black, 16).ToArray());
                }
                return black;
            }
        }
        public Color[] GetPixels(int x, int y, int w, int h)
        {
            Color[] result = new Color[w * h];
            for (int j = 0; j < h; j++)
                for (int i = 0; i < w; i++) result[j * w + i] = pixels[(y + j) * width + x + i];
            return result;
        }
        public void SetPixels(Color[] colors) { pixels = colors.ToArray(); }
        public void Apply() { }

        /// <summary>PNG rows run top to bottom, Unity's pixels bottom to top.</summary>
        public byte[] EncodeToPNG()
        {
            byte[] data = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Color c = pixels[(height - 1 - y) * width + x];
                    int o = (y * width + x) * 4;
                    data[o] = (byte)(c.r * 255); data[o + 1] = (byte)(c.g * 255); data[o + 2] = (byte)(c.b * 255); data[o + 3] = (byte)(c.a * 255);
                }
            using (MemoryStream stream = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WritePng(data, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
                return stream.ToArray();
            }
        }

        public bool LoadImage(byte[] png)
        {
            StbImageSharp.ImageResult image;
            try { image = StbImageSharp.ImageResult.FromMemory(png, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            width = image.Width;
            height = image.Height;
            pixels = new Color[width * height];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    int o = (y * width + x) * 4;
                    pixels[(height - 1 - y) * width + x] = new Color(image.Data[o] / 255f, image.Data[o + 1] / 255f, image.Data[o + 2] / 255f, image.Data[o + 3] / 255f);
                }
            return true;
        }
    }

    /// <summary>Resources/NAME.png beside the program, and what the example registers (prefabs).</summary>
    public static class Resources
    {
        public static Object Load(string name)
        {
            Func<Object> make;
            if (Engine.resources.TryGetValue(name, out make)) return make();
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", name + ".png");
            if (!File.Exists(file)) return null;
            Texture2D t = new Texture2D(1, 1);
            t.LoadImage(File.ReadAllBytes(file));
            t.name = name;
            return t;
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1); }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            // Nothing plays: position and volume are ignored and only the clip's name is printed,
            // unlike Unity, which plays the clip there.
            Engine.print("sound " + (clip == null ? "(none)" : clip.name));
        }
    }

    /// <summary>Keeps the bools set on it.</summary>
    public class Animator : Behaviour
    {
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) { bools[name] = value; }
    }

    /// <summary>A device's part: keeps an intent's action, type and extras; startActivity prints the chooser's intent.</summary>
    public class AndroidJavaObject
    {
        public string className;
        public object[] args;
        public string action, type;
        public Dictionary<string, object> extras = new Dictionary<string, object>();

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            this.args = args;
        }

        /// <summary>
        /// Every method returns this object, and only setAction, setType and putExtra are recorded;
        /// Unity calls the Java method instead.
        /// </summary>
        public T Call<T>(string method, params object[] a)
        {
            if (method == "setAction") action = (string)a[0];
            else if (method == "setType") type = (string)a[0];
            else if (method == "putExtra") extras[(string)a[0]] = a[1];
            return (T)(object)this;
        }

        public void Call(string method, params object[] a)
        {
            if (method != "startActivity") return;
            AndroidJavaObject chooser = (AndroidJavaObject)a[0];
            AndroidJavaObject intent = (AndroidJavaObject)chooser.args[0];
            Engine.print("share '" + chooser.args[1] + "' " + intent.action + " " + intent.type + " "
                + string.Join(" ", intent.extras.Select(e => e.Key + "=[" + e.Value + "]")));
        }

        public T GetStatic<T>(string field)
        {
            if (field == "currentActivity") return (T)(object)new AndroidJavaObject("android.app.Activity");
            // Names are built rather than read from Java fields: ACTION_SEND gives
            // android.intent.action.SEND and EXTRA_TEXT gives android.intent.extra.TEXT.
            return (T)(object)(field.StartsWith("ACTION_") ? "android.intent.action." + field.Substring(7) : "android.intent.extra." + field.Substring(6));
        }

        /// <summary>
        /// No Java method runs; this returns an object named class plus method that keeps the
        /// arguments, which is where startActivity finds the chooser's intent and title.
        /// </summary>
        public T CallStatic<T>(string method, params object[] a) { return (T)(object)new AndroidJavaObject(className + "." + method, a); }

        public override string ToString() { return className + "(" + string.Join(", ", args) + ")"; }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads at the end of the frame through the builder the example registered.</summary>
        public static void LoadScene(string name) { Engine.sceneToLoad = name; }
    }
}

namespace UnityEngine.Assertions
{
    /// <summary>The scripts only name the namespace.</summary>
    public static class Assert { }
}
