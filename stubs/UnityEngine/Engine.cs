// Stand-in for the Unity player loop: the host-facing API (scenes, prefabs, frames, keys, reset) and the object registry.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

namespace UnityEngine
{
    public static class Engine
    {
        public static float frameStep = 0.02f;
        public static TextWriter Out = Console.Out;
        public static TextWriter Log = Console.Error;
        public static string dataPath = "PlayerData";
        public static bool quitRequested;
        public static string sceneName = "";
        public static readonly List<Exception> exceptions = new List<Exception>();

        internal static bool makingAssets;
        internal static bool building;
        internal static string pendingScene;
        internal static AsyncOperation pendingOperation;
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();

        // ---- host-facing API ----

        public static void Reset(string data, int seed, params Assembly[] gameAssemblies)
        {
            foreach (GameObject go in objects) MarkDestroyed(go);
            objects.Clear();
            behaviours.Clear();
            colliders.Clear();
            pendingDestroy.Clear();
            scenes.Clear();
            prefabs.Clear();
            keysDown.Clear();
            exceptions.Clear();
            Scheduler.Clear();
            Physics.Clear();
            pendingScene = null;
            pendingOperation = null;
            quitRequested = false;
            sceneName = "";
            Time.Reset();
            AudioListener.pause = false;
            dataPath = Path.GetFullPath(data);
            Directory.CreateDirectory(dataPath);
            PlayerPrefs.Load();
            Random.InitState(seed);
            ResetStatics(gameAssemblies);
        }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }
        public static void RegisterPrefab(string path, Object prefab) { prefabs[path] = prefab; }

        public static GameObject Prefab(Func<GameObject> build)
        {
            bool wasAssets = makingAssets, wasBuilding = building;
            makingAssets = building = true;
            try { return build(); }
            finally { makingAssets = wasAssets; building = wasBuilding; }
        }

