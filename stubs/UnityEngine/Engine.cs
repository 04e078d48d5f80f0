// The engine stand-in's runtime (what Unity's player loop does): the live objects, the MonoBehaviour lifecycle called by
// reflection (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy), coroutines, Invoke, messages,
// Instantiate/Destroy, and level loading handed to the host, which builds each scene and prefab in code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static int buildingAsset;
        static int building;
        static string pendingLevel;
        internal static float levelLoadTime;
        static float fixedAccumulator;

        /// <summary>The scenes in build order (Application.loadedLevel is an index into it).</summary>
        public static readonly List<string> Levels = new List<string>();
        /// <summary>Set by the host: builds the named scene's objects in code.</summary>
        public static Action<string> SceneBuilder;
        /// <summary>Set by the host: builds the prefab that Resources.Load asks for, or returns null.</summary>
        public static Func<string, GameObject> PrefabBuilder;
        public static string LoadedLevelName { get; private set; } = "";
        /// <summary>
        /// Gives -1 when LoadedLevelName is not in Levels, since LoadLevel and LoadLevelNow here
        /// take any name; Unity refuses a scene missing from the build settings and logs an error
        /// instead of loading it.
        /// </summary>
        public static int LoadedLevel { get { return Levels.IndexOf(LoadedLevelName); } }
        public static bool IsLoadingLevel { get { return pendingLevel != null; } }
        /// <summary>Exceptions thrown by scripts and caught by the loop, as Unity logs and goes on.</summary>
        public static int ExceptionCount { get; private set; }

        class InvokeEntry { public MonoBehaviour owner; public string name; public float time, repeat; }

        // ---- objects and components ----
        internal static void Register(GameObject go) { if (!go.isAsset) objects.Add(go); }
        internal static IEnumerable<GameObject> Live() { return objects.Where(g => !g.destroyed).ToList(); }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == typeof(Transform) && go.transform != null) return go.transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.owner = go;
            go.components.Add(c);
            if (c is MonoBehaviour mb) { behaviours.Add(mb); Sync(mb); }
            return c;
        }

        public static void BeginBuild() { building++; }
        public static void EndBuild()
        {
            if (--building > 0) return;
            foreach (var b in behaviours.ToList()) Sync(b);
        }

        internal static void ChangeActive(GameObject go, Action change)
        {
            change();
            if (go == null || building > 0) return;
            foreach (var b in go.GetComponentsInChildren<MonoBehaviour>(true)) Sync(b);
        }
        internal static void RefreshEnabled(Behaviour b) { if (b is MonoBehaviour mb && building == 0) Sync(mb); }

        static void Sync(MonoBehaviour b)
        {
            if (building > 0 || b.destroyed || b.owner == null) return;
            bool active = b.owner.activeInHierarchy;
            if (active && !b.awoken) { b.awoken = true; Call(b, "Awake"); }
            bool want = b.awoken && b.isActiveAndEnabled && !b.destroyed;
            if (want && !b.enabledCalled) { b.enabledCalled = true; Call(b, "OnEnable"); }
            else if (!want && b.enabledCalled)
            {
                b.enabledCalled = false;
                Call(b, "OnDisable");
                if (!b.owner.activeInHierarchy) StopCoroutines(b, c => true);
            }
        }

        // ---- reflection calls and messages ----
        internal static MethodInfo FindMethod(Type type, string name, object value)
        {
            int want = value == null ? 0 : 1;
            string key = type.FullName + ":" + name + ":" + want + ":" + (value == null ? "" : value.GetType().FullName);
            if (methods.TryGetValue(key, out var cached)) return cached;
            MethodInfo found = null, fallback = null;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    var ps = m.GetParameters();
                    if (ps.Length == want && (want == 0 || ps[0].ParameterType.IsInstanceOfType(value) || Convertible(value, ps[0].ParameterType))) { found = m; break; }
                    if (fallback == null && ps.Length <= 1) fallback = m;
                }
            found = found ?? fallback;
            methods[key] = found;
            return found;
        }
        static bool Convertible(object v, Type t) { return v is IConvertible && (t.IsPrimitive || t.IsEnum); }
        static object[] Args(MethodInfo m, object value)
        {
            var ps = m.GetParameters();
            if (ps.Length == 0) return null;
            Type t = ps[0].ParameterType;
            if (value == null) return new[] { t.IsValueType ? Activator.CreateInstance(t) : null };
            if (t.IsInstanceOfType(value)) return new[] { value };
            if (t.IsEnum) return new[] { Enum.ToObject(t, value) };
            try { return new[] { Convert.ChangeType(value, t) }; } catch { return new[] { t.IsValueType ? Activator.CreateInstance(t) : null }; }
        }

        static void Call(MonoBehaviour b, string name) { Invoke(b, FindMethod(b.GetType(), name, null), null); }
        static bool Invoke(MonoBehaviour b, MethodInfo m, object value)
        {
            if (m == null) return false;
            try
            {
                object r = m.Invoke(b, Args(m, value));
                if (r is IEnumerator e) StartCoroutine(b, e, m.Name);
            }
            catch (TargetInvocationException e) { LogException(e.InnerException ?? e); }
            return true;
        }
        public static void LogException(Exception e) { ExceptionCount++; Debug.LogException(e); }

        internal static bool Deliver(GameObject go, string name, object value)
        {
            bool any = false;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour b && !b.destroyed)
                    any |= Invoke(b, FindMethod(b.GetType(), name, value), value);
            return any;
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null) return null;
            if (owner.owner == null || !owner.owner.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, methodName = name };
            coroutines.Add(c);
            Advance(c);
            return c;
        }
        static void Advance(Coroutine c)
        {
            c.resumeFrame = Time.frameCount;
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { LogException(e); more = false; }
            if (!more) { Finish(c); return; }
            object y = c.routine.Current;
            if (y is WaitForSeconds w) c.resumeTime = Time.time + w.seconds;
            if (y is IEnumerator nested) y = StartCoroutine(c.owner, nested, null);
            c.waitingFor = y;
        }
        static void Finish(Coroutine c) { c.finished = true; coroutines.Remove(c); }
        static bool Ready(Coroutine c, bool endOfFrame)
        {
            object y = c.waitingFor;
            if (y is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || c.resumeFrame == Time.frameCount) return false;
            if (y is WaitForSeconds) return Time.time >= c.resumeTime;
            if (y is Coroutine n) return n.finished;
            if (y != null)
            {
                var keep = y.GetType().GetProperty("keepWaiting");
                if (keep != null && keep.PropertyType == typeof(bool)) return !(bool)keep.GetValue(y, null);
                var done = y.GetType().GetProperty("isDone");
                if (done != null && done.PropertyType == typeof(bool)) return (bool)done.GetValue(y, null);
            }
            // WaitForFixedUpdate, and any other object with neither keepWaiting nor isDone, lands
            // here and resumes on the next frame after Update like a null yield; Unity resumes
            // WaitForFixedUpdate right after the next fixed step.
            return true;
        }
        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToList())
            {
                if (c.finished) continue;
                if (c.owner.destroyed || c.owner.owner == null || !c.owner.owner.activeInHierarchy) { Finish(c); continue; }
                if (Ready(c, endOfFrame)) Advance(c);
            }
        }
        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines.Where(c => c.owner == (object)owner && which(c)).ToList()) Finish(c);
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour b, string name, float time, float repeat)
        {
            invokes.Add(new InvokeEntry { owner = b, name = name, time = Time.time + time, repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour b, string name) { invokes.RemoveAll(i => i.owner == (object)b && (name == null || i.name == name)); }
        internal static bool IsInvoking(MonoBehaviour b, string name) { return invokes.Any(i => i.owner == (object)b && (name == null || i.name == name)); }
        static void RunInvokes()
        {
            foreach (var i in invokes.ToList())
            {
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (Time.time < i.time || !i.owner.owner.activeInHierarchy || !invokes.Contains(i)) continue;
                if (i.repeat > 0) i.time += i.repeat; else invokes.Remove(i);
                Invoke(i.owner, FindMethod(i.owner.GetType(), i.name, null), null);
            }
        }

        // ---- the frame ----
        public static void Step(float dt)
        {
            Time.unscaledDeltaTime = dt;
            // dt is used as given, however large: Unity caps each frame's deltaTime at
            // Time.maximumDeltaTime, while here a long frame feeds Time.time and the fixed-step
            // accumulator in full.
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            // Advances only by the dt handed to Step, so it follows simulated frames, not
            // wall-clock time as in Unity.
            Time.realtimeSinceStartup += dt;
            Time.frameCount++;
            foreach (var b in behaviours.ToList())
                if (!b.started && b.awoken && b.isActiveAndEnabled) { b.started = true; Call(b, "Start"); }
            // FixedUpdate runs once per elapsed fixed step (none while paused), with deltaTime the fixed step, as in Unity.
            float frameDelta = Time.deltaTime;
            fixedAccumulator += frameDelta;
            Time.deltaTime = Time.fixedDeltaTime;
            // At most ten fixed steps run in one Step and the rest stays in fixedAccumulator for
            // later frames, where Unity drops time beyond maximumDeltaTime; for example, with
            // fixedDeltaTime 0.02 and dt 0.5, ten FixedUpdate calls run now and about 0.3 seconds
            // carries over into the frames that follow.
            for (int n = 0; fixedAccumulator >= Time.fixedDeltaTime && n < 10; n++)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Each("FixedUpdate");
            }
            Time.deltaTime = frameDelta;
            Each("Update");
            RunCoroutines(false);
            RunInvokes();
            Each("LateUpdate");
            RunCoroutines(true);
            Input.EndFrame();
            foreach (var d in destroys.ToList())
                if (Time.time >= d.Value) { destroys.Remove(d); DestroyNow(d.Key); }
            if (pendingLevel != null) { string level = pendingLevel; pendingLevel = null; DoLoadLevel(level); }
        }
        static void Each(string name)
        {
            foreach (var b in behaviours.ToList())
                if (b.started && !b.destroyed && b.isActiveAndEnabled) Call(b, name);
        }

        // ---- destroy ----
        internal static void ScheduleDestroy(Object obj, float t) { destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }
        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (var c in go.components.ToArray()) DestroyComponent(c);
                go.destroyed = true;
                Transform p = go.transform.parent;
                if (p != null) p.children.Remove(go.transform);
                objects.Remove(go);
            }
            else if (obj is Component comp)
            {
                if (comp is Transform) DestroyNow(comp.gameObject);
                else { DestroyComponent(comp); comp.owner.components.Remove(comp); }
            }
            else obj.destroyed = true;
        }
        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour b)
            {
                if (b.enabledCalled) { b.enabledCalled = false; Call(b, "OnDisable"); }
                if (b.awoken) Call(b, "OnDestroy");
                StopCoroutines(b, x => true);
                CancelInvoke(b, null);
                behaviours.Remove(b);
            }
            if (!(c is Transform)) c.destroyed = true;
        }

        // ---- find ----
        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (var go in Live())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (var c in go.components.ToArray()) if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }
        internal static GameObject FindGameObject(string name)
        {
            if (name == null) return null;
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (var go in Live().Where(g => g.transform.parent == null && g.name == parts[0] && g.activeInHierarchy))
                {
                    Transform t = parts.Length > 1 ? go.transform.Find(parts[1]) : go.transform;
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return Live().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
        internal static Type FindType(string name)
        {
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                var t = types.FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x));
                if (t != null) return t;
            }
            return null;
        }
        internal static bool IsTypeNamed(Type t, string name) { return t.Name == name; }

        // ---- instantiate ----
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // A shallow copy: array, list and other reference fields stay shared with the
                // original, while Unity serializes the object's fields into the new one.
                var copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                copy.name = original.name;
                return copy;
            }
            int savedAsset = buildingAsset;
            buildingAsset = 0;
            building++;
            var map = new Dictionary<object, object>();
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject clone = CopyTree(source, null, map, pairs);
            foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
            clone.name = source.name + "(Clone)";
            if (position.HasValue) clone.transform.position = position.Value;
            if (rotation.HasValue) clone.transform.rotation = rotation.Value;
            buildingAsset = savedAsset;
            EndBuild();
            return original is GameObject ? clone : (Object)map[original];
        }
        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var dst = new GameObject(src.name) { tag = src.tag, layer = src.layer, isStatic = src.isStatic };
            dst.activeSelfValue = src.activeSelfValue;
            map[src] = dst;
            map[src.transform] = dst.transform;
            if (parent != null) { parent.children.Add(dst.transform); SetParentField(dst.transform, parent); }
            dst.transform.localPosition = src.transform.localPosition;
            dst.transform.localRotation = src.transform.localRotation;
            dst.transform.localScale = src.transform.localScale;
            foreach (var c in src.components.ToArray())
            {
                if (c is Transform || c.destroyed) continue;
                var nc = AddComponent(dst, c.GetType());
                map[c] = nc;
                pairs.Add(new KeyValuePair<Component, Component>(c, nc));
            }
            foreach (Transform child in src.transform.children.ToArray()) CopyTree(child.gameObject, dst.transform, map, pairs);
            return dst;
        }
        static readonly FieldInfo parentField = typeof(Transform).GetField("parentValue", BindingFlags.Instance | BindingFlags.NonPublic);
        static void SetParentField(Transform t, Transform p) { parentField.SetValue(t, p); }
        static readonly FieldInfo enabledField = typeof(Behaviour).GetField("enabledValue", BindingFlags.Instance | BindingFlags.NonPublic);
        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            if (src is Behaviour) enabledField.SetValue(dst, enabledField.GetValue(src));
            // Every non-readonly instance field is copied, private, [NonSerialized] and property
            // backing fields included; Unity copies only serialized fields, so there a private
            // field without SerializeField keeps its initializer value in the clone.
            for (Type t = src.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly) f.SetValue(dst, Remap(f.GetValue(src), map));
        }
        static object Remap(object value, Dictionary<object, object> map, int depth = 0)
        {
            if (value == null || depth > 7) return value;
            if (value is Object && map.TryGetValue(value, out var mapped)) return mapped;
            if (value is Array arr && !(value is string))
            {
                var copy = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(Remap(arr.GetValue(i), map, depth + 1), i);
                return copy;
            }
            Type type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value) list.Add(Remap(item, map, depth + 1));
                return list;
            }
            if (type.IsClass && !(value is Object) && type.IsSerializable && !(value is string) && !(value is Delegate) && type.Namespace == null)
            {
                // A serializable class of the game's is copied by value, as Unity serializes it into the clone.
                object copy = System.Runtime.Serialization.FormatterServices.GetUninitializedObject(type);
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsInitOnly) f.SetValue(copy, Remap(f.GetValue(value), map, depth + 1));
                return copy;
            }
            // Whatever reaches here is shared by reference between original and clone: a
            // Dictionary or other type Unity does not serialize, where Unity leaves the clone's
            // field at its initializer value, and a [Serializable] class inside a namespace, which
            // Unity copies by value.
            return value;
        }

        // ---- levels and prefabs ----
        public static void LoadLevel(string name) { pendingLevel = name; }
        public static void LoadLevel(int index) { if (index >= 0 && index < Levels.Count) LoadLevel(Levels[index]); }
        static void DoLoadLevel(string name)
        {
            foreach (var go in Live().Where(g => g.transform.parent == null && !g.dontDestroyOnLoad).ToList()) DestroyNow(go);
            // Drops every pending timed Destroy, so an object kept through the load by
            // DontDestroyOnLoad escapes a delayed Destroy made before it; in Unity that Destroy
            // still happens when its time comes.
            destroys.Clear();
            LoadedLevelName = name;
            levelLoadTime = Time.time;
            BeginBuild();
            try
            {
                if (SceneBuilder == null) Debug.LogError("Level '" + name + "' couldn't be loaded: no scene builder");
                else SceneBuilder(name);
            }
            catch (Exception e) { LogException(e); }
            finally { EndBuild(); }
            foreach (var b in behaviours.ToList())
                if (b.owner.activeInHierarchy) Invoke(b, FindMethod(b.GetType(), "OnLevelWasLoaded", LoadedLevel), LoadedLevel);
        }
        /// <summary>Loads a level at once (the host's start and tests); scripts use Application.LoadLevel.</summary>
        public static void LoadLevelNow(string name) { pendingLevel = null; DoLoadLevel(name); }

        public static GameObject LoadPrefab(string path)
        {
            if (prefabs.TryGetValue(path, out var cached) && cached != null) return cached;
            if (PrefabBuilder == null) return null;
            buildingAsset++;
            try { cached = PrefabBuilder(path); }
            finally { buildingAsset--; }
            if (cached != null) prefabs[path] = cached;
            return cached;
        }

        /// <summary>Sends an application message (OnApplicationQuit, OnApplicationPause...) to every live script.</summary>
        public static void Broadcast(string message, object value)
        {
            foreach (var b in behaviours.ToList()) if (!b.destroyed) Invoke(b, FindMethod(b.GetType(), message, value), value);
        }

        /// <summary>Destroys every object and clears the loop's state (tests start each case from nothing).</summary>
        public static void Reset()
        {
            // Scripts may make objects while being destroyed (OnDestroy, OnDisable): those go too.
            for (int round = 0; round < 5 && Live().Any(); round++)
                foreach (var go in Live().Where(g => g.transform.parent == null).ToList()) DestroyNow(go);
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear(); prefabs.Clear();
            pendingLevel = null; LoadedLevelName = ""; building = 0; buildingAsset = 0; ExceptionCount = 0;
            Time.timeScale = 1f;
            fixedAccumulator = 0f;
        }
    }
}
