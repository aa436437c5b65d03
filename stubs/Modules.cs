// Stand-in for Unity, not Unity: its time, screen, camera, sound, 2D physics, saving, UI, TextMeshPro and input parts
// that the game's scripts use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float timeScale = 1;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed fields here, so ScreenToWorldPoint always divides by 1920 and 1080; in Unity they
        /// are read-only properties that follow the actual window.
        /// </summary>
        public static int width = 1920, height = 1080;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine(message);
        /// <summary>
        /// Does nothing here; in Unity's editor it pauses play.
        /// </summary>
        public static void Break() { }
    }

    public static class Application
    {
        static string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "PonyGame");
        public static string persistentDataPath { get => Directory.CreateDirectory(dataPath).FullName; set => dataPath = value; }
        public static event Action quitting;
        public static void Quit() => quitting?.Invoke();
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, float> prefs;
        static string loadedFrom;
        static string FilePath => Path.Combine(Application.persistentDataPath, "prefs.json");

        static Dictionary<string, float> Prefs
        {
            get
            {
                if (loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    prefs = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, float>>(File.ReadAllText(FilePath)) : new();
                }
                return prefs;
            }
        }

        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static float GetFloat(string key) => Prefs.GetValueOrDefault(key);
        public static void SetFloat(string key, float value) => Prefs[key] = value;
        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs));
    }

    public static class JsonUtility
    {
        /// <summary>
        /// System.Text.Json with fields included writes public fields and public properties, while
        /// Unity's JsonUtility writes public and [SerializeField] private fields and no properties.
        /// </summary>
        static readonly JsonSerializerOptions fields = new() { IncludeFields = true };
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), fields);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, fields);
    }

    public class Sprite : Object { }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        // A perspective camera at its transform, looking along +z; the point's z is its distance in front of the camera.
        public Vector3 ViewportToWorldPoint(Vector3 point)
        {
            // The camera's rotation is ignored, unlike Unity, which uses its full orientation.
            float halfHeight = point.z * Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            float halfWidth = halfHeight * Screen.width / Screen.height;
            var at = transform.position;
            return new Vector3(at.x + (2 * point.x - 1) * halfWidth, at.y + (2 * point.y - 1) * halfHeight, at.z + point.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 point) => ViewportToWorldPoint(new Vector3(point.x / Screen.width, point.y / Screen.height, point.z));

        public static float VerticalToHorizontalFieldOfView(float fov, float aspect) => 2 * MathF.Atan(MathF.Tan(fov * Mathf.Deg2Rad / 2) * aspect) / Mathf.Deg2Rad;
        public static float HorizontalToVerticalFieldOfView(float fov, float aspect) => 2 * MathF.Atan(MathF.Tan(fov * Mathf.Deg2Rad / 2) / aspect) / Mathf.Deg2Rad;
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true, blocksRaycasts = true;
    }

    // A blank clip: silence of the given length.
    public class AudioClip : Object
    {
        public float length;

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public AudioClip clip;
        float playsUntil;
        public void Play() => playsUntil = Time.unscaledTime + (clip == null ? 0 : clip.length);
        public bool isPlaying => Time.unscaledTime < playsUntil;
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    public class Collider2D : Component { }

    // An axis-aligned box at the transform.
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new(1, 1), offset;
        /// <summary>
        /// The size is not multiplied by the transform's scale, unlike Unity's box collider.
        /// </summary>
        internal Vector2 Min => new(transform.position.x + offset.x - size.x / 2, transform.position.y + offset.y - size.y / 2);
        internal Vector2 Max => new(transform.position.x + offset.x + size.x / 2, transform.position.y + offset.y + size.y / 2);
        internal bool Overlaps(BoxCollider2D other) => Min.x < other.Max.x && other.Min.x < Max.x && Min.y < other.Max.y && other.Min.y < Max.y;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public struct LayerMask
    {
        static readonly List<string> names = new() { "Default", "Floor" };
        public int value;
        public static int NameToLayer(string name) => names.IndexOf(name);
        public static int GetMask(params string[] layers) => layers.Sum(l => 1 << NameToLayer(l));
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new() { value = value };
    }

    public static class Physics2D
    {
        // The nearest collider on a layer in the mask that the ray meets; one that holds the origin included.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D hit = default;
            float nearest = float.MaxValue;
            foreach (var box in Host.Live<BoxCollider2D>().Where(b => (layerMask & 1 << b.gameObject.layer) != 0))
            {
                float near = 0, far = distance;
                if (Slab(origin.x, direction.x, box.Min.x, box.Max.x, ref near, ref far) &&
                    Slab(origin.y, direction.y, box.Min.y, box.Max.y, ref near, ref far) && near < nearest)
                {
                    nearest = near;
                    hit.collider = box;
                }
            }
            return hit;
        }

        static bool Slab(float from, float direction, float min, float max, ref float near, ref float far)
        {
            if (direction == 0)
                return from >= min && from <= max;
            float t0 = (min - from) / direction, t1 = (max - from) / direction;
            near = Math.Max(near, Math.Min(t0, t1));
            far = Math.Min(far, Math.Max(t0, t1));
            return near <= far;
        }
    }
}

namespace UnityEngine.Events
{
    // Its listeners are set in Unity's inspector; no scene here sets any.
    public class UnityEvent
    {
        public void Invoke() { }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Slider : Behaviour
    {
        /// <summary>
        /// Setting it runs no listeners, unlike Unity, which raises onValueChanged.
        /// </summary>
        public float value;
    }

    public class Toggle : Behaviour { }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.InputSystem
{
    public enum Key { Space }

    public class KeyControl
    {
        /// <summary>
        /// Settable so the host can press keys; in Unity it is read-only and follows the device.
        /// </summary>
        public bool isPressed { get; set; }
    }

    // The host presses and lets go of the keys.
    public class Keyboard
    {
        public static Keyboard current = new();
        readonly Dictionary<Key, KeyControl> keys = new();
        public KeyControl this[Key key] => keys.TryGetValue(key, out var control) ? control : keys[key] = new KeyControl();
    }
}
