// A plain stand-in for the Unity engine, written for this project: input set by the host, the
// camera's screen-to-world mapping, raycasts against colliders and the UI pointer.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Space,
        Q,
        E
    }

    public static class Input
    {
        static readonly bool[] buttonsHeld = new bool[3];
        static readonly bool[] buttonsDown = new bool[3];
        static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Vector3 mousePosition;

        public static bool GetMouseButton(int button) => buttonsHeld[button];
        public static bool GetMouseButtonDown(int button) => buttonsDown[button];
        public static bool GetKey(KeyCode key) => keysHeld.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        /// <summary>
        /// An axis the host has not set reads as 0 here, whereas Unity throws an ArgumentException
        /// for an axis that is not set up in its input settings.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;

        /// <summary>Host side: a button going down counts as pressed for this frame.</summary>
        public static void SetMouseButton(int button, bool held)
        {
            if (held && !buttonsHeld[button]) buttonsDown[button] = true;
            buttonsHeld[button] = held;
        }

        /// <summary>Host side: a key going down counts as pressed for this frame.</summary>
        public static void SetKey(KeyCode key, bool held)
        {
            if (held && keysHeld.Add(key)) keysDown.Add(key);
            if (!held) keysHeld.Remove(key);
        }

        /// <summary>Host side: "Mouse X", "Mouse Y" or "Mouse ScrollWheel", held until set again.</summary>
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;

        internal static void EndFrame()
        {
            for (int i = 0; i < buttonsDown.Length; i++) buttonsDown[i] = false;
            keysDown.Clear();
        }

        internal static void Clear()
        {
            EndFrame();
            for (int i = 0; i < buttonsHeld.Length; i++) buttonsHeld[i] = false;
            keysHeld.Clear();
            axes.Clear();
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        /// <summary>
        /// The direction is kept exactly as given, unlike Unity's Ray, whose constructor normalizes
        /// it.
        /// </summary>
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
    }

    /// <summary>An orthographic camera: a screen point looks along the camera's forward.</summary>
    public class Camera : Component
    {
        public float orthographicSize = 12f;
        /// <summary>
        /// These are plain settable fields with fixed defaults here, while in Unity a camera's
        /// pixel size is read-only and comes from where it renders.
        /// </summary>
        public int pixelWidth = 800;
        public int pixelHeight = 600;

        /// <summary>The active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject g in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    if (g.GetComponent<Camera>() is Camera c) return c;
                }
                return null;
            }
        }

        float unitsPerPixel => 2f * orthographicSize / pixelHeight;

        public Ray ScreenPointToRay(Vector3 pos)
        {
            Vector3 right = transform.rotation * Vector3.right;
            Vector3 up = transform.rotation * Vector3.up;
            Vector3 origin = transform.position + right * ((pos.x - pixelWidth / 2f) * unitsPerPixel) + up * ((pos.y - pixelHeight / 2f) * unitsPerPixel);
            return new Ray(origin, transform.forward);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 offset = position - transform.position;
            Vector3 right = transform.rotation * Vector3.right;
            Vector3 up = transform.rotation * Vector3.up;
            return new Vector3(Vector3.Dot(offset, right) / unitsPerPixel + pixelWidth / 2f, Vector3.Dot(offset, up) / unitsPerPixel + pixelHeight / 2f, Vector3.Dot(offset, transform.forward));
        }
    }

    /// <summary>An axis-aligned box around the object's position.</summary>
    public class BoxCollider : Component
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public static class Physics
    {
        /// <summary>The nearest hit on an active collider in the scene.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default;
            float best = float.PositiveInfinity;
            foreach (GameObject g in Engine.SceneObjects())
            {
                BoxCollider box = g.GetComponent<BoxCollider>();
                if (box == null) continue;
                // The box follows only the object's position: rotation and scale are ignored,
                // unlike a Unity BoxCollider, which turns and scales with its transform.
                Vector3 min = g.transform.position + box.center - box.size / 2f;
                Vector3 max = min + box.size;
                // Starting near at 0 makes a ray whose origin lies inside a box hit it at the
                // origin, while Unity's raycast reports no hit on a collider the ray starts
                // inside.
                float near = 0f, far = float.PositiveInfinity;
                bool hit = true;
                for (int i = 0; i < 3 && hit; i++)
                {
                    if (ray.direction[i] == 0f)
                    {
                        hit = ray.origin[i] >= min[i] && ray.origin[i] <= max[i];
                        continue;
                    }
                    float t1 = (min[i] - ray.origin[i]) / ray.direction[i];
                    float t2 = (max[i] - ray.origin[i]) / ray.direction[i];
                    near = System.Math.Max(near, System.Math.Min(t1, t2));
                    far = System.Math.Min(far, System.Math.Max(t1, t2));
                    hit = near <= far;
                }
                if (hit && near < best)
                {
                    best = near;
                    hitInfo.point = ray.origin + ray.direction * near;
                }
            }
            return !float.IsPositiveInfinity(best);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public class EventSystem : MonoBehaviour
    {
        GameObject pointed;

        public static EventSystem current;

        void Awake()
        {
            current = this;
        }

        /// <summary>True while the host has the pointer on a UI object.</summary>
        public bool IsPointerOverGameObject() => pointed && pointed.activeInHierarchy;

        /// <summary>Host side: the pointer leaves the object it was on and enters target (or nothing), telling them and their parents.</summary>
        public void SetPointer(GameObject target)
        {
            if (pointed == target) return;
            GameObject left = pointed;
            pointed = target;
            // Every ancestor of the left object gets the exit and every ancestor of the target
            // gets the enter, parents the two share included, whereas Unity skips the common
            // ancestors when the pointer moves within one hierarchy.
            for (Transform t = left ? left.transform : null; t != null; t = t.parent)
            {
                foreach (IPointerExitHandler h in t.gameObject.components.FindAll(c => c is IPointerExitHandler)) h.OnPointerExit(new PointerEventData(this));
            }
            for (Transform t = target ? target.transform : null; t != null; t = t.parent)
            {
                foreach (IPointerEnterHandler h in t.gameObject.components.FindAll(c => c is IPointerEnterHandler)) h.OnPointerEnter(new PointerEventData(this));
            }
        }
    }
}
