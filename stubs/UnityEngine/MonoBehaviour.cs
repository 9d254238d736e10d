// Stand-in for Unity's UnityEngine.MonoBehaviour (its messages Awake, OnEnable, Start, Update, OnGUI,
// OnDisable, OnDestroy found by reflection at any access level, coroutines, Invoke) and the yield
// instructions YieldInstruction, WaitForSeconds, Coroutine and CustomYieldInstruction.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal override void RunAwake() { Lifecycle.CallMessage(this, "Awake"); }
        internal override void RunEnable() { Lifecycle.CallMessage(this, "OnEnable"); }
        internal override void RunDisable() { Lifecycle.CallMessage(this, "OnDisable"); }
        internal override void RunDestroy() { Lifecycle.CallMessage(this, "OnDestroy"); }

        /// <summary>Runs the routine at once up to its first yield; it stops when the object is deactivated or destroyed.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) { return Lifecycle.StartCoroutine(this, routine); }

        public void StopAllCoroutines() { Lifecycle.StopCoroutines(this); }

        /// <summary>Calls the named method (any access level) after time seconds.</summary>
        public void Invoke(string methodName, float time) { Lifecycle.AddInvoke(this, methodName, time, -1f); }

        public void InvokeRepeating(string methodName, float time, float repeatRate) { Lifecycle.AddInvoke(this, methodName, time, repeatRate); }

        /// <summary>Cancels every Invoke of this behaviour; also works from inside the invoked method.</summary>
        public void CancelInvoke() { Lifecycle.CancelInvokes(this); }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>Returned by StartCoroutine; `yield return` it to wait until it has finished.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal double resumeAt;
        internal int lastFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }
    }

    /// <summary>Waits while keepWaiting is true (WWW is one).</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }
}
