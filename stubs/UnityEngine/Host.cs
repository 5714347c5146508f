// Stand-in for the Unity player loop: scenes, frames, lifecycle messages, SendMessage, Instantiate/Destroy, the transcript; driven by the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<int, KeyValuePair<string, System.Action>> scenes = new Dictionary<int, KeyValuePair<string, System.Action>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static int building;
        static int? pendingLevel;

        public static readonly List<string> Transcript = new List<string>();
        public static readonly List<string> Errors = new List<string>();
        public static System.IO.TextWriter Echo = Console.Out;
        public const float FrameTime = 0.02f;
        public static bool QuitRequested;

        public static void Log(string line)
        {
            string text = string.Format(System.Globalization.CultureInfo.InvariantCulture, "[{0,7:0.00}] {1}", Time.time, line);
            Transcript.Add(text);
            Echo?.WriteLine(text);
        }

        // Scenes: registered by the host with the code that builds them.
        public static void RegisterScene(int index, string name, System.Action build) { scenes[index] = new KeyValuePair<string, System.Action>(name, build); }
        internal static int SceneCount { get { return scenes.Count; } }
        internal static int SceneIndex(string name) { return scenes.First(s => s.Value.Key == name).Key; }
        internal static void RequestLoad(int index) { pendingLevel = index; }

        // Starts the game afresh at a scene: every object and pending message from an earlier run is dropped.
        public static void Boot(int scene)
        {
            foreach (GameObject g in objects.ToList()) { g.destroyed = true; foreach (Component c in g.components) c.destroyed = true; }
            objects.Clear(); toDestroy.Clear(); coroutines.Clear(); Transcript.Clear(); Errors.Clear();
            Time.Reset(); Input.Reset(); QuitRequested = false;
            LoadNow(scene);
        }

        public static void Frame()
        {
            Time.Advance(FrameTime);
            Input.BeginFrame();
            GUI.BeginFrame();
            Graphics.Drawn.Clear(); Graphics.DrawnMaterials.Clear();
            Physics.MouseEvents();
            foreach (MonoBehaviour b in Behaviours().Where(b => !b.started).ToList())
                if (b.isActiveAndEnabled && !b.destroyed) { b.started = true; var r = Call(b, "Start", null, false); if (r is IEnumerator e) StartCoroutine(b, e); }
            // FixedUpdate and the physics step below run exactly once per frame, whatever
            // Time.fixedDeltaTime holds, while Unity runs as many fixed steps, zero or more, as
            // the elapsed time calls for.
            Broadcast("FixedUpdate");
            Physics.Step(Time.fixedDeltaTime);
            Broadcast("Update");
            RunCoroutines();
            Broadcast("LateUpdate");
            AudioSource.Advance(Time.deltaTime);
            ParticleSystem.Advance(Time.deltaTime);
            Renderer.CheckVisibility();
            Broadcast("OnGUI");
            EndOfFrame();
        }

        // The application is paused or resumed: OnApplicationPause(bool) goes to every object.
        public static void SetPaused(bool paused)
        {
            foreach (MonoBehaviour b in Behaviours().ToList()) Call(b, "OnApplicationPause", paused, true);
        }

        // A prefab: an object kept out of the scene loop, as Unity keeps prefab assets, for Instantiate to copy.
        public static GameObject MakePrefab(GameObject g)
        {
            foreach (Transform t in g.transform.SelfAndDescendants()) { t.gameObject.prefab = true; objects.Remove(t.gameObject); }
            return g;
        }

        internal static IEnumerable<GameObject> Live() { return objects.Where(g => !g.destroyed); }
        public static IEnumerable<GameObject> SceneObjects() { return Live().ToList(); }
        static IEnumerable<MonoBehaviour> Behaviours() { return Live().SelectMany(g => g.components).OfType<MonoBehaviour>().Where(b => !b.destroyed); }

        // As in Unity, a behaviour enabled or activated during the pass waits for the next frame's.
        static void Broadcast(string message)
        {
            foreach (MonoBehaviour b in Behaviours().Where(b => b.started && b.isActiveAndEnabled).ToList())
                if (b.isActiveAndEnabled && !b.destroyed) Call(b, message, null, false);
        }

        internal static void Register(GameObject g) { objects.Add(g); }

        internal static void ComponentAdded(Component c)
        {
            if (building == 0 && !c.go.prefab && c.go.activeInHierarchy) Wake(c);
        }

        static void Wake(Component c)
        {
            if (c is MonoBehaviour b)
            {
                if (!b.awoken) { b.awoken = true; Call(b, "Awake", null, false); }
                if (b.enabled && !b.onEnableCalled && b.go.activeInHierarchy && !b.destroyed) { b.onEnableCalled = true; Call(b, "OnEnable", null, false); }
            }
            else if (c is ParticleSystem p && p.playOnAwake) p.Play();
            else if (c is AudioSource a && a.playOnAwake) a.Play();
        }

        static void Sleep(Component c)
        {
            // Disabling a behaviour stops its coroutines here, unlike Unity, which keeps them
            // running until the object is deactivated or the behaviour is destroyed.
            if (c is MonoBehaviour b && b.onEnableCalled) { b.onEnableCalled = false; StopCoroutines(b); Call(b, "OnDisable", null, false); }
            else if (c is AudioSource a) a.Stop();
        }

        internal static void ActivationChanged(GameObject g, bool nowActive)
        {
            if (building > 0 || g.prefab) return;
            foreach (Component c in g.components.ToList()) if (nowActive) Wake(c); else Sleep(c);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (building > 0 || b.go.prefab || !b.go.activeInHierarchy) return;
            if (b.enabled) Wake(b); else Sleep(b);
        }

        static MethodInfo Find(Type type, string name, bool withArg)
        {
            string key = type.FullName + ":" + name + ":" + withArg;
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                var candidates = t.GetMethods(AnyInstance | BindingFlags.DeclaredOnly).Where(m => m.Name == name && m.GetParameters().Length <= 1).ToList();
                found = candidates.FirstOrDefault(m => m.GetParameters().Length == (withArg ? 1 : 0)) ?? candidates.FirstOrDefault();
            }
            return methods[key] = found;
        }

        // Calls a message on one behaviour as Unity does; an exception is logged and the frame goes on.
        internal static object Call(Component target, string name, object arg, bool withArg)
        {
            MethodInfo m = Find(target.GetType(), name, withArg);
            if (m == null) return null;
            ParameterInfo[] ps = m.GetParameters();
            try
            {
                return m.Invoke(target, ps.Length == 0 ? null : new[] { ps[0].HasDefaultValue && !withArg ? ps[0].DefaultValue : arg });
            }
            catch (TargetInvocationException e) { Fail(e.InnerException, target, name); return null; }
        }

        static void Fail(Exception e, Component target, string where)
        {
            string frame = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
            string line = e.GetType().Name + ": " + e.Message + " (" + target.GetType().Name + "." + where + ") " + frame;
            Errors.Add(line);
            Log("error: " + line);
        }

        /// <summary>
        /// A message that no behaviour on the object defines is skipped silently here, while
        /// Unity's SendMessage by default logs an error when it finds no receiver.
        /// </summary>
        internal static void Send(GameObject g, string name, object arg, bool withArg)
        {
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList()) if (!b.destroyed) Call(b, name, arg, withArg);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines.Where(c => c.owner == (object)owner)) co.done = true;
        }

        static void Step(Coroutine co)
        {
            try
            {
                if (!co.routine.MoveNext()) { co.done = true; return; }
            }
            catch (Exception e) { co.done = true; Fail(e, co.owner, "coroutine"); return; }
            object current = co.routine.Current;
            co.waitingFor = current as Coroutine;
            // Only WaitForSeconds and a Coroutine are waited on; any other yielded value resumes
            // on the next frame, while Unity resumes WaitForEndOfFrame after that frame's
            // rendering and WaitForFixedUpdate after the next physics step.
            co.resumeAt = current is WaitForSeconds w ? Time.time + w.seconds : 0;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.done || co.owner.destroyed || !co.owner.go.activeInHierarchy) { co.done = true; continue; }
                if (co.waitingFor != null && !co.waitingFor.done) continue;
                if (Time.time + 1e-5f >= co.resumeAt) Step(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void Destroy(Object o) { if (!ReferenceEquals(o, null) && !toDestroy.Contains(o)) toDestroy.Add(o); }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                foreach (Transform t in g.transform.SelfAndDescendants().Reverse())
                {
                    foreach (Component c in t.gameObject.components.ToList()) DestroyComponent(c);
                    t.gameObject.destroyed = true;
                    objects.Remove(t.gameObject);
                }
                if (g.transform.parentValue != null) g.transform.parentValue.children.Remove(g.transform);
            }
            else if (o is Component c) { DestroyComponent(c); c.go.components.Remove(c); }
            else o.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c.go.activeInHierarchy && !c.go.prefab) Sleep(c);
            if (c is MonoBehaviour b && b.awoken) Call(b, "OnDestroy", null, false);
            c.destroyed = true;
        }

        static void EndOfFrame()
        {
            while (toDestroy.Count > 0)
            {
                var batch = toDestroy.ToList();
                toDestroy.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
            if (pendingLevel.HasValue) { int level = pendingLevel.Value; pendingLevel = null; LoadNow(level); }
            Input.EndFrame();
        }

        static void LoadNow(int level)
        {
            foreach (GameObject g in Live().Where(g => g.transform.parent == null && !g.keep).ToList()) DestroyNow(g);
            var before = new HashSet<GameObject>(objects);
            Application.loadedLevel = level;
            Time.timeSinceLevelLoad = 0;
            Log("scene: loaded " + level + " (" + scenes[level].Key + ")");
            building++;
            try { scenes[level].Value(); } finally { building--; }
            foreach (GameObject g in objects.Where(g => !before.Contains(g)).ToList())
                if (!g.destroyed && g.activeInHierarchy) foreach (Component c in g.components.ToList()) Wake(c);
            foreach (MonoBehaviour b in Behaviours().Where(b => b.go.activeInHierarchy).ToList()) Call(b, "OnLevelWasLoaded", level, true);
        }

        // Instantiate: copies the object with its children and components, fields copied as Unity serializes them.
        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>();
            building++;
            GameObject copy;
            try { copy = CloneTree(source, null, map); } finally { building--; }
            foreach (var pair in map.ToList())
                if (pair.Key is Component from) CopyFields(from, pair.Value, from.GetType(), map);
            copy.name = source.name + "(Clone)";
            copy.transform.localPosition = position ?? source.transform.position;
            copy.transform.localRotation = rotation ?? source.transform.rotation;
            foreach (Transform t in copy.transform.SelfAndDescendants().ToList())
                if (t.gameObject.activeInHierarchy) foreach (Component c in t.gameObject.components.ToList()) Wake(c);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            var g = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            if (!source.activeSelf) g.SetActive(false);
            map[source] = g;
            map[source.transform] = g.transform;
            if (parent != null) { g.transform.parentValue = parent; parent.children.Add(g.transform); }
            foreach (Component c in source.components.Skip(1))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = g; g.components.Add(n); map[c] = n;
            }
            foreach (Transform child in source.transform.children) CloneTree(child.gameObject, g.transform, map);
            return g;
        }

        static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(AnyInstance | BindingFlags.DeclaredOnly))
                {
                    bool engine = t.Assembly == typeof(Host).Assembly;
                    if (f.IsNotSerialized || f.IsInitOnly && !engine || !engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            if (map.TryGetValue(v, out object mapped)) return mapped;
            if (v is Object) return v;
            if (v is Array a)
            {
                Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
                return n;
            }
            if (v is IList list && v.GetType().IsGenericType)
            {
                var n = (IList)Activator.CreateInstance(v.GetType());
                foreach (object item in list) n.Add(CopyValue(item, map));
                return n;
            }
            Type type = v.GetType();
            // A serializable class keeps its runtime type here, and a null field (returned above)
            // stays null; Unity, without SerializeReference, writes such a field by its declared
            // type and gives a null one a new instance.
            if (type.IsValueType || type.GetCustomAttribute<SerializableAttribute>() != null)
            {
                object n = type.IsValueType ? v : type.GetConstructor(AnyInstance, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                if (!type.IsValueType) CopyFields(v, n, type, map);
                return n;
            }
            // A value of any other type is shared by reference with the clone, whereas Unity does
            // not serialize it, so the clone keeps what its own field initializer set.
            return v;
        }
    }
}
