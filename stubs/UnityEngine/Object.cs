// Stand-in for the Unity engine: objects, components, their lifetimes, copies and lookups.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        internal bool destroyed;

        public virtual string name { get; set; }

        static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);

        internal virtual void Kill() {
            destroyed = true;
        }

        public static void Destroy(Object obj, float t = 0f) {
            Engine.destroys.Add((obj, Time.time + t));
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.Components().OfType<T>().ToArray();

        public static GameObject Instantiate(GameObject original) =>
            Instantiate(original, original.transform.position, original.transform.rotation);

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
            var map = new Dictionary<Object, Object>();
            GameObject copy = Clone(original, null, map);
            foreach (var pair in map) {
                if (pair.Key is Component c) {
                    foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
                        f.SetValue(pair.Value, CopyValue(f.GetValue(c), map));
                    }
                }
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.Broadcast("Awake");
            return copy;
        }

        static GameObject Clone(GameObject original, Transform parent, Dictionary<Object, Object> map) {
            var copy = new GameObject(original.name) { activeSelf = original.activeSelf };
            map[original] = copy;
            foreach (Component c in original.components) {
                map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType()));
            }
            copy.transform.SetParent(parent, false);
            foreach (Transform child in original.transform.children) {
                Clone(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        // References into the copied tree point at the copy; lists and arrays are copied, not shared.
        static object CopyValue(object value, Dictionary<Object, Object> map) {
            if (value is Object o && map.TryGetValue(o, out Object mapped)) return mapped;
            if (value is Array array) {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType) {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            return value;
        }
    }

    public class GameObject : Object {
        internal List<Component> components = new List<Component>();
        internal bool prefab;

        public Transform transform { get; private set; }
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool IsPrefab => prefab || transform.parent != null && transform.parent.gameObject.IsPrefab;

        public GameObject(string name = "GameObject") {
            this.name = name;
            Attach(new Transform());
            Engine.objects.Add(this);
        }

        public static GameObject Find(string name) =>
            Engine.objects.FirstOrDefault(g => Engine.Live(g) && g.name == name);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        Component AddComponent(Type type) {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true)) {
                if (Get(r.type) == null) AddComponent(r.type);
            }
            Component c = Attach((Component)Activator.CreateInstance(type));
            Engine.Send(c, "Awake");
            return c;
        }

        // A RectTransform takes the place of the plain Transform.
        internal Component Attach(Component c) {
            c.gameObject = this;
            if (c is Transform t) {
                components.Remove(transform);
                transform = t;
            }
            components.Add(c);
            return c;
        }

        Component Get(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);

        public T GetComponent<T>() => (T)(object)Get(typeof(T));

        public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type);

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>() => Tree().SelectMany(g => g.components).OfType<T>().ToArray();

        IEnumerable<GameObject> Tree() => new[] { this }.Concat(transform.children.SelectMany(t => t.gameObject.Tree()));

        public void SetActive(bool value) {
            bool wasActive = activeInHierarchy;
            activeSelf = value;
            if (wasActive && !value) Broadcast("OnDisable");
        }

        internal void Broadcast(string message) {
            foreach (GameObject g in Tree().Where(g => g.activeSelf).ToList()) {
                foreach (Component c in g.components.ToList()) Engine.Send(c, message);
            }
        }

        internal override void Kill() {
            if (destroyed) return;
            if (activeInHierarchy) Broadcast("OnDisable");
            foreach (GameObject g in Tree().ToList()) {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
                Engine.objects.Remove(g);
            }
            transform.SetParent(null);
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name => gameObject.name;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    }

    public class Behaviour : Component {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour {
        public void StartCoroutine(IEnumerator routine) {
            Engine.Resume(this, routine);
        }
    }

    public class ScriptableObject : Object {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class Transform : Component, IEnumerable {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);
        internal List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }

        public Vector3 position {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 forward { get => rotation * new Vector3(0f, 0f, 1f); set => rotation = Quaternion.LookRotation(value); }
        public Vector3 right { get => rotation * new Vector3(1f, 0f, 0f); set => forward = Vector3.Cross(value, Vector3.up); }

        public void SetParent(Transform parent, bool worldPositionStays = true) {
            Vector3 oldPosition = position;
            Quaternion oldRotation = rotation;
            this.parent?.children.Remove(this);
            this.parent = parent;
            parent?.children.Add(this);
            if (worldPositionStays) {
                position = oldPosition;
                rotation = oldRotation;
            }
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform {
        public Vector2 sizeDelta;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute {
        public Type type;

        public RequireComponent(Type type) {
            this.type = type;
        }
    }

    public class CreateAssetMenuAttribute : Attribute {
        public string fileName;
        public string menuName;
    }

    public class TextAreaAttribute : Attribute {
    }
}
