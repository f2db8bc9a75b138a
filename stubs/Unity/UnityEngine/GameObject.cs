// Stand-in for Unity's UnityEngine.GameObject (no engine here): a named node holding components, with activation and lookups.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> comps = new List<Component>();
        [NonSerialized] internal bool activeSelfField = true;
        [NonSerialized] internal bool inRoots, keep, placeholder;
        [NonSerialized] internal int depth;      // placeholder depth (0 for a placeholder root)
        [NonSerialized] internal string tagField = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool inScene)
        {
            objName = name;
            // Each new object here gets a RectTransform as its first component, unlike Unity,
            // where a new GameObject gets a plain Transform.
            comps.Add(new RectTransform { go = this });
            if (inScene) Engine.AddRoot(this);
        }

        public Transform transform => (Transform)comps[0];
        public GameObject gameObject => this;
        public string tag { get => tagField; set => tagField = value; }
        public bool CompareTag(string tag) => tagField == tag;
        public bool activeSelf => activeSelfField;

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !activeSelfField) return false;
                var p = transform.parentT;
                return p != null ? p.go.activeInHierarchy : inRoots;
            }
        }

        public void SetActive(bool value)
        {
            if (destroyed || activeSelfField == value) return;
            bool was = activeInHierarchy;
            activeSelfField = value;
            bool now = activeInHierarchy;
            if (was && !now) Engine.Deactivate(this);
            else if (!was && now) Engine.Activate(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) => Engine.AddComponent(this, type, false);

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (var c in comps)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            // On a placeholder object, a missing component of an addable type is created and
            // returned, unlike Unity, which returns null when the component is absent.
            return placeholder && Engine.CanAdd(type) ? Engine.AddComponent(this, type, true) : null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in comps) if (!c.destroyed && c is T t) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var all = GetComponentsInChildren<T>(includeInactive);
            if (all.Length > 0) return all[0];
            if (!placeholder || !Engine.CanAdd(typeof(T))) return default;
            all = GetComponentsInChildren<T>(true);
            if (all.Length > 0) return all[0];
            // When nothing is found on a placeholder, a new child holding the component is created
            // and its component returned, unlike Unity, which returns null.
            var child = Engine.PlaceholderChild(transform, typeof(T).Name);
            return (T)(object)child.go.GetComponent(typeof(T));
        }

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (var t = transform; t != null; t = t.parentT)
                if (includeInactive || t.go.activeInHierarchy)
                    foreach (var c in t.go.comps) if (!c.destroyed && c is T found) return found;
            return default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            if (includeInactive || activeInHierarchy) Collect(this, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject g, bool inactive, List<T> list)
        {
            foreach (var c in g.comps) if (!c.destroyed && c is T t) list.Add(t);
            foreach (var ch in g.transform.children)
                if (inactive || ch.go.activeSelfField) Collect(ch.go, inactive, list);
        }

        // By name anywhere among the active objects; with '/', a path whose first part is any active object.
        public static GameObject Find(string name)
        {
            int slash = name.TrimStart('/').IndexOf('/');
            string first = slash < 0 ? name.TrimStart('/') : name.TrimStart('/').Substring(0, slash);
            foreach (var g in Engine.ActiveObjects())
            {
                if (g.objName != first) continue;
                if (slash < 0) return g;
                var t = g.transform.Find(name.TrimStart('/').Substring(slash + 1));
                if (t != null && t.go.activeInHierarchy) return t.go;
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            // Any tag string is matched as given, unlike Unity, which throws for a tag that is not
            // defined in the project.
            foreach (var g in Engine.ActiveObjects()) if (g.tagField == tag) list.Add(g);
            return list.ToArray();
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            var all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }
    }
}
