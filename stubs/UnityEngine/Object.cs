// Stand-in for Unity's UnityEngine.Object: name, Unity's null semantics (a destroyed object equals null
// and is false), Instantiate (clones a whole hierarchy, remapping references inside it), Destroy,
// DontDestroyOnLoad and FindObjectOfType. State only, no rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>Marks a stand-in field that Instantiate must not copy (per-instance run-time state).</summary>
    [AttributeUsage(AttributeTargets.Field)]
    internal sealed class NoCloneAttribute : Attribute { }

    public class Object
    {
        string m_Name = "";
        internal bool m_Destroyed;

        public string name { get { return GetName(); } set { SetName(value); } }
        internal virtual string GetName() { return m_Name; }
        internal virtual void SetName(string value) { m_Name = value ?? ""; }

        static bool IsNull(Object o) { return (object)o == null || o.m_Destroyed; }

        public static implicit operator bool(Object exists) { return !IsNull(exists); }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x), yNull = IsNull(y);
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public override bool Equals(object other)
        {
            if (other is Object o) return this == o;
            return other == null && m_Destroyed;
        }

        public override int GetHashCode() { return base.GetHashCode(); }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Clone(original, null, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Clone(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Clone(original, parent, false, Vector3.zero, Quaternion.identity);
        }

        /// <summary>Takes effect at the end of the frame, or after t seconds.</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj) Lifecycle.DestroyLater(obj, t);
        }

        /// <summary>Keeps the object's root (and so the object) across scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (!go) return;
            // A child object keeps its whole root here, while Unity keeps only root objects and
            // logs a warning when given a child.
            Lifecycle.SetScene(go.transform.root.gameObject, SceneManager.dontDestroyOnLoad);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in Lifecycle.objects)
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) return go;
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return System.Array.ConvertAll(FindObjectsOfType(typeof(T), false), o => (T)o);
        }

        /// <summary>Components of the loaded scenes in the order their objects were made; inactive ones too on request.</summary>
        public static Object[] FindObjectsOfType(Type type, bool includeInactive)
        {
            // Only components are matched, so asking for GameObject gives an empty array here,
            // while Unity returns the GameObjects themselves.
            var found = new List<Object>();
            foreach (GameObject go in Lifecycle.objects)
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c) && !c.m_Destroyed) found.Add(c);
            }
            return found.ToArray();
        }

        // Start/tests only: not Unity API. Turns go and its children into a prefab asset: out of the
        // scene, never found, never updated, never destroyed by a scene load; Instantiate clones it.
        // Make prefabs inside a scene builder (or before adding components at run time), so that no
        // Awake runs on them.
        public static GameObject MakePrefab(GameObject go)
        {
            if ((object)go.transform.m_Parent != null)
            {
                go.transform.m_Parent.m_Children.Remove(go.transform);
                go.transform.m_Parent = null;
            }
            var tree = new List<GameObject>();
            Lifecycle.Tree(go, tree);
            foreach (GameObject g in tree)
            {
                g.isPrefab = true;
                Lifecycle.objects.Remove(g);
            }
            Lifecycle.StopCoroutines(tree);
            return go;
        }

        // ---- cloning ----

        static T Clone<T>(T original, Transform parent, bool placed, Vector3 position, Quaternion rotation) where T : Object
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // An asset (Material, TextAsset, ...): a plain copy.
                var copy = (Object)original.MemberwiseClone();
                copy.name = original.name + "(Clone)";
                return (T)copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject clone = CloneTree(source, map, pairs);
            foreach (var pair in pairs) CopyFields(pair.Key, pair.Value, map);
            clone.name = source.name + "(Clone)";
            Transform t = clone.transform;
            if (parent != null)
            {
                t.SetParentQuiet(parent);
                t.localPosition = source.transform.localPosition;
            }
            else if (placed)
            {
                t.position = position;
                t.rotation = rotation;
            }
            else
            {
                t.position = source.transform.position;
            }
            Lifecycle.Activate(clone);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var dst = new GameObject(src.name);
            dst.m_ActiveSelf = src.m_ActiveSelf;
            dst.tag = src.tag;
            map[src] = dst;
            map[src.transform] = dst.transform;
            dst.transform.localPosition = src.transform.localPosition;
            dst.transform.rotation = src.transform.rotation;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                dst.AttachComponent(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in src.transform.m_Children)
            {
                GameObject childClone = CloneTree(child.gameObject, map, pairs);
                childClone.transform.SetParentQuiet(dst.transform);
                childClone.transform.localPosition = child.localPosition;
            }
            return dst;
        }

        const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            // Every instance field is copied here, private and non-serialized ones included, while
            // Unity's Instantiate copies only serialized fields and leaves the rest at their
            // constructor values; a NoClone field keeps its constructor value here too.
            for (Type t = src.GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(InstanceFields))
                {
                    if (f.IsDefined(typeof(NoCloneAttribute), false)) continue;
                    f.SetValue(dst, Remap(f.GetValue(src), map));
                }
            }
        }

        /// <summary>References into the cloned hierarchy point at the clone; arrays, lists, dictionaries
        /// and UnityEvents are copied so that clones share none of them.</summary>
        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (value is Object uo) return map.TryGetValue(uo, out object mapped) ? mapped : uo;
            if (value is UnityEventBase ev) return ev.CloneEvent();
            Type type = value.GetType();
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                Type element = type.GetElementType();
                if (array.Rank == 1 && !element.IsValueType && element != typeof(string))
                    for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (type.IsGenericType)
            {
                Type def = type.GetGenericTypeDefinition();
                if (def == typeof(List<>))
                {
                    var list = (IList)Activator.CreateInstance(type);
                    foreach (object item in (IList)value) list.Add(Remap(item, map));
                    return list;
                }
                if (def == typeof(Dictionary<,>))
                {
                    var dict = (IDictionary)Activator.CreateInstance(type);
                    // Dictionaries are copied here, while Unity does not serialize them, so a
                    // Unity clone keeps only what its constructor sets.
                    foreach (DictionaryEntry e in (IDictionary)value) dict[e.Key] = Remap(e.Value, map);
                    return dict;
                }
            }
            // Any other class instance, a [Serializable] one included, is shared between original
            // and clone here, while Unity gives the clone its own copy of serializable class
            // fields.
            return value;
        }
    }
}
