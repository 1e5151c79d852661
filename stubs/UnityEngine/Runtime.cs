// Stand-in for the Unity engine: assets, media, input, time, preferences and the value types, with
// only the members that the scripts and the console host call. No pixels are drawn and no sound is
// played: textures keep their sizes and audio sources their clips.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public class HideInInspector : Attribute { }

    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored in this stub, unlike Unity, where adding the component also adds the
        /// one it requires.
        /// </summary>
        public RequireComponent(Type requiredComponent) { }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        public static float time { get; internal set; }
    }

    public static class Application
    {
        // A device, not the editor: the Android paths run.
        public static bool isEditor => false;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static int sleepTimeout { get; set; }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);

        // The host's part: a key that the user presses during the next frame.
        public static void Press(KeyCode key) => pressed.Add(key);
    }

    /// <summary>
    /// Kept in memory for the player's life.
    /// </summary>
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static string GetString(string key) => values.TryGetValue(key, out object v) ? v as string ?? "" : "";
        public static void SetString(string key, string value) => values[key] = value;
        public static int GetInt(string key, int defaultValue) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
    }

    /// <summary>
    /// Public fields, as Unity's serializer writes them.
    /// </summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        public static Object Load(string path) => assets.TryGetValue(path, out Object o) ? o : null;

        // The host's part: an asset that the editor would put in a Resources folder.
        public static void Add(string path, Object asset) => assets[path] = asset;
    }

    public class AsyncOperation
    {
        /// <summary>
        /// Always true in this stub, unlike Unity, where it turns true only once the operation has
        /// finished.
        /// </summary>
        public bool isDone => true;
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public class AssetBundle : Object
    {
        internal static readonly Dictionary<string, GameObject[]> files = new Dictionary<string, GameObject[]>();
        static readonly List<AssetBundle> loaded = new List<AssetBundle>();
        GameObject[] assets;

        // The host's part: a bundle file built by the editor, at that path.
        public static void Add(string path, params GameObject[] assets) => files[path] = assets;

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            AssetBundle bundle = null;
            if (files.TryGetValue(path, out GameObject[] assets))
            {
                bundle = new AssetBundle { name = path, assets = assets };
                loaded.Add(bundle);
            }
            return new AssetBundleCreateRequest { assetBundle = bundle };
        }

        public static IEnumerable<AssetBundle> GetAllLoadedAssetBundles() => loaded.ToArray();

        public AssetBundleRequest LoadAssetAsync(string name, Type type) =>
            new AssetBundleRequest { asset = assets.FirstOrDefault(a => a.name == name && type.IsInstanceOfType(a)) };

        // The assets already loaded stay usable either way.
        public void Unload(bool unloadAllLoadedObjects) => loaded.Remove(this);
    }

    /// <summary>
    /// Reads a file:// URL at once.
    /// </summary>
    public class WWW
    {
        readonly string path;

        public WWW(string url)
        {
            path = url.StartsWith("file://") ? url.Substring("file://".Length) : url;
        }

        /// <summary>
        /// Always true in this stub, unlike Unity, where it stays false until the download ends.
        /// </summary>
        public bool isDone => true;

        // A clip named after the file; null where the file can't be read.
        public AudioClip GetAudioClip(bool threeD) => File.Exists(path) ? new AudioClip { name = Path.GetFileName(path) } : null;
    }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = clip != null;
        public void Stop() => isPlaying = false;
    }

    public class Animator : Component
    {
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;

        internal override Component Copy()
        {
            var copy = (Animator)base.Copy();
            copy.bools = new Dictionary<string, bool>(bools);
            return copy;
        }
    }

    public enum TextureFormat { ARGB32 = 5 }

    public class Texture : Object
    {
        static int textures;
        readonly int id = ++textures;
        public int width, height;
        /// <summary>
        /// A counter numbered per texture in this stub, not a graphics handle as in Unity.
        /// </summary>
        public IntPtr GetNativeTexturePtr() => (IntPtr)id;
    }

    public class Texture2D : Texture
    {
        /// <summary>
        /// The format and mip chain are ignored in this stub, while Unity allocates the texture
        /// with them.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Takes the width and height from PNG or JPEG bytes; false, with the size unchanged, for
        /// anything else.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            // Only the size is read, from the PNG header or the JPEG frame marker, whereas Unity's
            // LoadImage also decodes the pixels.
            int Big16(int at) => data[at] << 8 | data[at + 1];
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = Big16(16) << 16 | Big16(18);
                height = Big16(20) << 16 | Big16(22);
                return true;
            }
            if (data.Length < 4 || data[0] != 0xFF || data[1] != 0xD8) return false;
            for (int i = 2; i + 8 < data.Length && data[i] == 0xFF; i += 2 + Big16(i + 2))
            {
                int marker = data[i + 1];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    height = Big16(i + 5);
                    width = Big16(i + 7);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Does nothing in this stub, while Unity uploads the pixels to the graphics card.
        /// </summary>
        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>
        /// The pivot is ignored in this stub, unlike Unity, which keeps it on the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
    }

    public class Camera : Component
    {
        public RenderTexture targetTexture;
        internal RenderTexture rendered;
    }

    public static class Graphics
    {
        // No pixels exist here to copy.
        public static void Blit(Texture source, RenderTexture dest) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    /// <summary>
    /// Records the build index asked for; what a scene holds is the host's.
    /// </summary>
    public static class SceneManager
    {
        static int active;
        public static void LoadScene(int sceneBuildIndex) => active = sceneBuildIndex;

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            LoadScene(sceneBuildIndex);
            return new AsyncOperation();
        }

        public static Scene GetActiveScene() => new Scene { buildIndex = active };
    }
}

namespace UnityEngine.Video
{
    // StackHandler names this namespace and uses nothing in it.
    public class VideoPlayer : Component { }
}

namespace UnityEngine.UI
{
    public class Graphic : Component
    {
        public Color32 color;
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Text : Graphic
    {
        public string text;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text;
    }
}
