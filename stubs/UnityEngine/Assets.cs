// Stand-in for Unity's engine (UnityEngine): camera, animation, sound, assets, saved prefs and the
// application. There is no renderer: a screenshot is a blank placeholder picture.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    // An orthographic camera looking along +z: 100 screen pixels a world unit, the screen 800 x 480.
    public class Camera : Component
    {
        public static Camera main;

        public Camera()
        {
            // The last camera constructed becomes main here, whatever its tag, while Unity's
            // Camera.main finds the enabled camera tagged MainCamera.
            main = this;
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.position + new Vector3((position.x - 400) / 100, (position.y - 240) / 100, position.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0)), new Vector3(0, 0, 1));
        }
    }

    // Plays a placeholder clip of half a second.
    public class Animation : Component
    {
        private float _end = -1;

        public bool isPlaying
        {
            get { return gameObject.activeInHierarchy && Time.time < _end; }
        }

        public void Play()
        {
            _end = Time.time + 0.5f;
        }
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// Every clip reports one second here, whereas Unity gives a clip's real length.
        /// </summary>
        public float length = 1;
    }

    // No sound device: the clip played is printed.
    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip)
        {
            Console.WriteLine("[sound] " + clip.name);
        }
    }

    public class Texture2D : Object
    {
    }

    public class Material : Object
    {
        public Texture2D mainTexture;
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public class ContextMenu : Attribute
    {
        public ContextMenu(string name)
        {
        }
    }

    public class HideInInspector : Attribute
    {
    }

    public class SerializeField : Attribute
    {
    }

    // Kept in prefs.json under Application.persistentDataPath.
    public static class PlayerPrefs
    {
        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "prefs.json"); }
        }

        private static Dictionary<string, string> Read()
        {
            return File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
        }

        /// <summary>
        /// Each Set rewrites the whole file at once, whereas Unity keeps changes in memory until
        /// PlayerPrefs.Save or quit.
        /// </summary>
        private static void Write(string key, string value)
        {
            var prefs = Read();
            prefs[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(prefs));
        }

        public static int GetInt(string key, int defaultValue)
        {
            string value;
            return Read().TryGetValue(key, out value) ? int.Parse(value) : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Write(key, value.ToString());
        }

        public static string GetString(string key)
        {
            string value;
            return Read().TryGetValue(key, out value) ? value : "";
        }

        public static void SetString(string key, string value)
        {
            Write(key, value);
        }
    }

    // Prefabs that the host registers, else the text assets of the project's Resources folder.
    public static class Resources
    {
        public static readonly Dictionary<string, Object> Prefabs = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        /// <summary>
        /// The type argument is ignored here, while Unity returns only an asset of the requested
        /// type.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            Object prefab;
            if (Prefabs.TryGetValue(path, out prefab))
                return prefab;
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            return File.Exists(file) ? new TextAsset { name = path, text = File.ReadAllText(file) } : null;
        }
    }

    public static class Application
    {
        public static string persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Knife_off");

        // A 1 x 1 white PNG stands in for the picture of the screen.
        public static void CaptureScreenshot(string filename)
        {
            Directory.CreateDirectory(persistentDataPath);
            File.WriteAllBytes(Path.Combine(persistentDataPath, filename), Convert.FromBase64String(
                "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg=="));
        }

        public static void Quit()
        {
            Engine.Quit();
        }
    }
}
