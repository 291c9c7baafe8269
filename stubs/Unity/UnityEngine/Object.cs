// Stand-in for Unity's Object: null rules for destroyed objects, Instantiate (a deep copy of a GameObject tree
// whose inner references point at the copies), deferred Destroy, and the scene searches.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags { HideAndDontSave = 61 }

    public class Object
    {
        private string _name = string.Empty;
        internal bool destroyed, dying;
        public HideFlags hideFlags;

        /// <summary>
        /// The name stays readable after destruction here, whereas Unity throws when a destroyed
        /// object's name is read.
        /// </summary>
        public virtual string name { get { return _name; } set { _name = value; } }

        static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = Dead(a), bn = Dead(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !Dead(o); }
        public override bool Equals(object o) { return o is Object ob ? this == ob : o == null && destroyed; }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Clone(original, null, false, default(Vector3), default(Quaternion));
        }
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Clone(original, parent, false, default(Vector3), default(Quaternion));
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return Clone(original, parent, true, position, rotation);
        }

        /// <summary>Copies the GameObject tree of original (a GameObject or a Component); returns the copy of original.</summary>
        static T Clone<T>(T original, Transform parent, bool posed, Vector3 position, Quaternion rotation) where T : Object
        {
            if (Dead(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CopyTree(src, map);
            root.name = src.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component && !(pair.Key is Transform))
                    Serialization.CopyFields(pair.Key, pair.Value, map);
            root.transform.SetParent(parent, false);
            if (posed)
            {
                root.transform.position = position;
                root.transform.rotation = rotation;
            }
            foreach (var go in map.Values.OfType<GameObject>())
                go.inScene = true;
            root.RefreshTree();
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(src.name, src.transform.GetType(), false);
            copy.tag = src.tag;
            copy.activeSelfField = src.activeSelfField;
            map[src] = copy;
            src.transform.CopyTo(copy.transform);
            map[src.transform] = copy.transform;
            foreach (var c in src.components)
                if (!(c is Transform))
                    map[c] = copy.AddComponentRaw(c.GetType());
            foreach (var child in src.transform.children)
                CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        /// <summary>Destroys obj at the end of the frame (OnDisable, OnDestroy).</summary>
        public static void Destroy(Object obj) { Destroy(obj, 0); }

        /// <summary>Destroys obj, a GameObject, at the end of the first frame that is t seconds of game time
        /// from now; an asset (a Mesh: the only other kind the scripts destroy) at once.</summary>
        public static void Destroy(Object obj, float t)
        {
            if (Dead(obj))
                return;
            if (obj is GameObject go)
                EngineLoop.pendingDestroys.Add((go, EngineLoop.Now + t));
            else
                obj.destroyed = true;
        }

        /// <summary>
        /// This does nothing here; Unity keeps the target's root object alive across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static Object FindObjectOfType(Type type)
        {
            return FindAll(type).FirstOrDefault();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = FindAll(type).ToList();
            var result = (Object[])Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++)
                result[i] = found[i];
            return result;
        }

        static IEnumerable<Object> FindAll(Type type)
        {
            return GameObject.scene.ToList().Where(go => go.Live).SelectMany(go => go.components.Where(type.IsInstanceOfType));
        }
    }

    /// <summary>Unity's serialization rules: which fields Instantiate copies and JsonUtility writes.</summary>
    internal static class Serialization
    {
        /// <summary>The serialized fields, base class first.</summary>
        public static IEnumerable<FieldInfo> Fields(Type t)
        {
            var types = new Stack<Type>();
            for (; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                types.Push(t);
            foreach (Type declaring in types)
                foreach (var f in declaring.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && IsSerializable(f.FieldType))
                        yield return f;
        }

        public static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
                return true;
            // Jagged arrays and lists of arrays pass this check, though Unity serializes no nested
            // container type.
            if (t.IsArray)
                return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return IsSerializable(t.GetGenericArguments()[0]);
            if (t.IsValueType && t.Namespace == "UnityEngine")
                return true;
            return !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false);
        }

        public static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(from.GetType()))
                f.SetValue(to, Copy(f.GetValue(from), map));
        }

        /// <summary>A serialized value for the copy: references into the copied tree re-pointed, arrays copied
        /// (no component copied here holds a list or a nested serializable object).</summary>
        static object Copy(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o)
                return map.TryGetValue(o, out var mapped) ? mapped : o;
            if (v is Array a)
            {
                var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                    arr.SetValue(Copy(a.GetValue(i), map), i);
                return arr;
            }
            // Lists and [Serializable] objects are handed back as they are, so the copy shares
            // them with the original, whereas Unity's Instantiate gives the copy its own.
            return v;
        }
    }
}
