// Stand-in for Unity's UnityEngine.Component, Transform and Behaviour: state only, no rendering.
// Transform keeps a position relative to its parent (translation only: children follow their parent,
// rotation is stored but not composed) and enumerates its children.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;
        // Lifecycle state: Awake ran, OnEnable was delivered (and OnDisable not yet), Start ran.
        internal bool awoken, enabledCalled, started;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }
        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }

        internal override string GetName() { return m_GameObject != null ? m_GameObject.name : base.GetName(); }
        internal override void SetName(string value) { if (m_GameObject != null) m_GameObject.name = value; else base.SetName(value); }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }

        // Hooks the lifecycle calls; MonoBehaviour turns them into its messages.
        internal virtual bool LifecycleEnabled { get { return true; } }
        internal virtual void RunAwake() { }
        internal virtual void RunEnable() { }
        internal virtual void RunDisable() { }
        internal virtual void RunDestroy() { }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        internal Vector3 localPosition;
        Quaternion m_Rotation = Quaternion.identity;

        public Vector3 position
        {
            get { return (object)m_Parent == null ? localPosition : m_Parent.position + localPosition; }
            set { localPosition = (object)m_Parent == null ? value : value - m_Parent.position; }
        }

        public Quaternion rotation { get { return m_Rotation; } set { m_Rotation = value; } }

        public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }

        public Transform root
        {
            get
            {
                Transform t = this;
                while ((object)t.m_Parent != null) t = t.m_Parent;
                return t;
            }
        }

        public void SetParent(Transform parent) { SetParent(parent, true); }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if ((object)parent == m_Parent) return;
            if ((object)parent != null && parent.IsChildOf(this))
            {
                Debug.LogError("Cannot make " + name + " a child of its own descendant " + parent.name);
                return;
            }
            bool was = m_GameObject.activeInHierarchy;
            Vector3 world = position;
            SetParentQuiet(parent);
            if (worldPositionStays) position = world;
            bool now = m_GameObject.activeInHierarchy;
            if (was && !now) Lifecycle.Deactivate(m_GameObject);
            else if (!was && now) Lifecycle.Activate(m_GameObject);
        }

        /// <summary>Re-links without keeping the world position and without lifecycle calls.</summary>
        internal void SetParentQuiet(Transform parent)
        {
            if ((object)m_Parent != null) m_Parent.m_Children.Remove(this);
            m_Parent = parent;
            if ((object)parent != null)
            {
                parent.m_Children.Add(this);
                Lifecycle.SetScene(m_GameObject, parent.m_GameObject.scene);
            }
        }

        /// <summary>True for this transform itself and for any of its descendants.</summary>
        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; (object)t != null; t = t.m_Parent)
                if ((object)t == parent) return true;
            return false;
        }

        /// <summary>A direct child by name (a "a/b" path goes down level by level), inactive ones too.</summary>
        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.m_Children)
                    if (child.name == part) { next = child; break; }
                if (next == null) return null;
                current = next;
            }
            return current;
        }

        public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;

        /// <summary>Enabling runs OnEnable (if the object is active and awake), disabling runs OnDisable.</summary>
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                Lifecycle.EnabledChanged(this);
            }
        }

        internal override bool LifecycleEnabled { get { return m_Enabled; } }
        internal bool isActiveAndEnabled { get { return m_Enabled && !m_Destroyed && m_GameObject.activeInHierarchy; } }
    }
}
