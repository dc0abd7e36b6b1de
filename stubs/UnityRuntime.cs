// Plain stand-in for the Unity engine API: time, input set by the host, application paths and
// quitting, resources, textures with real pixels (decoded and encoded by StbImageSharp and
// StbImageWriteSharp), cameras with a simple orthographic mapping and box-collider ray casts.
// Camera.Render draws nothing: there is no renderer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        /// <summary>
        /// Unlike Unity, where realtimeSinceStartup is wall-clock time unaffected by timeScale,
        /// this stub just returns time.
        /// </summary>
        public static float realtimeSinceStartup => time;
    }

    public enum KeyCode { None = 0, Escape = 27 }

    /// <summary>Pointer and key state for the current frame, set by the host; edges last one frame.</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        static bool held, down, up;
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static void SetButton(bool pressed)
        {
            if (pressed == held) return;
            held = pressed; down = pressed; up = !pressed;
        }
        public static void PressKey(KeyCode key) => keysDown.Add(key);
        internal static void EndFrame() { down = up = false; keysDown.Clear(); }
        internal static void Reset() { EndFrame(); held = false; mousePosition = Vector3.zero; }
        public static bool GetButtonDown(string name) => name == "Fire1" && down;
        public static bool GetButtonUp(string name) => name == "Fire1" && up;
        /// <summary>
        /// Only button 0 is tracked here; Unity also reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
    }

    public static class Application
    {
        /// <summary>The CLOTHES_DATA environment variable, else a folder beside the program.</summary>
        public static string persistentDataPath =>
            Environment.GetEnvironmentVariable("CLOTHES_DATA") ?? Path.Combine(AppContext.BaseDirectory, "PersistentData");
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static string dataPath => AppContext.BaseDirectory;
        public static event Func<bool> wantsToQuit;
        public static bool HasQuit { get; private set; }
        public static void Quit()
        {
            if (wantsToQuit == null || wantsToQuit.GetInvocationList().All(d => ((Func<bool>)d)())) HasQuit = true;
        }
        internal static void Reset() { wantsToQuit = null; HasQuit = false; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("warning: " + message);
    }

    public class TextAsset : Object
    {
        public string text;
    }

    /// <summary>Loads from the Resources folder beside the program: .json/.txt as text, .png as images.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            var dir = Path.Combine(AppContext.BaseDirectory, "Resources");
            var file = Directory.GetFiles(dir, path + ".*").FirstOrDefault();
            if (file == null) return null;
            if (typeof(T) == typeof(TextAsset)) return new TextAsset { text = File.ReadAllText(file), name = path } as T;
            var tex = new Texture2D(2, 2) { name = path };
            tex.LoadImage(File.ReadAllBytes(file));
            if (typeof(T) == typeof(Sprite)) return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one / 2) as T;
            return tex as T;
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    /// <summary>Pixels are stored bottom row first, as Unity's GetPixels orders them; coordinates repeat.</summary>
    public class Texture2D : Texture
    {
        internal Color[] pixels;
        public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
        int Index(int x, int y) => ((y % height + height) % height) * width + (x % width + width) % width;
        public Color GetPixel(int x, int y) => pixels[Index(x, y)];
        public void SetPixel(int x, int y, Color c) => pixels[Index(x, y)] = c;
        public Color[] GetPixels() => (Color[])pixels.Clone();
        public void SetPixels(Color[] colors)
        {
            if (colors.Length != pixels.Length) throw new ArgumentException("SetPixels needs one colour per pixel");
            Array.Copy(colors, pixels, pixels.Length);
        }
        /// <summary>
        /// Empty here: in Unity, Apply uploads SetPixel changes to the GPU, but this stub keeps
        /// only the pixel array, which GetPixel already reads.
        /// </summary>
        public void Apply() { }

        public bool LoadImage(byte[] data)
        {
            var img = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            width = img.Width; height = img.Height;
            pixels = new Color[width * height];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    int i = ((height - 1 - y) * width + x) * 4;
                    pixels[y * width + x] = new Color32(img.Data[i], img.Data[i + 1], img.Data[i + 2], img.Data[i + 3]);
                }
            // Always true here, while Unity returns false for data it cannot decode.
            return true;
        }

        public byte[] EncodeToPNG()
        {
            var data = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[y * width + x];
                    int i = ((height - 1 - y) * width + x) * 4;
                    data[i] = c.r; data[i + 1] = c.g; data[i + 2] = c.b; data[i + 3] = c.a;
                }
            using var ms = new MemoryStream();
            new ImageWriter().WritePng(data, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
            return ms.ToArray();
        }

        /// <summary>
        /// Unity reads the GPU's active render target; here it copies the active RenderTexture's
        /// pixel array, which Camera.Render does not fill, so the colours stay as they were
        /// created.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            var rt = RenderTexture.active;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    SetPixel(destX + x, destY + y, rt.pixels[((int)source.y + y) * rt.width + (int)source.x + x]);
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        internal Color[] pixels;
        /// <summary>
        /// Depth and format are ignored here; Unity uses them to allocate the buffers.
        /// </summary>
        public RenderTexture(int width, int height, int depth, Experimental.Rendering.GraphicsFormat format)
        {
            this.width = width; this.height = height; pixels = new Color[width * height];
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>
        /// The pivot is dropped here, unlike Unity, where sprites keep it.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, name = texture.name };
    }

    public class Material : Object
    {
        public Texture mainTexture;
        public int renderQueue = 2000;
        public Material() { }
        public Material(Material source) { mainTexture = source.mainTexture; renderQueue = source.renderQueue; name = source.name; }
    }

    public class Renderer : Component
    {
        Material shared, own;
        public Material sharedMaterial { get => shared; set { shared = value; own = null; } }
        /// <summary>Like the engine, the first read gives this renderer its own copy.</summary>
        public Material material { get => own ??= shared == null ? null : new Material(shared); set => own = value; }
    }
    public class MeshRenderer : Renderer { }
    public class Mesh : Object { }
    public class MeshFilter : Component { public Mesh mesh = new Mesh(); }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
        public Vector2 textureCoord;
        public Transform transform => collider?.transform;
    }

    public class Collider : Component { }
    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero, size = Vector3.one;
    }

    public static class LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "3DModel" };
        public static int NameToLayer(string name) => Array.IndexOf(names, name);
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hit) => Raycast(ray, out hit, float.PositiveInfinity, ~0);

        /// <summary>Nearest hit among active box colliders on the masked layers; textureCoord is the
        /// hit point across the box's x/y extent.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = default;
            bool found = false;
            foreach (var box in Colliders())
            {
                if ((layerMask & (1 << box.gameObject.layer)) == 0) continue;
                var w2l = box.transform.worldToLocalMatrix;
                Vector3 o = w2l.MultiplyPoint(ray.origin), d = w2l.MultiplyVector(ray.direction);
                Vector3 min = box.center - box.size / 2, max = box.center + box.size / 2;
                float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
                if (!Slab(o.x, d.x, min.x, max.x, ref tmin, ref tmax) || !Slab(o.y, d.y, min.y, max.y, ref tmin, ref tmax)
                    || !Slab(o.z, d.z, min.z, max.z, ref tmin, ref tmax) || tmax < 0) continue;
                // Unity does not report a collider that the ray starts inside. Here a negative
                // tmin is clamped to the origin, so such a box is hit at distance zero.
                float t = Math.Max(tmin, 0);
                var local = o + d * t;
                var point = box.transform.localToWorldMatrix.MultiplyPoint(local);
                float dist = (point - ray.origin).magnitude;
                if (dist > maxDistance || (found && dist >= hit.distance)) continue;
                found = true;
                hit = new RaycastHit
                {
                    collider = box, point = point, distance = dist,
                    textureCoord = new Vector2((local.x - min.x) / box.size.x, (local.y - min.y) / box.size.y),
                };
            }
            return found;
        }

        static IEnumerable<BoxCollider> Colliders() =>
            Engine.Roots.SelectMany(r => r.GetComponentsInChildren<BoxCollider>());

        static bool Slab(float o, float d, float min, float max, ref float tmin, ref float tmax)
        {
            if (Math.Abs(d) < 1e-8f) return o >= min && o <= max;
            float t1 = (min - o) / d, t2 = (max - o) / d;
            tmin = Math.Max(tmin, Math.Min(t1, t2));
            tmax = Math.Min(tmax, Math.Max(t1, t2));
            return tmin <= tmax;
        }
    }

    /// <summary>Orthographic: the screen centre looks down the camera's forward axis, and
    /// orthographicSize world units span half the screen height.</summary>
    public class Camera : Behaviour
    {
        public static int ScreenWidth = 1024, ScreenHeight = 768;
        public float orthographicSize = 5;
        public RenderTexture targetTexture;
        public void Render() { }
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float unit = orthographicSize / (ScreenHeight / 2f);
            var local = new Vector3((p.x - ScreenWidth / 2f) * unit, (p.y - ScreenHeight / 2f) * unit, p.z);
            return transform.localToWorldMatrix.MultiplyPoint(local);
        }
        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), transform.forward);
    }

    public class AsyncOperation
    {
        /// <summary>
        /// Nothing in this stub raises completed; in Unity it fires when the operation finishes.
        /// </summary>
        public event Action<AsyncOperation> completed;
    }
}

namespace UnityEngine.Experimental.Rendering
{
    public enum GraphicsFormat { R8G8B8A8_UNorm = 8 }
}

namespace UnityEngine.Networking
{
    // Only far enough for FileLoader's coroutines to compile: nothing here reaches a network.
    public class UnityWebRequestAsyncOperation : AsyncOperation { }
    public class UnityWebRequest
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }
        public Result result => Result.ConnectionError;
        public string error => "no network in the engine stand-in";
        public static UnityWebRequest Get(string uri) => new UnityWebRequest();
        public UnityWebRequestAsyncOperation SendWebRequest() => new UnityWebRequestAsyncOperation();
    }
    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest();
    }
    public static class DownloadHandlerTexture
    {
        public static Texture2D GetContent(UnityWebRequest request) => null;
    }
}
