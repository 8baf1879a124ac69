// Stand-in for the Unity engine (not Unity): the engine's bookkeeping. It keeps the objects and
// scenes, calls the scripts' messages through reflection, runs invokes and coroutines, clones and
// destroys objects. Nothing here simulates physics or draws anything.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal sealed class SceneData
    {
        public string name;
        public int buildIndex;
        public Action loader;
        public bool loaded;
    }

    internal static class Engine
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        public static readonly List<SceneData> scenes = new List<SceneData>();
        public static SceneData defaultScene, activeScene, loadingScene;
        public static readonly SceneData ddol = new SceneData { name = "DontDestroyOnLoad", buildIndex = -1, loaded = true };
        public static bool makingPrefab, inFrame;
        public static int context, frameCount;
        public static double time, unscaledTime;
        static long nextId;
        static int defer;
        static readonly HashSet<GameObject> deferred = new HashSet<GameObject>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<Action> pendingLoads = new List<Action>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string, Type), MethodInfo> methods = new Dictionary<(Type, string, Type), MethodInfo>();
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        sealed class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public double due;
        }

        static Engine()
        {
            ResetState();
        }

        public static void ResetState()
        {
            foreach (GameObject g in objects)
            {
                g.destroyed = true;
                foreach (Component c in g.components)
                {
                    c.destroyed = true;
                }
            }
            objects.Clear();
            behaviours.Clear();
            scenes.Clear();
            defaultScene = new SceneData { name = "", buildIndex = -1, loaded = true };
            activeScene = defaultScene;
            loadingScene = null;
            makingPrefab = false;
            defer = 0;
            context = 0;
            deferred.Clear();
            pendingDestroy.Clear();
            pendingLoads.Clear();
            invokes.Clear();
            coroutines.Clear();
            frameCount = 0;
            time = unscaledTime = 0;
        }

        public static SceneData TargetScene
        {
            get { return makingPrefab ? null : loadingScene ?? activeScene; }
        }

        // ---- objects ----

        public static void Register(GameObject g, string name, SceneData scene, Transform t)
        {
            g._name = name;
            g.scene = scene;
            g.id = nextId++;
            objects.Add(g);
            if (t is not null)
            {
                Attach(g, t);
                Refresh(g);
            }
        }

        public static void Attach(GameObject g, Component c)
        {
            c.gameObject = g;
            g.components.Add(c);
            if (c is Transform t)
            {
                g._transform = t;
            }
            if (c is MonoBehaviour mb)
            {
                behaviours.Add(mb);
            }
        }

        public static void SwapToRect(GameObject g)
        {
            Transform old = g._transform;
            RectTransform r = new RectTransform();
            r.gameObject = g;
            r.CopyFrom(old);
            r._parent = old._parent;
            if (old._parent is not null)
            {
                old._parent._children[old._parent._children.IndexOf(old)] = r;
            }
            r._children.AddRange(old._children);
            foreach (Transform c in r._children)
            {
                c._parent = r;
            }
            old._children.Clear();
            old.destroyed = true;
            g.components[g.components.IndexOf(old)] = r;
            g._transform = r;
        }

        public static void MoveToScene(GameObject g, SceneData scene)
        {
            g.scene = scene;
            foreach (Transform c in g.transform._children)
            {
                MoveToScene(c.gameObject, scene);
            }
        }

        public static bool InScene(GameObject g)
        {
            return !g.destroyed && g.scene is not null && g.scene.loaded;
        }

        public static List<GameObject> Live(bool activeOnly, Func<GameObject, bool> match = null)
        {
            return objects.Where(g => (match is null || match(g)) && InScene(g) && (!activeOnly || g.activeInHierarchy)).ToList();
        }

        public static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (GameObject g in Live(true))
            {
                if (type.IsInstanceOfType(g))
                {
                    yield return g;
                }
                foreach (Component c in g.components.ToArray())
                {
                    if (type.IsInstanceOfType(c) && !c.destroyed)
                    {
                        yield return c;
                    }
                }
            }
        }

        public static bool PathMatches(GameObject g, string path)
        {
            string[] parts = path.Split('/');
            Transform t = g.transform;
            for (int i = parts.Length - 1; i >= 0; i--)
            {
                if (i == 0 && parts[0] == "" && parts.Length > 1)
                {
                    return t is null;
                }
                if (t is null || t.gameObject._name != parts[i])
                {
                    return false;
                }
                t = t._parent;
            }
            return true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target as GameObject ?? (target as Component)?.gameObject;
            if (g is null || g.destroyed)
            {
                return;
            }
            if (g.transform._parent is not null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            MoveToScene(g, ddol);
        }

        // ---- messages and lifecycle ----

        // The message's method: searched from the script's own type up, private ones included; one
        // taking the argument (argType) is preferred, one taking nothing also does.
        static MethodInfo Lookup(Type type, string name, Type argType)
        {
            if (methods.TryGetValue((type, name, argType), out MethodInfo found))
            {
                return found;
            }
            for (Type k = type; k is not null && k != typeof(MonoBehaviour) && found is null; k = k.BaseType)
            {
                MethodInfo[] named = k.GetMethods(Declared).Where(m => m.Name == name && !m.IsGenericMethodDefinition).ToArray();
                found = named.FirstOrDefault(m => argType is not null && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsAssignableFrom(argType))
                    ?? named.FirstOrDefault(m => m.GetParameters().Length == 0);
            }
            methods[(type, name, argType)] = found;
            return found;
        }

        public static void Send(MonoBehaviour mb, string message, object arg = null, Type argType = null)
        {
            MethodInfo m = Lookup(mb.GetType(), message, argType);
            if (m is not null)
            {
                Call(mb, m, arg);
            }
        }

        static void Call(MonoBehaviour mb, MethodInfo m, object arg)
        {
            try
            {
                object[] args = m.GetParameters().Length == 0 ? null : new[] { arg };
                object result = m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null);
                if (result is IEnumerator routine)
                {
                    StartCoroutine(mb, routine);
                }
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        public static void Report(Exception e)
        {
            string line = (e.StackTrace ?? "").Split('\n').Select(s => s.Trim()).FirstOrDefault(s => s != "") ?? "";
            string text = e.GetType().Name + ": " + e.Message + "\n" + line;
            Debug.LogError(text);
            Host.Errors.Add(text);
        }

        public static void Refresh(GameObject g)
        {
            if (g.destroyed || g.scene is null)
            {
                return;
            }
            if (defer > 0)
            {
                deferred.Add(g);
                return;
            }
            // Deactivating stops the object's coroutines; its pending Invokes still run, as in Unity.
            if (!g.activeInHierarchy)
            {
                foreach (Coroutine c in coroutines.Where(c => ReferenceEquals(c.owner.gameObject, g)))
                {
                    c.done = true;
                }
            }
            foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToArray())
            {
                if (mb.destroyed)
                {
                    continue;
                }
                if (g.activeInHierarchy && !mb.awoken)
                {
                    mb.awoken = true;
                    Send(mb, "Awake");
                }
                bool on = !g.destroyed && g.activeInHierarchy && mb._enabled && mb.awoken;
                if (on && !mb.isOn)
                {
                    mb.isOn = true;
                    Send(mb, "OnEnable");
                }
                else if (!on && mb.isOn)
                {
                    mb.isOn = false;
                    Send(mb, "OnDisable");
                }
            }
        }

        public static void RefreshTree(GameObject g)
        {
            Refresh(g);
            foreach (Transform c in g.transform._children.ToArray())
            {
                RefreshTree(c.gameObject);
            }
        }

        public static void BeginDefer()
        {
            defer++;
        }

        public static void EndDefer()
        {
            if (--defer > 0)
            {
                return;
            }
            List<GameObject> list = deferred.OrderBy(g => g.id).ToList();
            deferred.Clear();
            foreach (GameObject g in list)
            {
                Refresh(g);
            }
        }

        static bool Running(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.isOn && InScene(mb.gameObject);
        }

        public static void Frame(float frameTime)
        {
            if (inFrame)
            {
                throw new InvalidOperationException("Host.Frame called during a frame");
            }
            inFrame = true;
            try
            {
                frameCount++;
                Input.BeginFrame();
                Time.deltaTime = frameTime * Time.timeScale;
                Time.unscaledDeltaTime = frameTime;
                time += Time.deltaTime;
                unscaledTime += frameTime;
                foreach (MonoBehaviour mb in behaviours.ToArray())
                {
                    if (!mb.started && Running(mb))
                    {
                        mb.started = true;
                        Send(mb, "Start");
                    }
                }
                // FixedUpdate runs exactly once per frame, even when Time.timeScale is 0, and
                // LateUpdate is never sent, unlike Unity, which runs FixedUpdate on a fixed
                // timestep from scaled time and sends LateUpdate after Update.
                foreach (string message in new[] { "FixedUpdate", "Update" })
                {
                    foreach (MonoBehaviour mb in behaviours.ToArray())
                    {
                        if (mb.started && Running(mb))
                        {
                            Send(mb, message);
                        }
                    }
                }
                RunInvokes();
                foreach (Coroutine c in coroutines.ToArray())
                {
                    if (!c.done && (c.owner.destroyed || !InScene(c.owner.gameObject) || !c.owner.gameObject.activeInHierarchy))
                    {
                        c.done = true;
                    }
                    c.Step();
                }
                coroutines.RemoveAll(c => c.done);
                Host.RaiseAfterCoroutines();
                Input.EndFrame();
            }
            finally
            {
                inFrame = false;
            }
            Flush();
        }

        // Runs host code that may call the scripts: scene loads and destroys they ask for are done
        // when it ends, as at the end of a frame.
        public static void HostCall(Action action)
        {
            if (inFrame || context > 0)
            {
                action();
                return;
            }
            context++;
            try
            {
                action();
            }
            finally
            {
                context--;
            }
            Flush();
        }

        static void Flush()
        {
            context++;
            try
            {
                for (int guard = 0; guard < 100 && (pendingLoads.Count > 0 || pendingDestroy.Count > 0); guard++)
                {
                    while (pendingLoads.Count > 0)
                    {
                        Action load = pendingLoads[0];
                        pendingLoads.RemoveAt(0);
                        load();
                    }
                    Object[] dying = pendingDestroy.ToArray();
                    pendingDestroy.Clear();
                    foreach (Object o in dying)
                    {
                        DestroyNow(o, true);
                    }
                }
            }
            finally
            {
                context--;
            }
        }

        // ---- invokes and coroutines ----

        public static void AddInvoke(MonoBehaviour mb, string method, float delay)
        {
            invokes.Add(new Invocation { target = mb, method = method, due = time + delay });
        }

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.Where(i => i.due <= time + 1e-5).OrderBy(i => i.due).ToList())
            {
                if (!invokes.Remove(i) || i.target.destroyed || !InScene(i.target.gameObject))
                {
                    continue;
                }
                MethodInfo m = Lookup(i.target.GetType(), i.method, null);
                if (m is null)
                {
                    Debug.LogError("Trying to Invoke method: " + i.target.GetType().Name + "." + i.method + " couldn't be called.");
                    continue;
                }
                Call(i.target, m, null);
            }
        }

        public static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine is null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (!InScene(mb.gameObject) || !mb.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return new Coroutine { owner = mb, done = true };
            }
            Coroutine c = new Coroutine { owner = mb, routine = routine };
            coroutines.Add(c);
            c.Step();
            return c;
        }

        // ---- destroying ----

        public static void Destroy(Object obj)
        {
            if (obj is null || obj.destroyed)
            {
                return;
            }
            // Outside a frame or a HostCall the object goes at once, unlike Unity, which always
            // delays Destroy until the end of the current frame.
            if (inFrame || context > 0)
            {
                if (!pendingDestroy.Contains(obj))
                {
                    pendingDestroy.Add(obj);
                }
            }
            else
            {
                DestroyNow(obj, true);
            }
        }

        /// <summary>
        /// A Transform passed alone is left untouched and no message is logged, unlike Unity, which
        /// refuses to destroy a Transform and logs an error.
        /// </summary>
        public static void DestroyNow(Object obj, bool messages)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject g)
            {
                List<GameObject> tree = new List<GameObject>();
                Collect(g, tree);
                if (messages)
                {
                    foreach (GameObject d in tree)
                    {
                        foreach (MonoBehaviour mb in d.components.OfType<MonoBehaviour>().ToArray())
                        {
                            Goodbye(mb);
                        }
                    }
                }
                g.transform._parent?._children.Remove(g.transform);
                foreach (GameObject d in tree)
                {
                    d.destroyed = true;
                    objects.Remove(d);
                    foreach (Component c in d.components)
                    {
                        Forget(c);
                    }
                }
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (messages && c is MonoBehaviour mb)
                {
                    Goodbye(mb);
                }
                c.gameObject?.components.Remove(c);
                Forget(c);
            }
            else if (!(obj is Transform))
            {
                obj.destroyed = true;
            }
        }

        static void Collect(GameObject g, List<GameObject> into)
        {
            into.Add(g);
            foreach (Transform c in g.transform._children)
            {
                Collect(c.gameObject, into);
            }
        }

        static void Goodbye(MonoBehaviour mb)
        {
            if (mb.isOn)
            {
                mb.isOn = false;
                Send(mb, "OnDisable");
            }
            if (mb.awoken && !mb.destroyed)
            {
                Send(mb, "OnDestroy");
            }
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mb)
            {
                mb.isOn = false;
                behaviours.Remove(mb);
                invokes.RemoveAll(i => ReferenceEquals(i.target, mb));
                foreach (Coroutine r in coroutines.Where(r => ReferenceEquals(r.owner, mb)))
                {
                    r.done = true;
                }
            }
        }

        // ---- scenes ----

        public static SceneData FindScene(string name)
        {
            return scenes.Find(s => s.name == name);
        }

        public static void RequestLoad(Action load)
        {
            if (inFrame || context > 0)
            {
                pendingLoads.Add(load);
            }
            else
            {
                HostCall(load);
            }
        }

        public static void LoadNow(string name, bool additive)
        {
            SceneData s = FindScene(name);
            if (s is null)
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            if (!additive)
            {
                foreach (GameObject g in objects.Where(g => g.scene is not null && g.scene != ddol && g.transform._parent is null).ToList())
                {
                    DestroyNow(g, true);
                }
                defaultScene.loaded = false;
                foreach (SceneData other in scenes)
                {
                    other.loaded = false;
                }
            }
            s.loaded = true;
            if (!additive)
            {
                activeScene = s;
            }
            if (s.loader is null)
            {
                return;
            }
            SceneData previous = loadingScene;
            loadingScene = s;
            BeginDefer();
            try
            {
                s.loader();
            }
            catch (Exception e)
            {
                Report(e);
            }
            finally
            {
                loadingScene = previous;
                EndDefer();
            }
        }

        public static void UnloadNow(SceneData s)
        {
            foreach (GameObject g in objects.Where(g => g.scene == s && g.transform._parent is null).ToList())
            {
                DestroyNow(g, true);
            }
            s.loaded = false;
            if (activeScene == s)
            {
                activeScene = scenes.FirstOrDefault(x => x.loaded) ?? defaultScene;
                activeScene.loaded = true;
            }
        }

        // ---- cloning ----

        public static Object Clone(Object original, Transform parent, bool worldPosition, Vector3? position)
        {
            if (original is null || original.destroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source is null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, typeof(Object), new Dictionary<Object, Object>());
                copy._name = original._name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            BeginDefer();
            try
            {
                SceneData scene = parent is not null ? parent.gameObject.scene : TargetScene;
                GameObject root = CloneTree(source, null, scene, map);
                foreach (KeyValuePair<Object, Object> pair in map.ToList())
                {
                    if (pair.Key is Behaviour b)
                    {
                        ((Behaviour)pair.Value)._enabled = b._enabled;
                    }
                    if (pair.Key is Component && !(pair.Key is Transform))
                    {
                        CopyFields(pair.Key, pair.Value, null, map);
                    }
                }
                root._name = source._name + "(Clone)";
                // The worldPosition argument is ignored and the copy always keeps its local
                // position under parent, unlike Unity, which keeps the world position when
                // instantiating in world space.
                if (parent is not null)
                {
                    root.transform.SetParent(parent, false);
                }
                if (position.HasValue)
                {
                    root.transform.position = position.Value;
                }
            }
            finally
            {
                EndDefer();
            }
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, SceneData scene, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(source._name, scene);
            g.tag = source.tag;
            g.SetActiveRaw(source.activeSelf);
            map[source] = g;
            foreach (Component c in source.components.Where(c => !c.destroyed))
            {
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                Attach(g, copy);
                map[c] = copy;
            }
            g.transform.CopyFrom(source.transform);
            if (parent is not null)
            {
                g.transform._parent = parent;
                parent._children.Add(g.transform);
            }
            foreach (Transform child in source.transform._children)
            {
                CloneTree(child.gameObject, g.transform, scene, map);
            }
            Refresh(g);
            return g;
        }

        static readonly Type[] bookkeeping = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };

        /// <summary>
        /// Every declared field of the script's own types is copied, private and non-serialized
        /// ones included, unlike Unity's Instantiate, which copies only serialized fields and
        /// leaves the others at their defaults.
        /// </summary>
        static void CopyFields(object from, object to, Type stop, Dictionary<Object, Object> map)
        {
            for (Type k = from.GetType(); k is not null && k != stop && !bookkeeping.Contains(k); k = k.BaseType)
            {
                foreach (FieldInfo f in k.GetFields(Declared))
                {
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object copy) ? copy : o;
                case UnityEventBase e:
                    return e.CloneFor(d => d.Target is Object t && map.TryGetValue(t, out Object n) ? Delegate.CreateDelegate(d.GetType(), n, d.Method) : d);
                case Array a:
                    Array arr = (Array)a.Clone();
                    if (!a.GetType().GetElementType().IsValueType)
                    {
                        for (int i = 0; i < arr.Length; i++)
                        {
                            arr.SetValue(Remap(a.GetValue(i), map), i);
                        }
                    }
                    return arr;
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    IList copyList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                    {
                        copyList.Add(Remap(item, map));
                    }
                    return copyList;
                // Any other reference, such as a Dictionary or a plain class instance, ends up
                // shared between original and clone, unlike Unity, which gives the clone its own
                // copy of serializable classes.
                default:
                    return value;
            }
        }
    }
}
