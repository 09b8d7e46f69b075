// A plain stand-in for the Unity engine, written for this project: objects, components,
// transforms, tags, Instantiate and Destroy.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;
        internal bool pendingDestroy;

        /// <summary>A destroyed object tests false, as in the engine.</summary>
        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

        public static GameObject Instantiate(GameObject original) => GameObject.Clone(original, null, false, default, default);

        /// <summary>The copy sits under parent, offset from it as the original sat from the origin.</summary>
        public static GameObject Instantiate(GameObject original, Transform parent) => GameObject.Clone(original, parent, false, default, default);

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) => GameObject.Clone(original, null, true, position, rotation);

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (obj) obj.pendingDestroy = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isPrefab;
        bool active = true;

        public string tag = "Untagged";

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Type transformType = Array.Find(components, t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform);
            Attach((Component)Activator.CreateInstance(transformType));
            Engine.objects.Add(this);
            foreach (Type t in components)
            {
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
            }
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>False for prefabs and their parts: they are kept out of the scene.</summary>
        internal bool inScene
        {
            get
            {
                Transform t = transform;
                while (t.parent != null) t = t.parent;
                return !destroyed && !t.gameObject.isPrefab;
            }
        }

        void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            Attach(c);
            if (!Engine.loading && inScene && activeInHierarchy) Engine.Awake(c);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>The first component of type T, a base type finding a derived component.</summary>
        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && c is T found) return found;
            }
            return default;
        }

        public void SetActive(bool value)
        {
            active = value;
            if (value && !Engine.loading && inScene && activeInHierarchy) Engine.AwakeTree(this);
        }

        /// <summary>Active scene objects carrying the tag, in creation order.</summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // An undefined tag gives an empty array in this stub, whereas Unity throws.
            return Engine.objects.FindAll(g => g.tag == tag && g.inScene && g.activeInHierarchy).ToArray();
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // An undefined tag gives null in this stub, whereas Unity throws.
            return Engine.objects.Find(g => g.tag == tag && g.inScene && g.activeInHierarchy);
        }

        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);

        internal static GameObject Clone(GameObject original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(original, parent, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            }

            if (parent != null) copy.transform.position = parent.position + original.transform.position;
            if (placed)
            {
                copy.transform.position = position;
                copy.transform.rotation = rotation;
            }

            if (!Engine.loading && copy.inScene && copy.activeInHierarchy) Engine.AwakeTree(copy);
            return copy;
        }

        static GameObject CopyTree(GameObject from, Transform parent, Dictionary<Object, Object> map)
        {
            // Every copy keeps the original's name here, whereas Unity adds (Clone) to the name of
            // the root copy.
            var copy = new GameObject(from.name, from.transform.GetType());
            copy.tag = from.tag;
            copy.active = from.active;
            copy.transform.CopyFrom(from.transform);
            copy.transform.SetParent(parent);
            map[from] = copy;
            map[from.transform] = copy.transform;
            for (int i = 1; i < from.components.Count; i++)
            {
                Component c = (Component)Activator.CreateInstance(from.components[i].GetType());
                copy.Attach(c);
                map[from.components[i]] = c;
            }
            foreach (Transform child in from.transform.children)
            {
                CopyTree(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        /// <summary>
        /// Copies the public fields, as the engine copies serialized ones; references into the
        /// copied hierarchy are pointed at the copies.
        /// </summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(from);
                    if (value is Object o && map.TryGetValue(o, out Object mapped))
                    {
                        value = mapped;
                    }
                    else if (value is Object[] array)
                    {
                        var copy = (Object[])array.Clone();
                        for (int i = 0; i < copy.Length; i++)
                        {
                            if (copy[i] != null && map.TryGetValue(copy[i], out Object m)) copy[i] = m;
                        }
                        value = copy;
                    }
                    // Other values are assigned as they stand, so a List field is shared with the
                    // original, whereas Unity gives the copy its own serialized list.
                    f.SetValue(to, value);
                }
            }
        }
    }

    public class Component : Object
    {
        internal bool awoken;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>Runs when the component comes alive in the scene.</summary>
        internal virtual void EngineAwake() { }

        /// <summary>Runs once a frame after the scripts' updates, for the engine's own components.</summary>
        internal virtual void EngineStep(float deltaTime) { }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        internal override void EngineAwake() => Engine.Send(this, "Awake");
    }

    public class Transform : Component
    {
        Vector3 worldPosition;
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        /// <summary>
        /// Setting rotation turns only this transform, and localScale does not scale the children,
        /// whereas in Unity children follow their parent's rotation and scale.
        /// </summary>
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        /// <summary>Setting it moves the children along.</summary>
        public Vector3 position
        {
            get => worldPosition;
            set => Shift(value - worldPosition);
        }

        void Shift(Vector3 delta)
        {
            worldPosition += delta;
            foreach (Transform child in children) child.Shift(delta);
        }

        public Vector3 forward
        {
            get => rotation * Vector3.forward;
            set => rotation = Quaternion.LookRotation(value);
        }

        public Transform parent => parentTransform;

        public void SetParent(Transform newParent)
        {
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        /// <summary>Moves in the transform's own space.</summary>
        public void Translate(Vector3 translation) => position += rotation * translation;

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        internal virtual void CopyFrom(Transform from)
        {
            worldPosition = from.worldPosition;
            rotation = from.rotation;
            localScale = from.localScale;
        }
    }

    public class RectTransform : Transform
    {
        public Rect rect;
        public Vector2 anchoredPosition;

        internal override void CopyFrom(Transform from)
        {
            base.CopyFrom(from);
            rect = ((RectTransform)from).rect;
            anchoredPosition = ((RectTransform)from).anchoredPosition;
        }
    }
}
