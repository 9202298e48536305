// Stand-in for the Unity player loop (Unity engine): frames, scenes, prefabs, life cycle, coroutines and cloning, driven by the host and tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameStep = 1f / 30f;
        private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static readonly List<GameObject> s_roots = new List<GameObject>();
        internal static readonly List<(MonoBehaviour target, string method, double at)> s_invokes = new List<(MonoBehaviour, string, double)>();
        internal static double s_time;
        internal static int s_frame;
        internal static string s_scene = "";
        private static readonly List<GameObject> s_prefabs = new List<GameObject>();
        private static readonly List<Component> s_live = new List<Component>();
        private static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        private static readonly List<(Object obj, double at)> s_destroy = new List<(Object, double)>();
        private static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<Type, Messages> s_messages = new Dictionary<Type, Messages>();
        private static int s_stage;
        private static int s_defer;
        private static string s_pendingScene;
        private static (AsyncOperation op, string name, int frames)? s_pendingOp;
        private static Component s_mouseTarget;

        public static event Action Resetting;
        public static event Action LateFrame;

        public static IEnumerable<GameObject> Roots => s_roots.Where(Object.Alive).ToList();

        public static void RegisterScene(string name, Action build) => s_scenes[name] = build;

        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name);
            s_roots.Remove(go);
            go.m_prefab = true;
            s_prefabs.Add(go);
            return go;
        }

        public static GameObject Find(string path) => FindPath(path, true);

        public static void SetMouse(Vector2 position, bool pressed, int button = 0) => Input.s_nextMouse = (position, pressed, button);

        public static void SetTouches(params Touch[] touches) => Input.s_nextTouches = touches;

        public static void Reset()
        {
            foreach (var go in s_roots.Concat(s_prefabs).ToList())
            {
                MarkDestroyed(go);
            }
            s_roots.Clear();
            s_prefabs.Clear();
            s_live.Clear();
            s_coroutines.Clear();
            s_invokes.Clear();
            s_destroy.Clear();
            s_time = 0;
            s_frame = 0;
            s_stage = 0;
            s_defer = 0;
            s_scene = "";
            s_pendingScene = null;
            s_pendingOp = null;
            s_mouseTarget = null;
            Time.timeScale = 1;
            Time.deltaTime = FrameStep;
            Input.Clear();
            SceneManager.Clear();
            AudioListener.pause = false;
            Debug.unityLogger.logEnabled = true;
            Resources.s_cache.Clear();
            PlayerPrefs.Load();
            Resetting?.Invoke();
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Ceiling(seconds / FrameStep - 1e-3); i > 0; i--)
            {
                Step();
            }
        }

        public static void Step()
        {
            if (s_pendingScene != null)
            {
                LoadNow(s_pendingScene);
            }
            s_frame++;
            s_stage = 1;
            // Unlike Unity, deltaTime is never the measured frame time: every frame adds FrameStep
            // times timeScale, so at timeScale 0.5 each frame adds 1/60 s, and Run(1) still steps
            // ceil(30 - 0.001) = 30 frames, covering 0.5 s of game time.
            Time.deltaTime = FrameStep * Time.timeScale;
            s_time += Time.deltaTime;
            Input.BeginFrame();
            SendMouse();
            RunStarts();
            Send(m => m.Update);
            foreach (var inv in s_invokes.Where(i => i.at <= s_time + 1e-6).ToList())
            {
                s_invokes.Remove(inv);
                var method = FindMethod(inv.target.GetType(), inv.method);
                if (method == null)
                {
                    Debug.LogError($"Invoke: {inv.target.GetType().Name} has no method {inv.method}.");
                }
                Call(inv.target, method);
            }
            RunCoroutines();
            Send(m => m.LateUpdate);
            LateFrame?.Invoke();
            Send(m => m.OnGUI);
            s_stage = 2;
            RunCoroutines();
            s_stage = 0;
            var due = s_destroy.Where(d => d.at <= s_time + 1e-6).ToList();
            s_destroy.RemoveAll(d => d.at <= s_time + 1e-6);
            due.ForEach(d => DestroyNow(d.obj));
            s_live.RemoveAll(c => c.m_destroyed);
            s_coroutines.RemoveAll(c => c.m_done);
            // An async load here always finishes at the end of the second frame after the call:
            // the first frame end sets progress to 0.9, and the second builds the scene, sets
            // progress to 1 and isDone. In Unity the wait depends on the scene and can be held by
            // allowSceneActivation, which this stub does not have.
            if (s_pendingOp is var (op, name, frames))
            {
                s_pendingOp = (op, name, frames + 1);
                op.progress = 0.9f;
                if (frames >= 1)
                {
                    s_pendingOp = null;
                    LoadNow(name);
                    op.progress = 1;
                    op.isDone = true;
                }
            }
            if (s_pendingScene != null)
            {
                LoadNow(s_pendingScene);
            }
            Input.s_touches = new Touch[0];
        }

        // Sends OnApplicationQuit to the components of the active objects, as a quitting player does.
        public static void Quit() => s_live.Where(c => !c.m_destroyed && Live(c.m_gameObject)).ToList().ForEach(c => Call(c, Msg(c).OnApplicationQuit));

        internal static void LoadScene(string name)
        {
            s_pendingScene = name;
            // Outside a frame, as when the host or a test calls it, the scene is built at once,
            // while Unity finishes a LoadScene only on a later frame.
            if (s_stage == 0)
            {
                LoadNow(name);
            }
        }

        internal static AsyncOperation LoadSceneAsync(string name)
        {
            var op = new AsyncOperation();
            s_pendingOp = (op, name, 0);
            return op;
        }

        private static void LoadNow(string name)
        {
            s_pendingScene = null;
            if (!s_scenes.TryGetValue(name, out var build))
            {
                Debug.LogError($"No scene named '{name}': the host has no builder for it.");
                return;
            }
            foreach (var go in s_roots.Where(g => !g.m_keep).ToList())
            {
                DestroyNow(go);
            }
            s_live.RemoveAll(c => c.m_destroyed);
            s_scene = name;
            int stage = s_stage;
            s_stage = 3;
            try
            {
                s_defer++;
                try
                {
                    // The scene's objects come from the builder given to RegisterScene, not from a
                    // scene file as in Unity.
                    build();
                }
                finally
                {
                    s_defer--;
                }
                s_roots.ToList().ForEach(Refresh);
                SceneManager.RaiseLoaded(new Scene(name));
            }
            finally
            {
                s_stage = stage;
            }
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.m_destroyed = true;
            go.m_components.ForEach(c => c.m_destroyed = true);
            go.transform.m_children.ForEach(t => MarkDestroyed(t.gameObject));
        }

        internal static void Keep(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                go.transform.root.gameObject.m_keep = true;
            }
        }

        // ---- life cycle ----

        private sealed class Messages
        {
            /// <summary>
            /// Only these messages are ever looked up and sent here; FixedUpdate, collision and
            /// trigger messages and the rest of Unity's messages are never called by this stub.
            /// </summary>
            public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, OnGUI, OnDisable, OnDestroy, OnApplicationQuit, OnMouseDown, OnMouseUp;
        }

        private static Messages Msg(Component c)
        {
            var type = c.GetType();
            if (!s_messages.TryGetValue(type, out var m))
            {
                m = new Messages();
                foreach (var f in typeof(Messages).GetFields())
                {
                    f.SetValue(m, FindMethod(type, f.Name));
                }
                s_messages[type] = m;
            }
            return m;
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            for (; type != null; type = type.BaseType)
            {
                var m = type.GetMethod(name, Fields, null, Type.EmptyTypes, null);
                if (m != null)
                {
                    return m;
                }
            }
            return null;
        }

        internal static object Call(object target, MethodInfo method)
        {
            try
            {
                return method?.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static bool Live(GameObject go)
        {
            for (var t = go.transform; ; t = t.m_parent)
            {
                if (!t.gameObject.m_active || t.gameObject.m_destroyed)
                {
                    return false;
                }
                if (t.m_parent == null)
                {
                    return !t.gameObject.m_prefab;
                }
            }
        }

        internal static void Refresh(GameObject go)
        {
            go.m_components.ToList().ForEach(Refresh);
            go.transform.m_children.ToList().ForEach(t => Refresh(t.gameObject));
        }

        internal static void Refresh(Component c)
        {
            if (c.m_destroyed)
            {
                return;
            }
            bool live = Live(c.m_gameObject);
            var m = Msg(c);
            if (live && !c.m_awoken)
            {
                if (s_defer > 0)
                {
                    return;
                }
                c.m_awoken = true;
                s_live.Add(c);
                if (!IsStub(c.GetType()))
                {
                    // Unity leaves an unassigned reference field null, but here such a field of a
                    // woken game component gets a blank child object before Awake runs.
                    FillSceneRefs(c);
                }
                Call(c, m.Awake);
                live = Live(c.m_gameObject);
            }
            if (!live)
            {
                StopCoroutines(co => co.m_owner == c);
            }
            bool on = live && !c.m_destroyed && (!(c is Behaviour b) || b.enabled);
            if (on != c.m_on)
            {
                c.m_on = on;
                Call(c, on ? m.OnEnable : m.OnDisable);
            }
        }

        private static void RunStarts()
        {
            for (bool any = true; any;)
            {
                any = false;
                foreach (var c in s_live.ToList().Where(c => c.m_on && !c.m_started && !c.m_destroyed))
                {
                    any = true;
                    c.m_started = true;
                    if (Call(c, Msg(c).Start) is IEnumerator routine && c is MonoBehaviour mb)
                    {
                        StartCoroutine(mb, routine);
                    }
                }
            }
        }

        private static void Send(Func<Messages, MethodInfo> pick)
        {
            foreach (var c in s_live.ToList())
            {
                if (c.m_on && c.m_started && !c.m_destroyed)
                {
                    Call(c, pick(Msg(c)));
                }
            }
        }

        // OnMouseDown goes to the topmost live object with the method whose rect (sizeDelta scaled, around its position, in world
        // units as Camera.main sees it, facing the camera) holds the pointer; OnMouseUp to the same object.
        private static void SendMouse()
        {
            if (Input.GetMouseButtonDown(0))
            {
                Camera camera = Camera.main;
                Vector3 p = camera != null ? camera.ScreenToWorldPoint(Input.mousePosition) : (Vector3)Input.mousePosition;
                // Unlike Unity, no Collider is needed: the RectTransform size stands in for one,
                // and a component on an object without a RectTransform has size zero in Hit and is
                // never picked.
                s_mouseTarget = ActiveComponents().LastOrDefault(c => c.m_on && Msg(c).OnMouseDown != null && Hit(c.transform, p, camera?.transform));
                Call(s_mouseTarget, s_mouseTarget != null ? Msg(s_mouseTarget).OnMouseDown : null);
            }
            if (Input.GetMouseButtonUp(0) && s_mouseTarget != null)
            {
                Call(s_mouseTarget, Msg(s_mouseTarget).OnMouseUp);
                s_mouseTarget = null;
            }
        }

        // With a view (a camera's transform) the offset is measured along the view's right and up, so the point meets
        // whatever lies ahead of it along the view's forward.
        internal static bool Hit(Transform t, Vector3 p, Transform view = null)
        {
            var size = t is RectTransform rt ? Vector3.Scale(rt.sizeDelta, t.lossyScale) : Vector3.zero;
            Vector3 d = t.position - p;
            float dx = view != null ? Along(d, view.ToWorldDirection(Vector3.right)) : d.x;
            float dy = view != null ? Along(d, view.ToWorldDirection(Vector3.up)) : d.y;
            return Math.Abs(dx) <= Math.Abs(size.x) / 2 && Math.Abs(dy) <= Math.Abs(size.y) / 2 && size.x != 0 && size.y != 0;
        }

        private static float Along(Vector3 v, Vector3 axis) => v.x * axis.x + v.y * axis.y + v.z * axis.z;

        // A field of a woken game component that a scene would fill (GameObject or an engine component type) gets a blank child.
        private static void FillSceneRefs(Component c)
        {
            for (var t = c.GetType(); !IsStub(t); t = t.BaseType)
            {
                foreach (var f in t.GetFields(Fields))
                {
                    var ft = f.FieldType;
                    if (!Serialized(f, false) || f.GetValue(c) != null ||
                        !(ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft) && IsStub(ft) &&
                          ft != typeof(Component) && ft != typeof(Behaviour) && ft != typeof(MonoBehaviour)))
                    {
                        continue;
                    }
                    if (ft.IsAbstract)
                    {
                        // An abstract field type is filled only when an Image can be assigned to
                        // it; a field of any other abstract type stays null.
                        if (!ft.IsAssignableFrom(typeof(Image)))
                        {
                            continue;
                        }
                        ft = typeof(Image);
                    }
                    var child = new GameObject(f.Name);
                    child.transform.SetParent(c.transform, false);
                    f.SetValue(c, ft == typeof(GameObject) ? child : typeof(Transform).IsAssignableFrom(ft) ? child.transform : child.AddComponent(ft));
                }
            }
        }

        // ---- destruction ----

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (obj != null)
            {
                s_destroy.Add((obj, s_time + t));
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            if (obj is GameObject go)
            {
                go.transform.m_children.ToList().ForEach(t => DestroyNow(t.gameObject));
                go.m_components.ToList().ForEach(Unload);
                var parent = go.transform.m_parent;
                if (parent != null)
                {
                    parent.m_children.Remove(go.transform);
                }
                s_roots.Remove(go);
                s_prefabs.Remove(go);
                go.m_destroyed = true;
            }
            else if (obj is Transform)
            {
                Debug.LogError("A Transform goes only with its GameObject: destroy the object.");
            }
            else if (obj is Component c)
            {
                Unload(c);
                c.m_gameObject.m_components.Remove(c);
            }
            else
            {
                obj.m_destroyed = true;
            }
        }

        private static void Unload(Component c)
        {
            if (c.m_on)
            {
                c.m_on = false;
                Call(c, Msg(c).OnDisable);
            }
            if (c.m_awoken)
            {
                Call(c, Msg(c).OnDestroy);
            }
            c.m_destroyed = true;
            StopCoroutines(co => co.m_owner == c);
            s_invokes.RemoveAll(i => i.target == (object)c);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!Live(owner.gameObject))
            {
                Debug.LogError($"No coroutine starts on '{owner.name}': its object is inactive.");
                return null;
            }
            var co = new Coroutine { m_owner = owner, m_root = routine };
            co.m_stack.Push(routine);
            s_coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(Func<Coroutine, bool> match)
        {
            foreach (var co in s_coroutines.Where(match))
            {
                co.m_done = true;
            }
        }

        private static void Advance(Coroutine co)
        {
            while (!co.m_done)
            {
                var e = co.m_stack.Peek();
                bool more;
                try
                {
                    more = e.MoveNext();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    co.m_done = true;
                    return;
                }
                if (!more)
                {
                    co.m_stack.Pop();
                    co.m_done |= co.m_stack.Count == 0;
                    continue;
                }
                if (e.Current is IEnumerator inner)
                {
                    co.m_stack.Push(inner);
                    continue;
                }
                co.m_wait = e.Current;
                co.m_frame = s_frame;
                co.m_stage = s_stage;
                co.m_until = s_time + (e.Current is WaitForSeconds w ? w.m_seconds : 0);
                return;
            }
        }

        private static bool Ready(Coroutine co)
        {
            if (co.m_wait is WaitForEndOfFrame)
            {
                return s_stage == 2 && (co.m_frame < s_frame || co.m_stage == 1);
            }
            if (s_stage != 1 || co.m_frame >= s_frame)
            {
                return false;
            }
            return co.m_wait switch
            {
                WaitForSeconds _ => s_time >= co.m_until - 1e-6,
                CustomYieldInstruction c => !c.keepWaiting,
                Coroutine c => c.m_done,
                AsyncOperation a => a.isDone,
                _ => true
            };
        }

        private static void RunCoroutines()
        {
            foreach (var co in s_coroutines.ToList())
            {
                if (!co.m_done && Ready(co))
                {
                    Advance(co);
                }
            }
        }

        // ---- queries ----

        internal static bool IsStub(Type t) => t.Assembly == typeof(Object).Assembly;

        internal static bool Serialized(FieldInfo f, bool anyVisibility) => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) &&
            (anyVisibility || f.IsPublic || f.IsDefined(typeof(SerializeField)));

        internal static List<GameObject> ActiveObjects()
        {
            var list = new List<GameObject>();
            s_roots.ToList().ForEach(r => Walk(r.transform, list));
            return list;
        }

        private static void Walk(Transform t, List<GameObject> list)
        {
            if (!t.m_destroyed && t.gameObject.m_active)
            {
                list.Add(t.gameObject);
                t.m_children.ForEach(c => Walk(c, list));
            }
        }

        internal static IEnumerable<Component> ActiveComponents() => ActiveObjects().SelectMany(g => g.m_components.ToList());

        internal static GameObject FindPath(string path, bool includeInactive)
        {
            var parts = path.Split('/');
            var t = s_roots.FirstOrDefault(r => r.name == parts[0] && !r.m_destroyed && (includeInactive || r.m_active))?.transform;
            foreach (var part in parts.Skip(1))
            {
                t = t?.m_children.FirstOrDefault(c => c.name == part && (includeInactive || c.gameObject.m_active));
            }
            return t?.gameObject;
        }

        // ---- Instantiate: the copy's references into the copied hierarchy point into the copy ----

        internal static T Clone<T>(T original, Transform parent, bool worldStays, Vector3? position) where T : Object
        {
            if (original == null)
            {
                throw new ArgumentException("Instantiate was given no object to copy.");
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                map[original] = copy;
                CopyFields(original, copy, map, 0);
                copy.name = original.name + "(Clone)";
                return (T)copy;
            }
            GameObject root;
            s_defer++;
            try
            {
                root = CopyTree(source, map);
                foreach (var pair in map.ToList().Where(p => p.Key is Component))
                {
                    CopyFields(pair.Key, pair.Value, map, 0);
                }
                root.name = source.name + "(Clone)";
                root.transform.position = position ?? source.transform.position;
                if (parent != null)
                {
                    root.transform.SetParent(parent, worldStays);
                    if (!worldStays)
                    {
                        root.transform.localPosition = source.transform.localPosition;
                    }
                }
            }
            finally
            {
                s_defer--;
            }
            Refresh(root);
            return (T)map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { m_active = source.m_active, tag = source.tag };
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var c in source.m_components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (var child in source.transform.m_children)
            {
                CopyTree(child.gameObject, map).transform.SetParent(go.transform, false);
            }
            return go;
        }

        // Engine stand-in types copy all their fields; game types copy what Unity serializes (public or [SerializeField]).
        private static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            for (var t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(Fields))
                {
                    if (!Serialized(f, IsStub(t)))
                    {
                        continue;
                    }
                    object v = f.GetValue(src);
                    // UnityEvent fields are not copied: the copy keeps its own event or gets a new
                    // empty one, so no listener of the original is carried over. Unity's
                    // Instantiate copies an event's persistent calls.
                    if (v is UnityEventBase)
                    {
                        f.SetValue(dst, f.GetValue(dst) ?? Activator.CreateInstance(v.GetType()));
                    }
                    else if (Serializable(f.FieldType))
                    {
                        f.SetValue(dst, CopyValue(v, map, depth));
                    }
                }
            }
        }

        private static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case Array a:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++)
                    {
                        array.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                    }
                    return array;
                case IList l when v.GetType().IsGenericType:
                    var list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in l)
                    {
                        list.Add(CopyValue(x, map, depth));
                    }
                    return list;
            }
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal || t.IsValueType && IsStub(t) || depth > 8)
            {
                return v;
            }
            var copy = t.IsValueType || t.GetConstructor(Fields & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }

        internal static bool Serializable(Type t)
        {
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Serializable(t.GetGenericArguments()[0]);
            }
            // Nested containers such as List<List<int>> or int[][] pass this check, though Unity
            // serializes neither.
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || typeof(Object).IsAssignableFrom(t) ||
                   t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_root;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal object m_wait;
        internal double m_until;
        internal int m_frame;
        internal int m_stage;
        internal bool m_done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;

        public WaitForSeconds(float seconds)
        {
            m_seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>
    /// Unlike Unity's class, this one implements no IEnumerator; Ready reads keepWaiting itself,
    /// starting on the frame after the yield.
    /// </summary>
    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }
}
