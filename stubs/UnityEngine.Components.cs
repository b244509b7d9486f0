// Stand-in for the Unity engine (built-in components, assets and platform), written for this project:
// state only, no drawing or sound. Animator and Animation record what was set or played.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal TextAsset(byte[] data)
        {
            text = new StreamReader(new MemoryStream(data), Encoding.UTF8, true).ReadToEnd();
        }
        public string text { get; }
    }

    public class Sprite : Object
    {
        /// <summary>
        /// A fixed unit rect here, whatever the sprite, unlike Unity, where rect is the sprite's
        /// area in its texture.
        /// </summary>
        public Rect rect { get; } = new Rect(0, 0, 1, 1);
    }

    public sealed class Texture2D : Object
    {
        /// <summary>
        /// Size and format are ignored and ReadPixels copies nothing, unlike Unity, which allocates
        /// the texture and reads pixels from the screen.
        /// </summary>
        public Texture2D(int width, int height) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }
        public void ReadPixels(Rect source, int destX, int destY) { }
    }

    public static class ImageConversion
    {
        /// <summary>
        /// Always an empty array in this stub, unlike Unity, which returns the texture encoded as
        /// JPG bytes.
        /// </summary>
        public static byte[] EncodeToJPG(this Texture2D tex) { return new byte[0]; }
    }

    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4 }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public sealed class AudioClip : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        internal Material() { }
        public Color GetColor(string name) { return colors.TryGetValue(name, out Color c) ? c : Color.white; }
        public void SetColor(string name, Color value) { colors[name] = value; }
    }

    public class Renderer : Component
    {
        Material mat;

        public Material material { get { return mat ?? (mat = new Material()); } }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[2];

        public int positionCount
        {
            get { return points.Length; }
            set { Array.Resize(ref points, Math.Max(0, value)); }
        }
        public void SetPosition(int index, Vector3 position) { points[index] = position; }
        public Vector3 GetPosition(int index) { return points[index]; }
    }

    public class Animator : Behaviour
    {
        public readonly List<string> Triggers = new List<string>();
        public readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public void SetTrigger(string name) { Triggers.Add(name); Values[name] = true; }
        public void SetBool(string name, bool value) { Values[name] = value; }
    }

    public sealed class Animation : Behaviour
    {
        public int PlayCount;

        public bool Play() { PlayCount++; return true; }
    }

    public sealed class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public static Camera main
        {
            get
            {
                List<Camera> all = GameObject.Scene().SelectMany(g => g.GetComponents<Camera>()).Where(c => c.enabled).ToList();
                // Falls back to any enabled camera when none is tagged MainCamera, unlike Unity,
                // which returns null in that case.
                return all.FirstOrDefault(c => c.gameObject.CompareTag("MainCamera")) ?? all.FirstOrDefault();
            }
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
        /// <summary>
        /// Plays nothing and leaves isPlaying unchanged, unlike Unity, where the one-shot sound
        /// plays.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
    }

    public class WWWForm
    {
        readonly Dictionary<string, object> fields = new Dictionary<string, object>();

        public void AddField(string fieldName, string value, Encoding e = null) { fields[fieldName] = value; }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null) { fields[fieldName] = contents; }
    }

    public static class Application
    {
        public static bool isEditor { get { return false; } }
    }

    public static class Screen
    {
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    // Kept in memory; loaded from and saved to the JSON file named by env PLAYERPREFS_FILE when set.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> data;
        static string file;

        static Dictionary<string, object> Data
        {
            get
            {
                string f = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
                if (data != null && f == file) return data;
                file = f;
                data = new Dictionary<string, object>();
                if (f == null || !File.Exists(f)) return data;
                try
                {
                    foreach (JProperty p in JObject.Parse(File.ReadAllText(f)).Properties())
                    {
                        JTokenType t = p.Value.Type;
                        data[p.Name] = t == JTokenType.Integer ? (int)p.Value : (object)(string)p.Value;
                    }
                }
                catch (Exception e)
                {
                    Debug.LogWarning("PlayerPrefs: cannot read " + f + ": " + e.Message);
                }
                return data;
            }
        }

        /// <summary>
        /// Every change is written to the file at once, unlike Unity, which keeps changes in memory
        /// until Save is called or the application quits.
        /// </summary>
        static void Set(string key, object value) { Data[key] = value; Save(); }
        static T Get<T>(string key, T defaultValue) { return Data.TryGetValue(key, out object v) && v is T t ? t : defaultValue; }

        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static void DeleteKey(string key) { if (Data.Remove(key)) Save(); }
        public static void Save()
        {
            Dictionary<string, object> d = Data;
            if (file != null) File.WriteAllText(file, JsonConvert.SerializeObject(d, Formatting.Indented));
        }
    }
}
