// Stand-in for Unity's SceneManagement (the engine is not available here). Scene files are not
// written: the host registers, per scene name or path, the code that creates a scene's objects
// (Engine.RegisterScene), and loading a scene runs that code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene : IEquatable<Scene>
    {
        internal readonly int handle;
        internal Scene(int handle) { this.handle = handle; }

        private SceneManager.SceneData Data { get { SceneManager.SceneData d; return SceneManager.scenes.TryGetValue(handle, out d) ? d : null; } }
        public string name { get { return Data?.name; } }
        public string path { get { return Data?.path; } }

        public GameObject[] GetRootGameObjects()
        {
            int h = handle;
            return Engine.objects.Where(g => g.IsLive && g.transform.parent == null && g.sceneHandle == h).ToArray();
        }

        public bool Equals(Scene other) { return handle == other.handle; }
        public override bool Equals(object obj) { return obj is Scene s && Equals(s); }
        public override int GetHashCode() { return handle; }
        public static bool operator ==(Scene a, Scene b) { return a.handle == b.handle; }
        public static bool operator !=(Scene a, Scene b) { return a.handle != b.handle; }
    }

    public static class SceneManager
    {
        internal class SceneData
        {
            public int handle;
            public string name, path;
            public bool loaded;
        }

        private class Pending
        {
            public string key;
            public AsyncOperation op;
            public Scene unload;
            public bool isUnload;
        }

        internal static readonly Dictionary<int, SceneData> scenes = new Dictionary<int, SceneData>();
        private static readonly List<Pending> pending = new List<Pending>();
        private static int _nextHandle;
        private static int _active;
        private static int? _creating;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        internal static Scene DontDestroyScene { get; private set; }

        /// <summary>The scene that new objects go into: the one being built, else the active one.</summary>
        internal static Scene CreationScene { get { return new Scene(_creating ?? _active); } }

        static SceneManager() { ResetAll(); }

        internal static void ResetAll()
        {
            scenes.Clear();
            pending.Clear();
            sceneLoaded = null;
            _nextHandle = 0;
            _creating = null;
            DontDestroyScene = NewScene("DontDestroyOnLoad", "DontDestroyOnLoad");
            _active = NewScene("Untitled", "").handle;
        }

        internal static string NameOf(string path)
        {
            string n = path.Replace('\\', '/');
            n = n.Substring(n.LastIndexOf('/') + 1);
            return n.EndsWith(".unity") ? n.Substring(0, n.Length - 6) : n;
        }

        private static Scene NewScene(string name, string path)
        {
            int h = ++_nextHandle;
            scenes[h] = new SceneData { handle = h, name = name, path = path, loaded = true };
            return new Scene(h);
        }

        public static Scene GetActiveScene() { return new Scene(_active); }

        public static void MoveGameObjectToScene(GameObject go, Scene scene) { go.transform.root.gameObject.sceneHandle = scene.handle; }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Engine.AtEndOfFrame(() => Load(sceneName, mode));
        }

        /// <summary>
        /// The mode is not kept: CompletePending loads every pending scene additively, so a Single
        /// request here leaves the other loaded scenes in place and the active scene unchanged,
        /// unlike Unity, which unloads them and makes the new scene active.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new AsyncOperation();
            pending.Add(new Pending { key = sceneName, op = op });
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            var op = new AsyncOperation();
            pending.Add(new Pending { unload = scene, op = op, isUnload = true });
            return op;
        }


        /// <summary>Runs at the start of a frame: what was asked in an earlier frame is done now.</summary>
        internal static void CompletePending()
        {
            foreach (Pending p in pending.ToList())
            {
                pending.Remove(p);
                if (p.isUnload) Unload(p.unload);
                else Load(p.key, LoadSceneMode.Additive);
                p.op.isDone = true;
            }
        }

        private static void Unload(Scene scene)
        {
            SceneData d;
            if (!scenes.TryGetValue(scene.handle, out d) || !d.loaded) return;
            foreach (GameObject go in scene.GetRootGameObjects()) Object.Destroy(go);
            d.loaded = false;
            scenes.Remove(scene.handle);
            if (_active == scene.handle)
                _active = scenes.Keys.Where(k => k != DontDestroyScene.handle).DefaultIfEmpty(0).First();
        }

        private static void Load(string key, LoadSceneMode mode)
        {
            Action build = Engine.GetBuilder(key);
            if (build == null)
            {
                Debug.LogError("Scene '" + key + "' couldn't be loaded: no builder is registered for it.");
                return;
            }
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData d in scenes.Values.ToList())
                    if (d.handle != DontDestroyScene.handle) Unload(new Scene(d.handle));
            }
            Scene scene = NewScene(NameOf(key), key);
            if (mode == LoadSceneMode.Single) _active = scene.handle;
            _creating = scene.handle;
            try { Engine.Build(build); }
            finally { _creating = null; }
            sceneLoaded?.Invoke(scene, mode);
        }
    }
}
