// Stand-in for Unity's UnityEngine.GameObject: state only (components, name, tag, active flags),
// no rendering. Find and FindGameObjectsWithTag see the active objects of the loaded scenes.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool isPrefab;
        internal SceneData scene;
        readonly Transform m_Transform;
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            m_Transform = new Transform();
            AttachComponent(m_Transform);
            Lifecycle.Register(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        public string tag { get { return m_Tag; } set { m_Tag = value; } }
        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed || isPrefab || !m_ActiveSelf) return false;
                Transform parent = m_Transform.m_Parent;
                return (object)parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        /// <summary>Runs OnDisable, or (first Awake and) OnEnable, on the objects whose activeInHierarchy changes.</summary>
        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            bool now = activeInHierarchy;
            if (was && !now) Lifecycle.Deactivate(this);
            else if (!was && now) Lifecycle.Activate(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform)) return m_Transform;
            var c = (Component)Activator.CreateInstance(componentType, true);
            AttachComponent(c);
            if (activeInHierarchy) Lifecycle.Wake(new List<Component> { c });
            return c;
        }

        internal void AttachComponent(Component c)
        {
            c.m_GameObject = this;
            components.Add(c);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T found) return found;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components)
                if (c is T found) list.Add(found);
            return list.ToArray();
        }

        /// <summary>This object's and its descendants' components, depth first; inactive ones only when asked.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            CollectInChildren(this, list, includeInactive);
            return list.ToArray();
        }

        static void CollectInChildren<T>(GameObject go, List<T> list, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.components)
                if (c is T found) list.Add(found);
            foreach (Transform child in go.m_Transform.m_Children)
                CollectInChildren(child.gameObject, list, includeInactive);
        }

        /// <summary>Calls the named method (any access level) on every MonoBehaviour of this object; an
        /// inactive object gets no message.</summary>
        public void SendMessage(string methodName)
        {
            if (!activeInHierarchy) return;
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || c.m_Destroyed) continue;
                var method = Lifecycle.FindMethod(c.GetType(), methodName);
                if (method == null) continue;
                received = true;
                Lifecycle.CallMethod(mb, method);
            }
            if (!received)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>
        /// Only an exact name match counts in this stub, unlike Unity, where a name containing '/'
        /// is followed as a path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Lifecycle.objects)
                if (go.activeInHierarchy && go.name == name) return go;
            return null;
        }

        /// <summary>
        /// A tag no object uses gives an empty array in this stub, unlike Unity, which throws a
        /// UnityException when the tag is not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var found = new List<GameObject>();
            foreach (GameObject go in Lifecycle.objects)
                if (go.activeInHierarchy && go.m_Tag == tag) found.Add(go);
            return found.ToArray();
        }
    }
}
