// Stand-in for the Unity engine's player loop (the engine is not available here). Engine is the
// host's handle: it registers the code that builds each scene, feeds input, runs frames, and
// resets everything between tests. Inside, it sends the messages Unity sends (Awake, OnEnable,
// Start, Update, FixedUpdate, LateUpdate, OnDisable, OnDestroy, ...), runs coroutines and Invoke
// timers, and copies object trees for Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<InvokeEntry> invokes = new List<InvokeEntry>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly List<KeyValuePair<Object, float>> delayedDestroys = new List<KeyValuePair<Object, float>>();
        private static readonly List<Action> endOfFrame = new List<Action>();
        private static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        private static int deferDepth, holdDestroys;
        private static bool inFrame;
        internal static int frameCount;

        /// <summary>Called once a frame after LateUpdate (tweens), and on Reset.</summary>
        internal static event Action FrameUpdaters;
        internal static event Action Resetting;

        /// <summary>What the game logged (Debug) since the host last cleared it.</summary>
        public static readonly List<string> Log = new List<string>();
        /// <summary>Set when the game calls Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        internal class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public float at, repeat;
        }

        // ---- host API --------------------------------------------------------------------

        /// <summary>Registers the code that creates a scene's objects, by scene name or path.</summary>
        public static void RegisterScene(string nameOrPath, Action build) { sceneBuilders[nameOrPath] = build; }

        /// <summary>Creates objects in code; their Awake and OnEnable run once build returns, as after a scene load.</summary>
        public static void Build(Action build)
        {
            deferDepth++;
            holdDestroys++;
            try
            {
                try { build(); }
                finally { deferDepth--; }
                if (deferDepth == 0) ActivateAll();
            }
            finally { holdDestroys--; }
            if (!inFrame && holdDestroys == 0) FlushDestroys();
        }

        /// <summary>A prefab: an object outside every scene that gets no messages; Instantiate makes live copies.</summary>
        public static GameObject Prefab(string name) { return new GameObject(name, true); }

        public static void Press(string button) { Input.pressed.Add(button); }
        public static void Hold(string button, bool held = true) { if (held) Input.held.Add(button); else Input.held.Remove(button); }
        public static void PressKey(KeyCode key) { Input.pressed.Add("key:" + key); }
        public static void SetAxis(string axis, float value) { Input.axes[axis] = value; }
        public static void Seed(int seed) { Random.InitState(seed); }
        public static string PersistentDataPath { get { return Application.persistentDataPath; } set { Application.persistentDataPath = value; } }

        /// <summary>The scenes loaded now, for the host to show.</summary>
        public static SceneManagement.Scene[] LoadedScenes()
        {
            return SceneManager.scenes.Values.Where(d => d.loaded && d.handle != SceneManager.DontDestroyScene.handle)
                .Select(d => new SceneManagement.Scene(d.handle)).ToArray();
        }

        /// <summary>Runs one frame of dt seconds (real time; game time is scaled by Time.timeScale).</summary>
        public static void Frame(float dt = 1f / 60f)
        {
            inFrame = true;
            frameCount++;
            Input.BeginFrame();
            Time.unscaledDeltaTime = dt;
            Time.unscaledTime += dt;
            // Game time grows by the whole scaled dt, however large. Unity caps each frame's
            // advance at Time.maximumDeltaTime, and this stub has no such cap.
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;

            SceneManager.CompletePending();
            RunStarts();
            // Runs as many fixed steps as fit into the elapsed game time, with no upper bound. A
            // long dt such as 1f therefore gives 60 FixedUpdate calls at the usual 0.02 step plus
            // rounding, while Unity's maximumDeltaTime would limit the steps taken in one frame.
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-6f)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                float saved = Time.deltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
                Time.deltaTime = saved;
            }
            RunStarts();
            Broadcast("Update");
            RunInvokes();
            RunCoroutines();
            FrameUpdaters?.Invoke();
            Broadcast("LateUpdate");
            RenderCameras();
            Input.EndFrame();
            foreach (var d in delayedDestroys.Where(d => d.Value <= Time.time).ToList())
            {
                delayedDestroys.Remove(d);
                QueueDestroy(d.Key);
            }
            // Destroy calls made during Update, coroutines or LateUpdate take effect only here,
            // after the cameras have rendered. Unity carries them out before rendering, so a
            // behaviour destroyed in Update still gets OnRenderImage in this stub but not in
            // Unity.
            FlushDestroys();
            inFrame = false;
            foreach (Action a in endOfFrame.ToList()) { endOfFrame.Remove(a); a(); }
            FlushDestroys();
        }

        public static void Frames(int count, float dt = 1f / 60f)
        {
            for (int i = 0; i < count; i++) Frame(dt);
        }

        /// <summary>Destroys every object (their OnDestroy runs) and clears all engine state.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToList()) if (go.transform.parent == null) QueueDestroy(go);
            FlushDestroys();
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            delayedDestroys.Clear();
            endOfFrame.Clear();
            sceneBuilders.Clear();
            deferDepth = holdDestroys = 0;
            inFrame = false;
            frameCount = 0;
            Log.Clear();
            QuitRequested = false;
            Time.ResetClock();
            Input.ResetAll();
            SceneManager.ResetAll();
            Physics2D.ResetAll();
            PlayerPrefs.DeleteAll();
            Resetting?.Invoke();
        }

        // ---- internals -------------------------------------------------------------------

        internal static bool Deferring { get { return deferDepth > 0; } }
        internal static void AtEndOfFrame(Action a) { if (inFrame) endOfFrame.Add(a); else a(); }
        internal static Action GetBuilder(string key)
        {
            Action b;
            if (sceneBuilders.TryGetValue(key, out b)) return b;
            string path = key.Replace('\\', '/');
            foreach (var pair in sceneBuilders)
                if (path.EndsWith("/" + pair.Key) || path.EndsWith("/" + pair.Key + ".unity")) return pair.Value;
            return null;
        }

        internal static void Register(GameObject go)
        {
            go.registered = true;
            go.sceneHandle = SceneManager.CreationScene.handle;
            objects.Add(go);
        }

        internal static IEnumerable<GameObject> LiveObjects() { return objects.Where(g => g.IsLive).ToList(); }

        internal static void Walk(GameObject go, Action<GameObject> visit)
        {
            visit(go);
            foreach (Transform child in go.transform._children.ToList()) Walk(child.gameObject, visit);
        }

        /// <summary>A new component or asset, its serialized fields filled as the editor leaves them:
        /// no null array, list, string or serializable class.</summary>
        internal static object Create(Type type)
        {
            object o = Activator.CreateInstance(type, true);
            FillSerialized(o, 0);
            return o;
        }

        private static void FillSerialized(object o, int depth)
        {
            foreach (FieldInfo f in SerializedFields(o.GetType()))
            {
                Type t = f.FieldType;
                object v = f.GetValue(o);
                if (v == null)
                {
                    if (t == typeof(string)) v = "";
                    else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
                    else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(t);
                    else if (depth < 7 && !typeof(Object).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface && t != typeof(object)) v = NewSerializable(t);
                    else continue;
                }
                else if (!t.IsValueType || t.IsPrimitive || t.IsEnum || depth >= 7 || t.Assembly == typeof(Engine).Assembly) continue;
                if (!(v is string) && !(v is Array) && !(v is IList)) FillSerialized(v, depth + 1);
                f.SetValue(o, v);
            }
        }

        private static void ActivateAll()
        {
            foreach (GameObject go in objects.ToList())
                if (go.transform.parent == null && go.IsLive && go.activeInHierarchy) Activate(go);
        }

        /// <summary>Awake then OnEnable for each component of an active object and its active children.</summary>
        internal static void Activate(GameObject go)
        {
            if (Deferring || !go.IsLive || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToList())
            {
                if (c.destroyed || go.destroyed || !go.activeInHierarchy) continue;
                if (!c.awoken)
                {
                    c.awoken = true;
                    Call(c, "Awake");
                }
                if (c is Behaviour b && b.enabled && !c.enabledCalled && go.activeInHierarchy)
                {
                    c.enabledCalled = true;
                    Call(c, "OnEnable");
                }
            }
            foreach (Transform child in go.transform._children.ToList())
                if (child.gameObject.activeSelf) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            Walk(go, g =>
            {
                foreach (Component c in g.components.ToList())
                {
                    if (c.enabledCalled)
                    {
                        c.enabledCalled = false;
                        Call(c, "OnDisable");
                    }
                }
            });
            var inside = new HashSet<GameObject>();
            Walk(go, g => inside.Add(g));
            coroutines.RemoveAll(c => inside.Contains(c.owner.gameObject));
        }

        private static bool Eligible(Component c)
        {
            return !c.destroyed && c.gameObject.IsLive && c.awoken && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled);
        }

        private static List<Component> AllComponents()
        {
            return objects.Where(g => g.IsLive).SelectMany(g => g.components).ToList();
        }

        private static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (Component c in AllComponents())
                {
                    if (c is MonoBehaviour && !c.started && Eligible(c))
                    {
                        c.started = true;
                        any = true;
                        Call(c, "Start");
                    }
                }
            }
        }

        /// <summary>The behaviours that are running when the pass starts get the message; one switched on
        /// during the pass waits for the next frame.</summary>
        private static void Broadcast(string message)
        {
            foreach (Component c in AllComponents().Where(c => c is MonoBehaviour && c.started && Eligible(c)).ToList())
                if (Eligible(c)) Call(c, message);
        }

        private static void RenderCameras()
        {
            foreach (Camera cam in Camera.allCameras)
            {
                // OnRenderImage receives a new 1x1 texture as its source and null as its
                // destination, so no drawn image reaches the effect. Unity passes the image the
                // camera actually rendered.
                var src = new RenderTexture(1, 1, 0);
                foreach (Component c in cam.gameObject.components.ToList())
                    if (c is MonoBehaviour && Eligible(c)) Call(c, "OnRenderImage", src, null);
            }
        }

        private static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>Finds a message method by name, the most derived first, private ones too.</summary>
        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            MethodInfo found;
            if (methodCache.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount);
                if (found != null) break;
            }
            methodCache[key] = found;
            return found;
        }

        /// <summary>Calls a message on an object if it has that method. Returns false if it has none.</summary>
        internal static bool Call(object target, string name, params object[] args)
        {
            MethodInfo m = FindMethod(target.GetType(), name, args.Length);
            if (m == null && args.Length > 0) m = FindMethod(target.GetType(), name, 0);
            if (m == null) return false;
            object result;
            try
            {
                result = m.Invoke(target, m.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            if (result is IEnumerator routine && target is MonoBehaviour mb) StartCoroutine(mb, routine);
            return true;
        }

        // ---- destroy -------------------------------------------------------------------

        internal static void QueueDestroy(Object obj)
        {
            if (obj is Transform) obj = ((Transform)obj).gameObject;
            if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj);
            if (!inFrame && holdDestroys == 0) FlushDestroys();
        }

        internal static void DestroyLater(Object obj, float at) { delayedDestroys.Add(new KeyValuePair<Object, float>(obj, at)); }

        private static void FlushDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                Object obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (obj.destroyed) continue;
                if (obj is GameObject go) DestroyGameObject(go);
                else if (obj is Component c) DestroyComponent(c);
                else
                {
                    Call(obj, "OnDisable");
                    Call(obj, "OnDestroy");
                    obj.destroyed = true;
                }
            }
        }

        private static void DestroyGameObject(GameObject go)
        {
            if (go.IsLive && go.activeInHierarchy) Deactivate(go);
            var all = new List<GameObject>();
            Walk(go, g => all.Add(g));
            foreach (GameObject g in all)
            {
                foreach (Component c in g.components.ToList())
                    if (c.awoken && g.IsLive) Call(c, "OnDestroy");
            }
            foreach (GameObject g in all)
            {
                foreach (Component c in g.components) c.destroyed = true;
                g.destroyed = true;
                objects.Remove(g);
                coroutines.RemoveAll(co => co.owner.gameObject == g);
                invokes.RemoveAll(i => i.owner.gameObject == g);
            }
            if (go.transform._parent != null) go.transform._parent._children.Remove(go.transform);
        }

        private static void DestroyComponent(Component c)
        {
            if (c.enabledCalled)
            {
                c.enabledCalled = false;
                Call(c, "OnDisable");
            }
            if (c.awoken) Call(c, "OnDestroy");
            c.destroyed = true;
            c.gameObject.components.Remove(c);
            coroutines.RemoveAll(co => co.owner == c);
            invokes.RemoveAll(i => i.owner == c);
        }

        // ---- invoke and coroutines -------------------------------------------------------

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, at = Time.time + delay, repeat = repeat });
        }

        private static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.ToList())
            {
                if (!invokes.Contains(e) || e.at > Time.time + 1e-6f) continue;
                if (e.owner.destroyed) { invokes.Remove(e); continue; }
                if (e.repeat > 0f) e.at += e.repeat;
                else invokes.Remove(e);
                if (e.owner.gameObject.activeInHierarchy) Call(e.owner, e.method);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(Predicate<Coroutine> which)
        {
            foreach (Coroutine c in coroutines.Where(c => which(c))) c.done = true;
            coroutines.RemoveAll(which);
        }

        private static void Advance(Coroutine co)
        {
            if (co.done) return;
            if (!co.routine.MoveNext())
            {
                co.done = true;
                coroutines.Remove(co);
                return;
            }
            object y = co.routine.Current;
            co.waitingOn = y;
            co.yieldFrame = frameCount;
            if (y is WaitForSeconds w)
            {
                co.resumeAt = Time.time + w.seconds;
                co.realtime = false;
            }
            else if (y is IEnumerator nested && !(y is CustomYieldInstruction))
            {
                co.waitingOn = StartCoroutine(co.owner, nested);
            }
        }

        private static bool Ready(Coroutine co)
        {
            object y = co.waitingOn;
            if (y is WaitForSeconds) return Time.time + 1e-6f >= co.resumeAt;
            if (y is CustomYieldInstruction cy) return !cy.keepWaiting;
            if (y is Coroutine inner) return inner.done;
            if (y is AsyncOperation op) return op.isDone;
            // Any yielded value not matched above, null included, resumes in a later frame's
            // coroutine pass after Update and invokes. A WaitForEndOfFrame or WaitForFixedUpdate
            // that reaches this line therefore waits differently from Unity. Unity resumes those
            // at the end of the same frame or after the next FixedUpdate.
            return frameCount > co.yieldFrame;
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.done || !coroutines.Contains(co)) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) continue;
                if (Ready(co)) Advance(co);
            }
        }

        // ---- Instantiate ----------------------------------------------------------------

        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject)
            {
                var copy = (Object)Create(original.GetType());
                CopyFields(original, copy, new Dictionary<Object, Object>(), 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject clone = CopyTree(source, map);
            clone.name = source.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map, 0);

            Transform t = clone.transform;
            if (parent != null)
            {
                t._parent = parent;
                parent._children.Add(t);
                if (worldSpace)
                {
                    t.position = source.transform.position;
                    t.rotation = source.transform.rotation;
                }
            }
            if (position.HasValue) t.position = position.Value;
            if (rotation.HasValue) t.rotation = rotation.Value;
            Activate(clone);
            return original is GameObject ? (Object)clone : map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            if (!source.activeSelf) go.SetActive(false);
            map[source] = go;
            if (source.transform is RectTransform) go.transform.BecomeRect();
            map[source.transform] = go.transform;
            foreach (Component c in source.components.Skip(1))
            {
                var copy = (Component)Create(c.GetType());
                copy.gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform._children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                objects.Remove(childCopy);
                objects.Insert(objects.IndexOf(go) + 1, childCopy);
                childCopy.transform._parent = go.transform;
                go.transform._children.Add(childCopy.transform);
            }
            return go;
        }

        private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        /// <summary>The fields the engine would serialize: public or [SerializeField], never [NonSerialized].
        /// The stand-in's own classes keep all their fields but the [NonSerialized] ones.</summary>
        internal static FieldInfo[] SerializedFields(Type type)
        {
            FieldInfo[] result;
            if (fieldCache.TryGetValue(type, out result)) return result;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral) continue;
                    bool engineOwn = t.Assembly == typeof(Engine).Assembly;
                    if (!engineOwn && !f.IsPublic && f.GetCustomAttribute<SerializeFieldAttribute>() == null) continue;
                    if (!Serializable(f.FieldType)) continue;
                    list.Add(f);
                }
            }
            result = list.ToArray();
            fieldCache[type] = result;
            return result;
        }

        private static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            Type item = Element(t);
            if (item != null) return Element(item) == null && Serializable(item);
            if (typeof(Delegate).IsAssignableFrom(t) || typeof(IDictionary).IsAssignableFrom(t)) return false;
            // Any struct counts as serializable here, even without [Serializable]. Unity
            // serializes a custom struct only when it carries that attribute, while built-in
            // structs such as Vector3 are serialized regardless.
            return t.IsValueType || t.IsSerializable;
        }

        /// <summary>The element type of an array or list, else null: the serializer takes no container of containers.</summary>
        private static Type Element(Type t)
        {
            if (t.IsArray) return t.GetElementType();
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
                f.SetValue(to, CloneValue(f.GetValue(from), map, depth));
        }

        private static object CloneValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            Type t = v.GetType();
            if (v is Object uo)
            {
                Object mapped;
                return map.TryGetValue(uo, out mapped) ? mapped : v;
            }
            if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate || depth > 10) return v;
            if (v is Array arr)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CloneValue(arr.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (v is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list) copy.Add(CloneValue(item, map, depth + 1));
                return copy;
            }
            if (t.IsValueType || t.IsSerializable)
            {
                object copy = t.IsValueType ? RuntimeHelpers.GetUninitializedObject(t) : NewSerializable(t);
                if (t.IsValueType)
                {
                    // A struct copy here takes every instance field, including private fields that
                    // are not serialized. Unity's Instantiate goes through serialization, so those
                    // fields come back with default values in the clone.
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                        f.SetValue(copy, CloneValue(f.GetValue(v), map, depth + 1));
                }
                else CopyFields(v, copy, map, depth + 1);
                return copy;
            }
            return v;
        }

        internal static object NewSerializable(Type t)
        {
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true)
                : RuntimeHelpers.GetUninitializedObject(t);
        }
    }
}
