// Stand-in for Unity's engine loop (not Unity API): the driver the host and tests use to run frames over simulated
// time, register scenes and make prefabs, plus the engine's lifecycle bookkeeping (Awake/OnEnable/Start/Update/
// LateUpdate/OnDisable/OnDestroy by reflection, deferred Destroy, pending scene loads).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(Object obj, float at)> pendingDestroys = new List<(Object, float)>();
        static readonly List<Component> live = new List<Component>();
        internal static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        internal static int suppress;          // > 0 while a scene is built or a copy is made: no lifecycle calls yet
        internal static bool inFrame;
        internal static int? pendingScene;
        internal static LoadSceneMode pendingMode;

        public static event Action Tick;

        public static string PrefsPath
        {
            get { return PlayerPrefs.path; }
            set { PlayerPrefs.path = value; PlayerPrefs.Load(); }
        }

        public static IEnumerable<GameObject> AllObjects
        {
            get { foreach (GameObject g in objects.ToArray()) if (!g.m_Destroyed && !g.IsAsset) yield return g; }
        }

        public static void Reset()
        {
            foreach (GameObject g in objects) { foreach (Component c in g.m_Components) c.m_Destroyed = true; g.m_Destroyed = true; }
            objects.Clear(); live.Clear(); pendingDestroys.Clear(); scenes.Clear();
            Coroutines.Clear();
            pendingScene = null; suppress = 0; inFrame = false; loading = false;
            SceneManager.Clear();
            Time.Reset();
            Tick = null;
        }

        public static void RegisterScene(int buildIndex, string name, Action build) { scenes[buildIndex] = (name, build); }

        public static GameObject CreatePrefab(string name) => new GameObject(name) { m_Asset = true };

        public static void Run(float seconds, float step = 1f / 30f)
        {
            for (float left = seconds; left > 1e-6f; left -= step) Frame(Math.Min(step, left));
        }

        public static void Frame(float deltaTime)
        {
            inFrame = true;
            try
            {
                Time.Advance(deltaTime);
                Component[] now = live.ToArray();
                foreach (Component c in now)
                    if (!c.m_Started && c.m_Enabled && !c.m_Destroyed)
                    {
                        c.m_Started = true;
                        object r = Send(c, Messages(c.GetType()).Start);
                        if (r is System.Collections.IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
                    }
                foreach (Component c in now) if (c.m_Started && c.m_Enabled && !c.m_Destroyed) Send(c, Messages(c.GetType()).Update);
                Coroutines.Step();
                Coroutines.Invokes();
                if (Tick != null)
                    foreach (Action a in Tick.GetInvocationList())
                        try { a(); } catch (Exception e) { Debug.LogException(e); }
                foreach (Component c in live.ToArray()) if (c.m_Started && c.m_Enabled && !c.m_Destroyed) Send(c, Messages(c.GetType()).LateUpdate);
                Coroutines.EndOfFrame();
                var due = pendingDestroys.FindAll(d => d.at <= Time.time);
                pendingDestroys.RemoveAll(d => d.at <= Time.time);
                foreach (var d in due) if (d.obj) DestroyNow(d.obj);
                live.RemoveAll(c => c.m_Destroyed);
                objects.RemoveAll(g => g.m_Destroyed);
            }
            finally { inFrame = false; }
            LoadPending();
        }

        // ---- scenes: destroy what is not kept, build the registered scene, wake what it built, raise sceneLoaded
        internal static void RequestLoad(int index, LoadSceneMode mode)
        {
            if (!scenes.ContainsKey(index)) { Debug.LogError("Scene " + index + " couldn't be loaded: it is not registered"); return; }
            pendingScene = index; pendingMode = mode;
            // A load requested outside a frame runs at once, and one requested during Frame runs
            // as soon as that frame ends; Unity's SceneManager.LoadScene completes in the next
            // frame instead.
            if (!inFrame) LoadPending();
        }

        static bool loading;
        static void LoadPending()
        {
            if (loading) return;   // a LoadScene while a scene loads runs once that load is over
            loading = true;
            try
            {
                while (pendingScene.HasValue)
                {
                    int index = pendingScene.Value;
                    LoadSceneMode mode = pendingMode;
                    pendingScene = null;
                    if (mode == LoadSceneMode.Single)
                        foreach (GameObject g in objects.ToArray())
                            if (!g.m_Destroyed && g.m_Transform.m_Parent is null && !g.m_Kept && !g.m_Asset) DestroyNow(g);
                    objects.RemoveAll(g => g.m_Destroyed);
                    var scene = new Scene(scenes[index].name, index);
                    if (mode == LoadSceneMode.Single) SceneManager.active = scene;
                    suppress++;
                    try { scenes[index].build?.Invoke(); }
                    finally { suppress--; }
                    foreach (GameObject g in objects.ToArray()) if (!g.m_Destroyed && g.m_Transform.m_Parent is null) Activate(g);
                    SceneManager.RaiseLoaded(scene, mode);
                }
            }
            finally { loading = false; }
        }

        // ---- lifecycle
        internal sealed class Msgs { public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy; }
        static readonly Dictionary<Type, Msgs> messages = new Dictionary<Type, Msgs>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static Msgs Messages(Type t)
        {
            if (!messages.TryGetValue(t, out Msgs m))
                messages[t] = m = new Msgs
                {
                    Awake = FindMethod(t, "Awake", 0), OnEnable = FindMethod(t, "OnEnable", 0), Start = FindMethod(t, "Start", 0),
                    Update = FindMethod(t, "Update", 0), LateUpdate = FindMethod(t, "LateUpdate", 0),
                    OnDisable = FindMethod(t, "OnDisable", 0), OnDestroy = FindMethod(t, "OnDestroy", 0),
                };
            return m;
        }

        // the most derived instance method of that name (any access) taking at most maxParams parameters
        internal static MethodInfo FindMethod(Type t, string name, int maxParams)
        {
            if (methods.TryGetValue((t, name + maxParams), out MethodInfo found)) return found;
            for (Type k = t; k != null && found == null; k = k.BaseType)
                foreach (MethodInfo m in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= maxParams && !m.ContainsGenericParameters) { found = m; break; }
            return methods[(t, name + maxParams)] = found;
        }

        internal static object Send(object target, MethodInfo m, params object[] args)
        {
            if (m == null) return null;
            try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
        }
        internal static void Call(object target, string name) => Send(target, FindMethod(target.GetType(), name, 0));

        internal static bool CanRun(GameObject go) => suppress == 0 && !go.m_Destroyed && go.activeInHierarchy && !go.IsAsset;

        internal static void Activate(GameObject go)
        {
            if (!CanRun(go)) return;
            foreach (Component c in go.m_Components.ToArray()) Wake(c);
            foreach (Transform t in go.m_Transform.children.ToArray()) Activate(t.gameObject);
        }

        internal static void Wake(Component c)
        {
            if (c.m_Destroyed || c.m_GameObject is null || !CanRun(c.m_GameObject)) return;
            if (!c.m_Awake)
            {
                c.m_Awake = true;
                Msgs m = Messages(c.GetType());
                if (m.Start != null || m.Update != null || m.LateUpdate != null) live.Add(c);
                Send(c, m.Awake);
            }
            if (!c.m_Destroyed && !c.m_Enabled && c.IsEnabled && c.m_GameObject.activeInHierarchy)
            {
                c.m_Enabled = true;
                Send(c, Messages(c.GetType()).OnEnable);
            }
        }

        static void Disable(Component c)
        {
            if (!c.m_Enabled) return;
            c.m_Enabled = false;
            Send(c, Messages(c.GetType()).OnDisable);
        }

        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                Disable(c);
                if (c is MonoBehaviour mb) Coroutines.Stop(mb, null);
            }
            foreach (Transform t in go.m_Transform.children.ToArray()) if (t.gameObject.m_Active) Deactivate(t.gameObject);
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (!wasActive && now) Activate(go);
            else if (wasActive && !now) Deactivate(go);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.enabled) Wake(b);
            else Disable(b);
        }

        internal static void DestroyNow(Object o)
        {
            switch (o)
            {
                case GameObject go:
                    if (go.activeInHierarchy) Deactivate(go);
                    DestroyTree(go);
                    go.m_Transform.m_Parent?.children.Remove(go.m_Transform);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the Transform component is not permitted; destroy the GameObject instead");
                    break;
                case Component c:
                    Disable(c);
                    Gone(c);
                    c.m_GameObject.m_Components.Remove(c);
                    break;
                default:
                    o.m_Destroyed = true;
                    break;
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray()) Gone(c);
            foreach (Transform t in go.m_Transform.children.ToArray()) DestroyTree(t.gameObject);
            go.m_Destroyed = true;
        }

        // OnDestroy (for components that were awake) runs once, while the component is still alive
        static void Gone(Component c)
        {
            if (c.m_Destroyed) return;
            if (c is MonoBehaviour mb) { Coroutines.Stop(mb, null); Coroutines.CancelInvoke(mb, null); }
            bool wasAwake = c.m_Awake;
            c.m_Awake = false;
            if (wasAwake) Send(c, Messages(c.GetType()).OnDestroy);
            c.m_Destroyed = true;
        }
    }
}
