// Stand-in for the Unity engine's player loop (not a Unity API): it holds the live objects, sends
// the messages found by name, runs coroutines, Invoke, physics, visibility, OnGUI and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using StandIn;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Drives a fixed 60-frames-a-second loop without real time. Each Frame advances Time, then
    /// runs Start, FixedUpdate with a 2D physics step, Update, ready coroutines, due Invoke calls,
    /// visibility, OnGUI, due destroys and then any pending scene load, in that order. Messages are
    /// found by reflection and cached per type and name. Awake and OnEnable wait until a scene
    /// build finishes.
    /// </summary>
    internal static class Engine
    {
        internal const float FrameTime = 1f / 60f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour target, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        private static readonly List<(Object target, float time)> destroys = new List<(Object, float)>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static bool building;
        internal static int frameCount;
        internal static string activeScene = "";
        internal static string pendingScene;
        private static int componentCount;
        private static float fixedTimeAccumulator;

        internal static Component Attach(GameObject go, Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.owner = go;
            component.order = componentCount++;
            go.components.Add(component);
            components.Add(component);
            return component;
        }

        /// <summary>
        /// The most derived declaration of a message, public or not; a hidden base Awake is not
        /// called unless the derived one calls it.
        /// </summary>
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found))
                return found;
            for (Type t = type; found == null && t != null && t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                         .FirstOrDefault(m => m.Name == name);
            return methods[(type, name)] = found;
        }

        internal static void Send(Component target, string message, params object[] args)
        {
            MethodInfo method = FindMethod(target.GetType(), message);
            if (method == null)
                return;
            try
            {
                object result = method.Invoke(target, method.GetParameters().Length == 0 ? null : args);
                if (result is IEnumerator routine)
                    StartCoroutine((MonoBehaviour)target, routine, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException.ToString());
            }
        }

        internal static void SendToObject(GameObject go, string message, params object[] args)
        {
            foreach (Behaviour behaviour in go.components.OfType<Behaviour>().ToList())
                if (behaviour.isActiveAndEnabled)
                    Send(behaviour, message, args);
        }

        /// <summary>Awake once, then OnEnable when enabled; deferred while a scene is built.</summary>
        internal static void Wake(IEnumerable<Component> candidates)
        {
            if (building)
                return;
            foreach (Behaviour behaviour in candidates.OfType<Behaviour>().ToList())
            {
                if (behaviour.destroyed || !behaviour.gameObject.activeInHierarchy)
                    continue;
                if (!behaviour.awoken)
                {
                    behaviour.awoken = true;
                    Send(behaviour, "Awake");
                }
                if (behaviour.enabled && !behaviour.enableCalled && behaviour.gameObject.activeInHierarchy)
                    SetEnabledState(behaviour, true);
            }
        }

        internal static void SetEnabledState(Behaviour behaviour, bool value)
        {
            behaviour.enableCalled = value;
            if (!value && behaviour is Renderer renderer)
                renderer.wasVisible = false;
            Send(behaviour, value ? "OnEnable" : "OnDisable");
        }

        internal static void OnHierarchyActiveChanged(GameObject go, bool wasActive)
        {
            if (go.activeInHierarchy == wasActive)
                return;
            var subtree = go.GetComponentsInChildren<Component>(true).ToList();
            if (go.activeInHierarchy)
            {
                Wake(subtree);
                return;
            }
            foreach (Behaviour behaviour in subtree.OfType<Behaviour>())
            {
                if (behaviour.enableCalled)
                    SetEnabledState(behaviour, false);
                StopCoroutines(behaviour, null);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                return null;
            }
            var coroutine = new Coroutine { owner = owner, name = name };
            coroutine.stack.Push(routine);
            coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(Behaviour owner, string name)
        {
            foreach (Coroutine coroutine in coroutines)
                if (coroutine.owner == (object)owner && (name == null || coroutine.name == name))
                    coroutine.done = true;
        }

        /// <summary>Runs a coroutine until it yields something to wait for; a nested IEnumerator runs in place.</summary>
        private static void Advance(Coroutine coroutine)
        {
            coroutine.lastFrame = frameCount;
            coroutine.waitingFor = null;
            while (!coroutine.done)
            {
                IEnumerator top = coroutine.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                    coroutine.done = true;
                    return;
                }
                if (coroutine.done)
                    return;
                if (!moved)
                {
                    coroutine.stack.Pop();
                    coroutine.done = coroutine.stack.Count == 0;
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    coroutine.stack.Push(nested);
                    continue;
                }
                coroutine.waitingFor = top.Current;
                if (top.Current is WaitForSeconds wait)
                    wait.resumeTime = Time.time + wait.seconds;
                return;
            }
        }

        private static bool IsReady(Coroutine coroutine)
        {
            switch (coroutine.waitingFor)
            {
                case WaitForSeconds wait: return Time.time >= wait.resumeTime - 1e-5f;
                case Coroutine other: return other.done;
                default: return coroutine.lastFrame < frameCount;
            }
        }

        internal static void ScheduleDestroy(Object target, float delay)
        {
            destroys.Add((target, Time.time + delay));
        }

        internal static void DestroyNow(Object target)
        {
            if (target is null || target.destroyed)
                return;
            // Destroying a Transform here destroys its whole game object, while Unity refuses to
            // destroy a Transform component and logs an error.
            if (target is Component component && !(target is Transform))
            {
                if (component is Behaviour behaviour && behaviour.enableCalled)
                    SetEnabledState(behaviour, false);
                // Only OnDisable is sent on the way out; this stub never calls OnDestroy, unlike
                // Unity, which sends it to destroyed behaviours that had awoken.
                component.destroyed = true;
                component.gameObject.components.Remove(component);
                components.Remove(component);
                return;
            }
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            if (go.activeInHierarchy)
            {
                go.selfActive = false;
                OnHierarchyActiveChanged(go, true);
            }
            foreach (Transform child in go.transform.children.ToList())
                DestroyNow(child.gameObject);
            go.transform.parentTransform?.children.Remove(go.transform);
            foreach (Component each in go.components)
            {
                each.destroyed = true;
                components.Remove(each);
            }
            go.destroyed = true;
            objects.Remove(go);
        }

        /// <summary>Unloads the scene's objects (not those kept by DontDestroyOnLoad) and builds the new one.</summary>
        internal static void LoadScene(string name)
        {
            pendingScene = null;
            foreach (GameObject go in objects.Where(o => o.transform.parent == null && !o.persistent).ToList())
                DestroyNow(go);
            activeScene = name;
            int firstNew = componentCount;
            building = true;
            try
            {
                Host.scenes[name]();
            }
            finally
            {
                building = false;
            }
            Wake(components.Where(c => c.order >= firstNew).ToList());
        }

        private static IEnumerable<Behaviour> Running() =>
            components.OfType<Behaviour>().Where(b => b.awoken && b.isActiveAndEnabled).ToList();

        private static void RunStarts()
        {
            foreach (Behaviour behaviour in Running())
                if (!behaviour.started && behaviour.isActiveAndEnabled)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
        }

        private static void Broadcast(string message)
        {
            foreach (Behaviour behaviour in Running())
                if (behaviour.started && behaviour.isActiveAndEnabled)
                    Send(behaviour, message);
        }

        internal static void BroadcastToAll(string message, object argument)
        {
            foreach (Behaviour behaviour in Running())
                Send(behaviour, message, argument);
        }

        internal static void Frame()
        {
            frameCount++;
            // Each frame lasts exactly 1/60 s of unscaled time whatever the host does, unlike
            // Unity, where deltaTime follows the measured frame time.
            Time.unscaledDeltaTime = FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Input.BeginFrame();

            RunStarts();
            fixedTimeAccumulator += Time.deltaTime;
            // FixedUpdate and the physics step run on a 1/60 s step here, so about once a frame at
            // timeScale 1, while Unity's default fixed timestep is 0.02 s.
            while (Time.timeScale > 0 && fixedTimeAccumulator >= FrameTime - 1e-6f)
            {
                fixedTimeAccumulator -= FrameTime;
                Broadcast("FixedUpdate");
                Physics2D.Step(FrameTime);
            }
            RunStarts();
            Broadcast("Update");

            foreach (Coroutine coroutine in coroutines.ToList())
                if (!coroutine.done && coroutine.owner != null && IsReady(coroutine))
                    Advance(coroutine);
            coroutines.RemoveAll(c => c.done || c.owner == null);

            foreach (var call in invokes.Where(i => Time.time >= i.time - 1e-5f).ToList())
            {
                invokes.Remove(call);
                if (call.target != null)
                    Send(call.target, call.method);
            }

            Renderer.CheckVisibility();
            GUI.BeginFrame();
            // OnGUI runs once a frame here, while Unity calls it for each GUI event, including at
            // least layout and repaint.
            Broadcast("OnGUI");
            GUI.EndFrame();

            foreach (var entry in destroys.Where(d => Time.time >= d.time - 1e-5f).ToList())
            {
                destroys.Remove(entry);
                DestroyNow(entry.target);
            }
            if (pendingScene != null)
                LoadScene(pendingScene);
            Input.EndFrame();
        }

        internal static void Reset()
        {
            foreach (GameObject go in objects.Where(o => o.transform.parent == null).ToList())
                DestroyNow(go);
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            pendingScene = null;
            activeScene = "";
            frameCount = 0;
            fixedTimeAccumulator = 0;
            Time.time = 0;
            Time.timeScale = 1;
            Physics2D.contacts.Clear();
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal MonoBehaviour owner;
        internal string name;
        internal bool done;
        internal int lastFrame;
        internal object waitingFor;
    }

    /// <summary>Waits in scaled time, so it stands still while timeScale is 0.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        internal float resumeTime;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
