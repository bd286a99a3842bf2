// Stands in for Unity's player loop: MonoBehaviour messages (Awake, OnEnable, Start, Update, LateUpdate, OnDisable,
// OnDestroy, OnApplicationFocus/Quit), coroutines and their yield instructions, Time, Input, and the
// EngineHost through which a host program drives it frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_EnableSent;
        internal bool m_Started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new ArgumentNullException(nameof(routine));
            }
            if (m_GameObject == null || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            PlayerLoop.s_Coroutines.Add(co);
            PlayerLoop.RunCoroutine(co);
            return co;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in PlayerLoop.s_Coroutines)
            {
                if (ReferenceEquals(co.m_Owner, this))
                {
                    co.m_Done = true;
                }
            }
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal int m_WaitFrame;
        internal float m_WaitStart;
        internal bool m_Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Stack.Push(routine);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSecondsRealtime(float time) { m_Seconds = time; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    /// <summary>No device input: a key is down only when the host has pressed it for this frame.</summary>
    public static class Input
    {
        internal static readonly HashSet<KeyCode> s_Pending = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);
    }

    /// <summary>
    /// What a host program (the example, the tests) uses to run the engine stand-in. Not part of Unity's API.
    /// </summary>
    public static class EngineHost
    {
        /// <summary>The folder Resources.Load reads.</summary>
        public static string resourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>Sets Application.persistentDataPath (created if missing); PlayerPrefs keeps its file there.</summary>
        public static void SetPersistentDataPath(string dir)
        {
            Directory.CreateDirectory(dir);
            Application.s_PersistentDataPath = dir;
            PlayerPrefs.Unload();
        }

        /// <summary>
        /// One frame: time, Start, Update, coroutines, DOTween, Spine, LateUpdate, end-of-frame coroutines,
        /// pending Destroy, then the key presses are cleared.
        /// </summary>
        public static void Step(float deltaTime)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = deltaTime;
            // Unity limits deltaTime to Time.maximumDeltaTime, but this stub takes whatever step
            // the host passes, so a long step gives an equally long scaled deltaTime.
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += deltaTime;
            // realtimeSinceStartup advances only by the host's steps, not by the wall clock as in
            // Unity, so WaitForSecondsRealtime counts simulated time here.
            Time.realtimeSinceStartup += deltaTime;
            Input.s_Down.Clear();
            Input.s_Down.UnionWith(Input.s_Pending);
            Input.s_Pending.Clear();

            PlayerLoop.RunStarts();
            // FixedUpdate is never sent in this stub, while Unity calls it on a fixed time step
            // before Update.
            PlayerLoop.SendToStarted("Update");
            PlayerLoop.RunCoroutines(false);
            DG.Tweening.DOTween.Tick(Time.deltaTime);
            Spine.AnimationState.Tick();
            PlayerLoop.SendToStarted("LateUpdate");
            // Nothing is rendered, so end-of-frame coroutines run straight after LateUpdate; in
            // Unity they resume after the frame's rendering.
            PlayerLoop.RunCoroutines(true);
            PlayerLoop.RunDestroys();
            Input.s_Down.Clear();
        }

        public static void SendApplicationFocus(bool focus) => PlayerLoop.SendToAll("OnApplicationFocus", focus);

        public static void SendApplicationPause(bool pause) => PlayerLoop.SendToAll("OnApplicationPause", pause);

        public static void SendApplicationQuit()
        {
            PlayerLoop.SendToAll("OnApplicationQuit", null);
            PlayerPrefs.Save();
        }

        /// <summary>Input.GetKeyDown(key) is true during the next Step only.</summary>
        public static void PressKey(KeyCode key) => Input.s_Pending.Add(key);

        /// <summary>Destroys every object and clears tweens, coroutines, time, keys and loaded prefabs; PlayerPrefs is read again from its file.</summary>
        public static void Reset()
        {
            foreach (GameObject go in PlayerLoop.s_Objects.ToArray())
            {
                if (!go.m_Destroyed && go.m_Transform.m_Parent is null)
                {
                    PlayerLoop.DestroyNow(go);
                }
            }
            PlayerLoop.s_Objects.Clear();
            PlayerLoop.s_Behaviours.Clear();
            PlayerLoop.s_Coroutines.Clear();
            PlayerLoop.s_PendingDestroy.Clear();
            DG.Tweening.DOTween.KillAll();
            Spine.AnimationState.s_Playing.Clear();
            Prefabs.ClearCache();
            PlayerPrefs.Unload();
            Time.deltaTime = Time.unscaledDeltaTime = Time.time = Time.unscaledTime = Time.realtimeSinceStartup = 0f;
            Time.frameCount = 0;
            Time.timeScale = 1f;
            Input.s_Pending.Clear();
            Input.s_Down.Clear();
        }
    }

    /// <summary>The live objects, behaviours, coroutines and pending destroys, and the message sending.</summary>
    internal static class PlayerLoop
    {
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<KeyValuePair<Object, float>> s_PendingDestroy = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

        #region Messages

        private static MethodInfo FindMessage(Type type, string name)
        {
            if (s_Methods.TryGetValue((type, name), out MethodInfo found))
            {
                return found;
            }
            int paramCount = name == "OnApplicationFocus" || name == "OnApplicationPause" ? 1 : 0;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == paramCount && !m.IsGenericMethodDefinition)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            s_Methods[(type, name)] = found;
            return found;
        }

        /// <summary>Calls the named message if the behaviour has it; an exception is logged and the loop goes on, as in Unity.</summary>
        internal static object Send(MonoBehaviour mb, string name, object arg = null)
        {
            MethodInfo m = FindMessage(mb.GetType(), name);
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            return null;
        }

        #endregion

        #region Activation

        /// <summary>Awake (first time) and OnEnable for a behaviour on an object that is active in the hierarchy.</summary>
        private static void Activate(MonoBehaviour mb)
        {
            if (mb.m_Destroyed)
            {
                return;
            }
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabled && !mb.m_EnableSent && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
            {
                mb.m_EnableSent = true;
                Send(mb, "OnEnable");
            }
        }

        private static void Deactivate(MonoBehaviour mb)
        {
            if (mb.m_EnableSent)
            {
                mb.m_EnableSent = false;
                Send(mb, "OnDisable");
            }
        }

        internal static void OnBehaviourAdded(MonoBehaviour mb)
        {
            s_Behaviours.Add(mb);
            if (mb.m_GameObject.activeInHierarchy)
            {
                Activate(mb);
            }
        }

        internal static void OnEnabledChanged(MonoBehaviour mb)
        {
            GameObject go = mb.m_GameObject;
            if (go == null || !go.m_Live || !go.activeInHierarchy)
            {
                return;
            }
            if (mb.enabled)
            {
                Activate(mb);
            }
            else
            {
                Deactivate(mb);
            }
        }

        private static void CollectTree(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.m_Transform.m_Children)
            {
                CollectTree(child.m_GameObject, into);
            }
        }

        internal static void OnActiveInHierarchyChanged(GameObject root, bool nowActive)
        {
            var tree = new List<GameObject>();
            CollectTree(root, tree);
            foreach (GameObject go in tree)
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (c is MonoBehaviour mb)
                    {
                        if (nowActive && go.activeInHierarchy)
                        {
                            Activate(mb);
                        }
                        else if (!nowActive)
                        {
                            Deactivate(mb);
                        }
                    }
                }
            }
        }

        /// <summary>Makes a built hierarchy part of the running world: registers it, then Awake/OnEnable where active.</summary>
        internal static void MakeLive(GameObject root)
        {
            var tree = new List<GameObject>();
            CollectTree(root, tree);
            foreach (GameObject go in tree)
            {
                go.m_Live = true;
                s_Objects.Add(go);
                foreach (Component c in go.m_Components)
                {
                    if (c is MonoBehaviour mb)
                    {
                        s_Behaviours.Add(mb);
                    }
                }
            }
            foreach (GameObject go in tree)
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (c is MonoBehaviour mb && !go.m_Destroyed && go.activeInHierarchy)
                    {
                        Activate(mb);
                    }
                }
            }
        }

        #endregion

        #region Frame phases

        internal static void RunStarts()
        {
            bool startedAny = true;
            while (startedAny)
            {
                startedAny = false;
                foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                {
                    if (!mb.m_Started && mb.m_Awoken && !mb.m_Destroyed && mb.isActiveAndEnabled)
                    {
                        mb.m_Started = true;
                        startedAny = true;
                        if (Send(mb, "Start") is IEnumerator routine)
                        {
                            mb.StartCoroutine(routine);
                        }
                    }
                }
            }
        }

        internal static void SendToStarted(string message)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Started && !mb.m_Destroyed && mb.isActiveAndEnabled)
                {
                    Send(mb, message);
                }
            }
        }

        internal static void SendToAll(string message, object arg)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Awoken && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
                {
                    Send(mb, message, arg);
                }
            }
        }

        /// <summary>Runs the coroutine until its next yield; a nested IEnumerator runs inside it.</summary>
        internal static void RunCoroutine(Coroutine co)
        {
            while (!co.m_Done)
            {
                if (co.m_Stack.Count == 0)
                {
                    co.m_Done = true;
                    return;
                }
                IEnumerator top = co.m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.m_Done = true;
                    return;
                }
                if (!more)
                {
                    co.m_Stack.Pop();
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    co.m_Stack.Push(nested);
                    continue;
                }
                co.m_Wait = top.Current;
                co.m_WaitFrame = Time.frameCount;
                co.m_WaitStart = top.Current is WaitForSecondsRealtime ? Time.realtimeSinceStartup : Time.time;
                return;
            }
        }

        private static bool IsReady(Coroutine co)
        {
            switch (co.m_Wait)
            {
                case WaitForSeconds w:
                    return Time.frameCount > co.m_WaitFrame && Time.time >= co.m_WaitStart + w.m_Seconds;
                case WaitForSecondsRealtime r:
                    return Time.frameCount > co.m_WaitFrame && Time.realtimeSinceStartup >= co.m_WaitStart + r.m_Seconds;
                case Coroutine other:
                    return other.m_Done;
                default:
                    return Time.frameCount > co.m_WaitFrame;
            }
        }

        internal static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done)
                {
                    continue;
                }
                if (co.m_Owner.m_Destroyed || !co.m_Owner.m_GameObject.activeInHierarchy)
                {
                    co.m_Done = true;
                    continue;
                }
                if ((co.m_Wait is WaitForEndOfFrame) != endOfFrame || (!endOfFrame && !IsReady(co)))
                {
                    continue;
                }
                RunCoroutine(co);
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        #endregion

        #region Destroy

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (!(obj is null) && !obj.m_Destroyed)
            {
                s_PendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
            }
        }

        internal static void RunDestroys()
        {
            var due = s_PendingDestroy.FindAll(p => p.Value <= Time.time);
            s_PendingDestroy.RemoveAll(p => p.Value <= Time.time);
            foreach (KeyValuePair<Object, float> pending in due)
            {
                DestroyNow(pending.Key);
            }
            s_Objects.RemoveAll(g => g.m_Destroyed);
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
        }

        /// <summary>OnDisable and OnDestroy for the object's behaviours (children too), then it compares == null.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.m_Destroyed)
            {
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    DestroyBehaviour(mb);
                }
                c.m_Destroyed = true;
                Object.RemoveRef(c.m_GameObject.m_Components, c);
                return;
            }
            if (obj is GameObject root)
            {
                var tree = new List<GameObject>();
                CollectTree(root, tree);
                foreach (GameObject go in tree)
                {
                    foreach (Component comp in go.m_Components.ToArray())
                    {
                        if (comp is MonoBehaviour mb)
                        {
                            DestroyBehaviour(mb);
                        }
                        comp.m_Destroyed = true;
                    }
                    go.m_Destroyed = true;
                }
                if (!(root.m_Transform.m_Parent is null))
                {
                    Object.RemoveRef(root.m_Transform.m_Parent.m_Children, root.m_Transform);
                }
                root.m_Transform.m_Parent = null;
                return;
            }
            obj.m_Destroyed = true;
        }

        private static void DestroyBehaviour(MonoBehaviour mb)
        {
            Deactivate(mb);
            if (mb.m_Awoken)
            {
                Send(mb, "OnDestroy");
            }
            mb.m_Destroyed = true;
            foreach (Coroutine co in s_Coroutines)
            {
                if (ReferenceEquals(co.m_Owner, mb))
                {
                    co.m_Done = true;
                }
            }
        }

        #endregion
    }
}