        public static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (GameObject root in Roots().Where(g => !g.keepOnLoad).ToList()) DestroyNow(root);
            sceneName = name;
            building = true;
            try { build(); }
            finally { building = false; }
            foreach (GameObject root in Roots().ToList()) Refresh(root);
        }

        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / frameStep));
            for (int i = 0; i < frames && !quitRequested; i++) Frame();
        }

        public static void PressKey(KeyCode key)
        {
            keysDown.Add(key);
            Frame();
        }

        public static void ApplicationPause(bool paused)
        {
            foreach (MonoBehaviour b in behaviours.ToList())
                if (!b.destroyed && b.owner.activeInHierarchy) Messages.Send(b, "OnApplicationPause", paused);
        }

        public static IEnumerable<GameObject> SceneObjects() { return objects.Where(g => !g.destroyed); }
        public static IEnumerable<GameObject> Roots() { return SceneObjects().Where(g => g.transform.parent == null); }
        public static Object Resource(string path) { return prefabs.TryGetValue(path, out Object o) ? o : null; }

        // ---- the frame ----

        public static void Frame()
        {
            Time.Advance(frameStep);
            Physics.Step();
            RunStarts();
            foreach (MonoBehaviour b in behaviours.ToList())
                if (b.live && b.started) Messages.Send(b, "Update");
            Scheduler.RunInvokes();
            Scheduler.RunCoroutines(false);
            foreach (MonoBehaviour b in behaviours.ToList())
                if (b.live && b.started) Messages.Send(b, "LateUpdate");
            Scheduler.RunCoroutines(true);
            ProcessDestroys();
            keysDown.Clear();
            if (pendingScene != null)
            {
                string name = pendingScene;
                AsyncOperation op = pendingOperation;
                pendingScene = null;
                pendingOperation = null;
                LoadScene(name);
                if (op != null) op.isDone = true;
            }
            behaviours.RemoveAll(b => b.destroyed);
            colliders.RemoveAll(c => c.destroyed);
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 8; pass++)
            {
                List<MonoBehaviour> toStart = behaviours.Where(b => b.live && !b.started).ToList();
                if (toStart.Count == 0) return;
                foreach (MonoBehaviour b in toStart)
                {
                    if (!b.live || b.started) continue;
                    b.started = true;
                    Messages.Send(b, "Start");
                }
            }
        }

        // ---- registry and life cycle ----

        internal static void Register(GameObject go) { if (!go.isAsset) objects.Add(go); }

        internal static void RegisterComponent(Component c)
        {
            if (c.owner.isAsset) return;
            if (c is MonoBehaviour b) behaviours.Add(b);
            if (c is Collider col) colliders.Add(col);
        }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (GameObject go in objects.ToList())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.components)
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        // Runs Awake, OnEnable and OnDisable where the object's state asks for them.
        internal static void Refresh(GameObject go)
        {
            if (building || go.isAsset || go.destroyed) return;
            foreach (Component c in go.components.ToList())
                if (c is Behaviour b) Sync(b);
            foreach (Transform child in go.transform.children.ToList()) Refresh(child.gameObject);
        }

        static void Sync(Behaviour b)
        {
            if (b.destroyed) return;
            bool active = b.owner.activeInHierarchy;
            if (active && !b.awoken)
            {
                b.awoken = true;
                Messages.Send(b, "Awake");
                active = b.owner.activeInHierarchy;
            }
            bool should = b.awoken && b.enabledValue && active && !b.destroyed;
            if (should && !b.live)
            {
                b.live = true;
                Messages.Send(b, "OnEnable");
            }
            else if (!should && b.live)
            {
                b.live = false;
                Messages.Send(b, "OnDisable");
            }
            if (!active && b is MonoBehaviour m) Scheduler.Stop(m, c => true);
        }

        internal static void Destroy(Object obj, float delay)
        {
            if ((object)obj == null) return;
            pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void ProcessDestroys()
        {
            foreach (KeyValuePair<Object, float> p in pendingDestroy.ToList())
            {
                if (p.Value > Time.time) continue;
                pendingDestroy.Remove(p);
                DestroyNow(p.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                go.transform.parentValue?.children.Remove(go.transform);
                go.transform.parentValue = null;
                DestroyTree(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                DestroyComponent(c);
                c.owner.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToList()) DestroyTree(child.gameObject);
            foreach (Component c in go.components.ToList()) DestroyComponent(c);
            go.destroyed = true;
            objects.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            if (c is Behaviour b)
            {
                if (b.live) { b.live = false; Messages.Send(b, "OnDisable"); }
                if (b.awoken) Messages.Send(b, "OnDestroy");
            }
            c.destroyed = true;
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
        }

        public static void Report(Exception e)
        {
            exceptions.Add(e);
            Log.WriteLine(e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace);
        }

        // A new process has fresh statics: zero the game's static fields, then run its static constructors again.
        static void ResetStatics(Assembly[] assemblies)
        {
            const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            List<Type> types = assemblies.SelectMany(a => a.GetTypes())
                .Where(t => !t.ContainsGenericParameters && !t.Name.StartsWith("<PrivateImplementationDetails>")).ToList();
            foreach (Type t in types)
                foreach (FieldInfo f in t.GetFields(flags))
                    if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            foreach (Type t in types)
            {
                if (t.TypeInitializer == null) continue;
                DynamicMethod rerun = new DynamicMethod("Rerun", null, Type.EmptyTypes, t.Module, true);
                ILGenerator il = rerun.GetILGenerator();
                il.Emit(OpCodes.Call, t.TypeInitializer);
                il.Emit(OpCodes.Ret);
                rerun.Invoke(null, null);
            }
        }
    }

    internal static class Messages
    {
        static readonly Dictionary<string, MethodInfo> cache = new Dictionary<string, MethodInfo>();

        internal static MethodInfo Find(Type type, string name, int argCount)
        {
            string key = type.FullName + ":" + name + ":" + argCount;
            if (cache.TryGetValue(key, out MethodInfo found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(flags).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount);
            cache[key] = found;
            return found;
        }

        internal static void Send(Object target, string name, params object[] args)
        {
            MethodInfo m = Find(target.GetType(), name, args.Length);
            if (m != null) Call(target, m, args);
        }

        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
            catch (Exception e) { Engine.Report(e); return null; }
        }
    }
}
