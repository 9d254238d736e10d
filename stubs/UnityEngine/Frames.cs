// Stand-in for Unity's player loop: the lifecycle (Awake/OnEnable/Start/Update/OnGUI/OnDisable/
// OnDestroy), coroutine and Invoke scheduling, delayed Destroy and scene loads at the end of a frame.
// The public class Frames drives it; Unity has no such class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    // Start/tests only: not Unity API. The frame loop: Unity runs it by itself, the start steps it.
    public static class Frames
    {
        /// <summary>Exceptions thrown by game code called from the loop (Unity logs them and goes on); they
        /// are logged with Debug.LogError and kept here so that tests can check there were none.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>One frame: Time.time += deltaTime; Start for behaviours not yet started; Update;
        /// coroutines; due Invokes; OnGUI; then pending Destroys, then a pending scene load; key presses
        /// are cleared.</summary>
        public static void Step()
        {
            Time.frame++;
            Time.now = Time.frame * (double)Time.deltaTime;
            Input.BeginFrame();
            for (int pass = 0; pass < 100; pass++)
            {
                var toStart = Behaviours().Where(b => b.enabledCalled && !b.started).ToList();
                if (toStart.Count == 0) break;
                foreach (MonoBehaviour b in toStart)
                {
                    if (b.started || !b.enabledCalled) continue;
                    b.started = true;
                    Lifecycle.CallMessage(b, "Start");
                }
            }
            foreach (MonoBehaviour b in Behaviours().ToList())
                if (b.started && b.enabledCalled) Lifecycle.CallMessage(b, "Update");
            Lifecycle.RunCoroutines();
            Lifecycle.RunInvokes();
            foreach (MonoBehaviour b in Behaviours().ToList())
                if (b.started && b.enabledCalled) Lifecycle.CallMessage(b, "OnGUI");
            Lifecycle.ProcessDestroys();
            SceneData scene = Lifecycle.pendingScene;
            if (scene != null)
            {
                Lifecycle.pendingScene = null;
                Lifecycle.LoadNow(scene);
                Lifecycle.ProcessDestroys(); // those the new scene's Awake/OnEnable asked for
            }
            Lifecycle.objects.RemoveAll(go => go.m_Destroyed);
            Input.EndFrame();
        }

        /// <summary>Steps until that many seconds have passed.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / Time.deltaTime - 1e-4);
            for (int i = 0; i < frames; i++) Step();
        }

        /// <summary>For tests: destroys every object (DontDestroyOnLoad ones too) without calling them,
        /// drops pending work, key presses and recorded sounds, and sets Time.time to 0. Prefabs (assets),
        /// registered scenes and PlayerPrefs stay.</summary>
        public static void Reset()
        {
            foreach (GameObject go in Lifecycle.objects)
            {
                go.m_Destroyed = true;
                foreach (Component c in go.components) c.m_Destroyed = true;
            }
            Lifecycle.objects.Clear();
            Lifecycle.coroutines.Clear();
            Lifecycle.invokes.Clear();
            Lifecycle.destroys.Clear();
            Lifecycle.pendingScene = null;
            Lifecycle.building = false;
            SceneManager.active = new SceneData("", -1, null);
            Time.frame = 0;
            Time.now = 0;
            Input.Clear();
            AudioSource.played.Clear();
            EventSystem.current = null;
            InputField.focused = null;
            Exceptions.Clear();
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            foreach (GameObject go in Lifecycle.objects.ToArray())
            {
                if (go.m_Destroyed) continue;
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour mb && !mb.m_Destroyed) yield return mb;
            }
        }
    }

    internal static class Lifecycle
    {
        const double Eps = 1e-6;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        internal static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
        internal static bool building;
        internal static SceneData pendingScene;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal sealed class InvokeEntry
        {
            internal MonoBehaviour owner;
            internal MethodInfo method;
            internal double due, rate;
            internal bool cancelled;
        }

        internal static void Register(GameObject go)
        {
            go.scene = SceneManager.active;
            objects.Add(go);
        }

        internal static void Tree(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.transform.m_Children) Tree(child.gameObject, into);
        }

        static List<Component> TreeComponents(GameObject go)
        {
            var tree = new List<GameObject>();
            Tree(go, tree);
            return tree.SelectMany(g => g.components).ToList();
        }

        internal static void SetScene(GameObject go, SceneData scene)
        {
            var tree = new List<GameObject>();
            Tree(go, tree);
            foreach (GameObject g in tree) g.scene = scene;
        }

        // ---- messages ----

        /// <summary>The most derived parameterless method of that name, any access level, declared in the
        /// class or a base class (up to MonoBehaviour).</summary>
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethod(name, flags, null, Type.EmptyTypes, null);
                if (found != null) break;
            }
            methods[(type, name)] = found;
            return found;
        }

        internal static void CallMessage(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m != null) CallMethod(mb, m);
        }

        /// <summary>Calls the method; one that returns an IEnumerator runs as a coroutine. An exception is
        /// logged and kept (as Unity logs it), and the frame goes on.</summary>
        internal static void CallMethod(MonoBehaviour mb, MethodInfo m)
        {
            object result;
            try { result = m.Invoke(mb, null); }
            catch (TargetInvocationException e) { Report(e.InnerException ?? e); return; }
            if (result is IEnumerator routine) StartCoroutine(mb, routine);
        }

        internal static void Report(Exception e)
        {
            Frames.Exceptions.Add(e);
            Debug.LogError(e.ToString());
        }

        // ---- activation ----

        /// <summary>Awake for components of active objects not yet awake, then OnEnable for the active and
        /// enabled ones. Nothing runs while a scene is being built.</summary>
        internal static void Wake(List<Component> comps)
        {
            if (building) return;
            foreach (Component c in comps)
            {
                if (c.awoken || c.m_Destroyed || !c.m_GameObject.activeInHierarchy) continue;
                c.awoken = true;
                c.RunAwake();
            }
            foreach (Component c in comps)
            {
                if (c.enabledCalled || !c.awoken || c.m_Destroyed || !c.LifecycleEnabled || !c.m_GameObject.activeInHierarchy) continue;
                c.enabledCalled = true;
                c.RunEnable();
            }
        }

        internal static void Activate(GameObject go) { Wake(TreeComponents(go)); }

        internal static void Deactivate(GameObject go)
        {
            var tree = new List<GameObject>();
            Tree(go, tree);
            foreach (Component c in tree.SelectMany(g => g.components).ToList())
            {
                if (!c.enabledCalled || c.m_GameObject.activeInHierarchy) continue;
                c.enabledCalled = false;
                c.RunDisable();
            }
            StopCoroutines(tree.Where(g => !g.activeInHierarchy));
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.LifecycleEnabled && !b.enabledCalled && b.awoken && b.m_GameObject.activeInHierarchy)
            {
                b.enabledCalled = true;
                b.RunEnable();
            }
            else if (!b.LifecycleEnabled && b.enabledCalled)
            {
                b.enabledCalled = false;
                b.RunDisable();
            }
        }

        // ---- destroy and scene loads ----

        internal static void DestroyLater(Object obj, float t) { destroys.Add(new KeyValuePair<Object, double>(obj, Time.now + t)); }

        internal static void ProcessDestroys()
        {
            var due = destroys.Where(d => d.Value <= Time.now + Eps).ToList();
            destroys.RemoveAll(d => d.Value <= Time.now + Eps);
            foreach (var d in due) DestroyNow(d.Key);
        }

        /// <summary>OnDisable then OnDestroy; a GameObject goes with its children, a Component alone.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                var tree = new List<GameObject>();
                Tree(go, tree);
                var comps = tree.SelectMany(g => g.components).ToList();
                foreach (Component c in comps)
                    if (c.enabledCalled) { c.enabledCalled = false; c.RunDisable(); }
                foreach (Component c in comps)
                    if (c.awoken) c.RunDestroy();
                foreach (GameObject g in tree)
                {
                    g.m_Destroyed = true;
                    foreach (Component c in g.components) c.m_Destroyed = true;
                }
                Transform parent = go.transform.m_Parent;
                if ((object)parent != null) parent.m_Children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                if (c is Transform)
                {
                    Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead.");
                    return;
                }
                if (c.enabledCalled) { c.enabledCalled = false; c.RunDisable(); }
                if (c.awoken) c.RunDestroy();
                c.m_Destroyed = true;
                c.m_GameObject.components.Remove(c);
            }
            else obj.m_Destroyed = true;
        }

        /// <summary>Destroys every root not kept by DontDestroyOnLoad, builds the scene (nothing awakes
        /// meanwhile), then Awake and OnEnable for every active object.</summary>
        internal static void LoadNow(SceneData scene)
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.m_Destroyed && (object)go.transform.m_Parent == null && go.scene != SceneManager.dontDestroyOnLoad)
                    DestroyNow(go);
            objects.RemoveAll(go => go.m_Destroyed);
            SceneManager.active = scene;
            building = true;
            try { scene.build?.Invoke(); }
            finally { building = false; }
            Wake(objects.ToArray().SelectMany(g => g.components).ToList());
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!mb.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(mb, routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine co in coroutines)
                if (ReferenceEquals(co.owner, mb)) co.done = true;
        }

        internal static void StopCoroutines(IEnumerable<GameObject> gos)
        {
            var set = new HashSet<GameObject>(gos, ReferenceEqualityComparer.Instance);
            foreach (Coroutine co in coroutines)
                if (set.Contains(co.owner.m_GameObject)) co.done = true;
        }

        /// <summary>Runs the coroutine to its next yield: a nested IEnumerator runs inside it at once;
        /// anything else, a CustomYieldInstruction too, is waited for from the next frame on.</summary>
        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                if (co.stack.Count == 0) { co.done = true; return; }
                IEnumerator e = co.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { co.done = true; Report(ex); return; }
                if (co.done) return;
                if (!more) { co.stack.Pop(); continue; }
                object y = e.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { co.stack.Push(nested); continue; }
                co.waitFor = y;
                co.lastFrame = Time.frame;
                if (y is WaitForSeconds w) co.resumeAt = Time.now + w.seconds;
                return;
            }
        }

        /// <summary>Each coroutine runs at most once a frame; one waiting for a coroutine that finished in
        /// this pass goes on in the same frame.</summary>
        internal static void RunCoroutines()
        {
            var advanced = new HashSet<Coroutine>();
            for (bool again = true; again;)
            {
                again = false;
                foreach (Coroutine co in coroutines.ToArray())
                {
                    if (co.done || advanced.Contains(co)) continue;
                    if (co.owner.m_Destroyed || !co.owner.m_GameObject.activeInHierarchy) { co.done = true; continue; }
                    if (co.lastFrame == Time.frame) continue;
                    bool ready = co.waitFor is WaitForSeconds ? Time.now + Eps >= co.resumeAt
                        : co.waitFor is Coroutine other ? other.done
                        : co.waitFor is CustomYieldInstruction instruction ? !instruction.keepWaiting
                        : true;
                    if (!ready) continue;
                    advanced.Add(co);
                    Advance(co);
                    again |= co.done;
                }
            }
            coroutines.RemoveAll(co => co.done);
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour mb, string name, float time, float rate)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null)
            {
                Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + name + " couldn't be called.");
                return;
            }
            invokes.Add(new InvokeEntry { owner = mb, method = m, due = Time.now + time, rate = rate });
        }

        internal static void CancelInvokes(MonoBehaviour mb)
        {
            foreach (InvokeEntry e in invokes)
                if (ReferenceEquals(e.owner, mb)) e.cancelled = true;
        }

        internal static void RunInvokes()
        {
            var due = invokes.Where(e => !e.cancelled && e.due <= Time.now + Eps).OrderBy(e => e.due).ToList();
            foreach (InvokeEntry e in due)
            {
                if (e.cancelled) continue;
                if (e.owner.m_Destroyed) { e.cancelled = true; continue; }
                if (e.rate > 0) e.due += e.rate;
                else e.cancelled = true;
                CallMethod(e.owner, e.method);
            }
            invokes.RemoveAll(e => e.cancelled);
        }
    }
}
