// Stand-in for Unity's GameObject: the scene's objects, their components, activation (Awake/OnEnable/OnDisable
// down the tree) and the searches by name, path and tag.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class GameObject : Object
    {
        /// <summary>Every GameObject not yet destroyed, in creation order (registered prefabs are taken out).</summary>
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        internal bool inScene;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, typeof(Transform), true) { }

        internal GameObject(string name, Type transformType, bool inScene)
        {
            this.name = name;
            this.inScene = inScene;
            scene.Add(this);
            AddComponentRaw(transformType);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return activeSelfField; } }
        public bool activeInHierarchy
        {
            get { return !destroyed && activeSelfField && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }
        /// <summary>In the scene, active in the hierarchy and not being destroyed: its behaviours get messages.</summary>
        internal bool Live { get { return inScene && !dying && activeInHierarchy; } }

        public void SetActive(bool value)
        {
            if (activeSelfField == value)
                return;
            activeSelfField = value;
            RefreshTree();
        }

        /// <summary>Brings every behaviour of the tree in line with its state (Awake, OnEnable, OnDisable).</summary>
        internal void RefreshTree()
        {
            foreach (var c in components.ToArray())
                (c as Behaviour)?.Refresh();
            foreach (var child in transform.children.ToArray())
                child.gameObject.RefreshTree();
        }

        /// <summary>This object and all below it, depth first.</summary>
        internal List<GameObject> GetTree()
        {
            var list = new List<GameObject> { this };
            foreach (var child in transform.children)
                list.AddRange(child.gameObject.GetTree());
            return list;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
                return transform as RectTransform ?? ReplaceTransform();
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null)
                    AddComponent(r.m_Type0);
            var c = AddComponentRaw(type);
            (c as Behaviour)?.Refresh();
            return c;
        }

        internal Component AddComponentRaw(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObjectField = this;
            components.Add(c);
            return c;
        }

        RectTransform ReplaceTransform()
        {
            Transform old = transform;
            var rt = new RectTransform { gameObjectField = this };
            old.CopyTo(rt);
            rt.parentField = old.parentField;
            rt.children.AddRange(old.children);
            foreach (var child in rt.children)
                child.parentField = rt;
            if (old.parentField != null)
                old.parentField.children[old.parentField.children.IndexOf(old)] = rt;
            components[0] = rt;
            old.destroyed = true;
            return rt;
        }

        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        /// <summary>Components of the active objects of the tree, depth first, this object first.</summary>
        public T[] GetComponentsInChildren<T>()
        {
            var list = new List<T>();
            Collect(list);
            return list.ToArray();
        }

        void Collect<T>(List<T> list)
        {
            if (!activeInHierarchy)
                return;
            list.AddRange(components.OfType<T>());
            foreach (var child in transform.children)
                child.gameObject.Collect(list);
        }

        /// <summary>An active scene object by name, or by path "a/b/c".</summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.Split('/');
            foreach (var go in scene.ToArray())
            {
                if (!go.Live || go.name != parts[0])
                    continue;
                Transform t = go.transform;
                for (int i = 1; i < parts.Length && t != null; i++)
                    t = t.children.FirstOrDefault(c => c.name == parts[i] && c.gameObject.Live);
                if (t != null)
                    return t.gameObject;
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined gives null in this stub, unlike Unity, which throws.
            return scene.FirstOrDefault(go => go.Live && go.tag == tag);
        }
    }
}
