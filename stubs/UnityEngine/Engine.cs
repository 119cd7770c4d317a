// Stand-in for the Unity engine: assets, sound, colliders, input, PlayerPrefs, Resources, Debug,
// Application and the Android bridge (which has no Java VM here and only logs its calls).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public class Texture2D : Object
    {
        public readonly int width;
        public readonly int height;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The pivot is dropped, unlike Unity, where the sprite keeps it.
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public class AudioClip : Object
    {
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            // Only the name is kept; Unity also keeps the length, channels and frequency.
            return new AudioClip { name = name };
        }
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip)
        {
            // Only logs the clip's name, unlike Unity, which plays it.
            Debug.Log("sound: " + clip.name);
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main { get; } = new Camera();
    }

    public class BoxCollider2D : Behaviour
    {
        public Vector2 size;

        public bool OverlapPoint(Vector2 point)
        {
            var center = transform.position;
            var scale = transform.lossyScale;
            // Offset and rotation play no part here, unlike Unity's collider.
            return Math.Abs(point.x - center.x) <= size.x * scale.x / 2 && Math.Abs(point.y - center.y) <= size.y * scale.y / 2;
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// The canvas is an overlay, so a screen point is the world point.
        /// </summary>
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            // Always succeeds and ignores the rectangle and camera, unlike Unity, which projects
            // the point onto the rectangle's plane.
            worldPoint = screenPoint;
            return true;
        }
    }

    public enum KeyCode
    {
        Escape
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) => KeysDown.Contains(key);
    }

    public enum RuntimePlatform
    {
        LinuxPlayer,
        Android
    }

    public static class Application
    {
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            return Assets.TryGetValue(path, out var asset) ? asset as T : null;
        }
    }

    /// <summary>
    /// Kept in memory, and in a JSON file when the host names one.
    /// </summary>
    public static class PlayerPrefs
    {
        private class Store
        {
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
        }

        private static Store _store = new Store();
        private static string _filePath;

        /// <summary>
        /// Host-facing: names the file that keeps the prefs, and loads it when it exists.
        /// </summary>
        public static string FilePath
        {
            get => _filePath;
            set
            {
                _filePath = value;
                _store = value != null && File.Exists(value) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(value)) : new Store();
            }
        }

        public static string GetString(string key) => GetString(key, "");

        public static string GetString(string key, string defaultValue) => _store.Strings.TryGetValue(key, out var value) ? value : defaultValue;

        public static void SetString(string key, string value)
        {
            _store.Strings[key] = value;
            // Writes the file on every change, unlike Unity, which writes on Save or on quit.
            Save();
        }

        public static int GetInt(string key, int defaultValue) => _store.Ints.TryGetValue(key, out var value) ? value : defaultValue;

        public static void SetInt(string key, int value)
        {
            _store.Ints[key] = value;
            Save();
        }

        public static void DeleteAll()
        {
            _store = new Store();
            Save();
        }

        private static void Save()
        {
            if (_filePath != null)
            {
                File.WriteAllText(_filePath, JsonSerializer.Serialize(_store));
            }
        }
    }

    public class AndroidJavaClass
    {
        private readonly string _className;

        public AndroidJavaClass(string className)
        {
            _className = className;
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Debug.Log("AndroidJavaClass " + _className + "." + methodName);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            CallStatic(methodName, args);
            return default;
        }
    }
}
