// Stand-in for Unity's UnityEngine.Events: UnityAction, UnityEvent and UnityEvent<T0> with run-time
// listeners (AddListener, RemoveListener, Invoke).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        /// <summary>A new event of the same type with the same listeners (for Instantiate).</summary>
        internal abstract UnityEventBase CloneEvent();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        List<UnityAction> m_Calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { m_Calls.Add(call); }
        public void RemoveListener(UnityAction call) { m_Calls.Remove(call); }

        public void Invoke()
        {
            foreach (UnityAction call in m_Calls.ToArray()) call();
        }

        /// <summary>
        /// The copy keeps listeners added with AddListener, unlike Unity, where Instantiate carries
        /// over only the serialized persistent listeners, so listeners added at run time are not
        /// copied there.
        /// </summary>
        internal override UnityEventBase CloneEvent()
        {
            var copy = (UnityEvent)Activator.CreateInstance(GetType(), true);
            copy.m_Calls = new List<UnityAction>(m_Calls);
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { m_Calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { m_Calls.Remove(call); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in m_Calls.ToArray()) call(arg0);
        }

        internal override UnityEventBase CloneEvent()
        {
            var copy = (UnityEvent<T0>)Activator.CreateInstance(GetType(), true);
            copy.m_Calls = new List<UnityAction<T0>>(m_Calls);
            return copy;
        }
    }
}
