// Stand-in for the Unity engine (UnityEngine): assets, Resources, PlayerPrefs, the device, and the
// rendering components as plain state. Nothing is drawn; vibration is a console line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text;
    }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        /// <summary>
        /// Width and height are ignored in this stub, whereas Unity makes a texture of that size.
        /// </summary>
        public Texture2D(int width, int height) { }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { name = texture.name }; }
    }

    public class Shader : Object
    {
        /// <summary>
        /// This stub always returns a shader with the given name, whereas Unity returns null when
        /// no shader of that name exists.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Texture mainTexture;
        public Material(Shader shader) { name = shader.name; }
        public Material(Material source) { name = source.name + " (Instance)"; mainTexture = source.mainTexture; }
    }

    public static class Resources
    {
        // Files under Resources/ beside the program; the path leaves out the extension.
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (typeof(T) == typeof(TextAsset)) {
                string found = new[] { ".json", ".txt" }.Select(e => file + e).FirstOrDefault(File.Exists);
                return found == null ? null : new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(found) } as T;
            }
            if (typeof(T) == typeof(Sprite) && File.Exists(file + ".png")) return new Sprite { name = Path.GetFileName(path) } as T;
            // This stub loads only text assets (.json or .txt) and sprites (.png); any other type
            // gives null, whereas Unity loads any asset type it can find at the path.
            return null;
        }
    }

    // Kept in a small file beside the program, so saved values survive a restart.
    public static class PlayerPrefs
    {
        static string File_ { get { return Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt"); } }
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values {
            get {
                if (values == null) {
                    values = new Dictionary<string, string>();
                    if (File.Exists(File_))
                        foreach (string line in File.ReadAllLines(File_)) {
                            int tab = line.IndexOf('\t');
                            if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
                        }
                }
                return values;
            }
        }

        static void Set(string key, string value)
        {
            Values[key] = value;
            File.WriteAllLines(File_, Values.Select(p => p.Key + "\t" + p.Value));
        }

        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out string v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
        /// <summary>
        /// Line breaks become spaces here because each value is one line of the file; Unity stores
        /// the string unchanged.
        /// </summary>
        public static void SetString(string key, string value) { Set(key, value.Replace("\n", " ")); }
        public static void DeleteAll()
        {
            values = new Dictionary<string, string>();
            File.Delete(File_);
        }
    }

    public enum SystemLanguage { Chinese, ChineseSimplified, ChineseTraditional, English, Japanese, French, Russian, Korean, German, Thai, Unknown }

    public static class Application
    {
        // From the current UI culture, e.g. zh-CN gives ChineseSimplified.
        public static SystemLanguage systemLanguage {
            get {
                CultureInfo c = CultureInfo.CurrentUICulture;
                if (c.TwoLetterISOLanguageName == "zh")
                    return c.Name.Contains("Hant") || c.Name.EndsWith("TW") || c.Name.EndsWith("HK") ? SystemLanguage.ChineseTraditional
                        : c.Name.Contains("-") ? SystemLanguage.ChineseSimplified : SystemLanguage.Chinese;
                switch (c.TwoLetterISOLanguageName) {
                    case "en": return SystemLanguage.English;
                    case "ja": return SystemLanguage.Japanese;
                    case "fr": return SystemLanguage.French;
                    case "ru": return SystemLanguage.Russian;
                    case "ko": return SystemLanguage.Korean;
                    case "de": return SystemLanguage.German;
                    case "th": return SystemLanguage.Thai;
                    default: return SystemLanguage.Unknown;
                }
            }
        }
    }

    public static class Handheld
    {
        public static void Vibrate() { Console.WriteLine("[device] vibrate"); }
    }

    public class Camera : Behaviour
    {
        public static Camera main { get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); } }
    }

    public class Animator : Behaviour
    {
        // The state last played; nothing is animated.
        public string stateName;
        public void Play(string state) { stateName = state; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public void Play() { isPlaying = true; }
    }

    public class Renderer : Component
    {
        public Material[] sharedMaterials = new Material[0];
        [NonSerialized] Material[] own;
        // This renderer's own copies, made on first use.
        public Material[] materials { get { return own ?? (own = sharedMaterials.Select(m => new Material(m)).ToArray()); } }
    }

    public class SkinnedMeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class TrailRenderer : Renderer
    {
        public float widthMultiplier = 1f;
    }

    public class TextMesh : Component
    {
        public string text;
    }
}
