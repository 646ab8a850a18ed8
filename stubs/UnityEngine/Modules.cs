// Plain stand-in for the Unity engine: input, physics queries, camera, rendering, audio, GUI and
// the small services the scripts call. Nothing is drawn or heard: what would be is kept for a host
// to read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// The members number up from 0, unlike Unity's KeyCode, where Tab is 9, Alpha0 is 48 and E is
    /// 101. Only the names match, so code that casts a key to or from an int sees other numbers
    /// here.
    /// </summary>
    public enum KeyCode { E, Tab, Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9 }

    /// <summary>A key pressed by the host is "down" during the next frame only; mouse buttons and
    /// axes hold until the host changes them.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        static readonly HashSet<int> buttons = new HashSet<int>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Vector3 mousePosition;

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        /// <summary>As in Unity, a name that is no key (such as "10") throws.</summary>
        public static bool GetKeyDown(string name) =>
            down.Contains(name.Length == 1 && char.IsDigit(name[0]) ? KeyCode.Alpha0 + (name[0] - '0')
                : char.IsDigit(name[0]) ? throw new ArgumentException("Input Key named: " + name + " is unknown") : Enum.Parse<KeyCode>(name, true));
        public static bool GetMouseButton(int button) => buttons.Contains(button);
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;

        public static void Press(KeyCode key) => pressed.Add(key);
        public static void SetMouseButton(int button, bool held) { if (held) buttons.Add(button); else buttons.Remove(button); }
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;

        internal static void BeginFrame()
        {
            down.Clear();
            down.UnionWith(pressed);
            pressed.Clear();
        }

        internal static void Reset()
        {
            pressed.Clear(); down.Clear(); buttons.Clear(); axes.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    /// <summary>An axis-aligned box of the given size around its transform's position plus center.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public class CharacterController : Collider { }
    public class WheelCollider : Collider { }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
        public float distance;
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) => Raycast(ray.origin, ray.direction, out hit, maxDistance);

        /// <summary>The nearest box hit, skipping layer 2 (Ignore Raycast) and any box the ray
        /// starts inside.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
        {
            hit = default;
            bool found = false;
            Vector3 d = direction.normalized;
            // Only BoxColliders are tested, each as a box that does not turn with its transform.
            // Unity tests every kind of collider, this file's CharacterController and
            // WheelCollider among them, and turns a box with its transform's rotation.
            foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
            {
                if (!box.enabled || box.gameObject.layer == 2) continue;
                Vector3 c = box.transform.position + box.center, h = box.size / 2;
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                float[] o = { origin.x - c.x, origin.y - c.y, origin.z - c.z }, dir = { d.x, d.y, d.z }, half = { h.x, h.y, h.z };
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    if (Math.Abs(dir[i]) < 1e-8f) { miss = Math.Abs(o[i]) > half[i]; continue; }
                    float t1 = (-half[i] - o[i]) / dir[i], t2 = (half[i] - o[i]) / dir[i];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (miss || near > far || near < 0 || near > maxDistance || (found && near >= hit.distance)) continue;
                hit = new RaycastHit { point = origin + d * near, collider = box, distance = near };
                found = true;
            }
            return found;
        }
    }

    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16,
        FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public RigidbodyConstraints constraints;
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        public GameObject gameObject;
        public ContactPoint[] contacts;
        public Collision(GameObject other, Vector3 point)
        {
            gameObject = other;
            contacts = new[] { new ContactPoint { point = point } };
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        /// <summary>The first active, enabled camera.</summary>
        public static Camera main => Array.Find(Object.FindObjectsOfType<Camera>(), c => c.enabled);

        /// <summary>A perspective ray through the screen point; the centre gives forward.</summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float tan = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            var local = new Vector3((2 * pos.x / Screen.width - 1) * tan * Screen.width / Screen.height, (2 * pos.y / Screen.height - 1) * tan, 1);
            return new Ray(transform.position, transform.rotation * local);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720, where Unity reports the size of the actual window or game view.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object { }

    public class Material
    {
        public Texture mainTexture;
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        /// <summary>
        /// A first read makes a fresh white Material. Unity's getter instead makes a copy of the
        /// renderer's shared material.
        /// </summary>
        Material own;
        /// <summary>This renderer's own material, made on first use.</summary>
        public Material material { get => own ??= new Material(); set => own = value; }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop is called, while in Unity it turns false once a clip
        /// that does not loop has finished.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;

        /// <summary>A one-shot object with a playing source at that point.</summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
        {
            // The object is never removed here, while Unity destroys it once the clip has finished
            // playing.
            var g = new GameObject("One shot audio");
            g.transform.position = position;
            AudioSource s = g.AddComponent<AudioSource>();
            s.clip = clip;
            s.volume = volume;
            s.Play();
        }
    }

    public class GUISkin : Object { }
    public enum ScaleMode { StretchToFill }

    /// <summary>Keeps what the current OnGUI pass drew: a rectangle and its text or texture.</summary>
    public static class GUI
    {
        public static readonly List<(Rect rect, object content)> drawn = new List<(Rect, object)>();
        public static Color color = Color.white;
        public static int depth;
        public static GUISkin skin;
        public static void Box(Rect position, string text) => drawn.Add((position, text));
        public static void DrawTexture(Rect position, Texture image) => drawn.Add((position, image));
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) => drawn.Add((position, image));
    }

    /// <summary>Gizmos draw only in an editor, so nothing here.</summary>
    public static class Gizmos
    {
        public static Color color;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public enum CursorLockMode { None, Locked }
    public enum CursorMode { Auto }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
        public static Texture2D texture;
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) => Cursor.texture = texture;
    }

    /// <summary>No browser here: OpenURL keeps the last address asked for.</summary>
    public static class Application
    {
        public static string openedURL;
        public static void OpenURL(string url) => openedURL = url;
        public static void Quit() => Engine.Running = false;
    }

    /// <summary>Kept in memory.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static string GetString(string key) => values.TryGetValue(key, out string v) ? v : "";
        public static void SetString(string key, string value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }

    /// <summary>Prefabs kept by name, out of the scene: nothing in them wakes or runs.</summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        public static GameObject Keep(GameObject prefab)
        {
            prefab.asset = true;
            prefabs[prefab.name] = prefab;
            return prefab;
        }

        public static T Load<T>(string path) where T : Object => prefabs.TryGetValue(path, out GameObject g) ? g as T : null;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        internal static string active = "";
        public static Scene GetActiveScene() => new Scene { name = active };

        public static void LoadScene(string sceneName)
        {
            // Only the name changes, and the objects of the old scene stay where they are. Unity's
            // single-mode load replaces the scene's objects, and the new scene is in place only at
            // the next frame.
            active = sceneName;
            Engine.Broadcast("OnLevelWasLoaded", 0);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Slider : Behaviour
    {
        float current;
        public float maxValue = 1f;
        /// <summary>Clamped into 0..maxValue, as Unity's slider does.</summary>
        public float value { get => current; set => current = Mathf.Clamp(value, 0f, maxValue); }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}
