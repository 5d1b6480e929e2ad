// Stand-in for the Unity engine's services (the engine is not available here): Time, Input,
// Application, Debug, PlayerPrefs, Cursor, JsonUtility (handed on to Newtonsoft.Json), scenes,
// and WWW (no network: it stands in for the expiry check's time server, which always refuses).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get { return Engine.frameCount; } }

        internal static void ResetClock()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = fixedTime = 0f;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
        }
    }

    /// <summary>
    /// Only five keys exist and they are numbered 0 to 4, unlike Unity's KeyCode, whose members
    /// carry other values (Space is 32 there), so casting a number to a KeyCode gives a different
    /// key here.
    /// </summary>
    public enum KeyCode { None, Escape, Return, Space, H }

    /// <summary>Input fed by the host: buttons held or pressed for one frame, axes held at a value.</summary>
    public static class Input
    {
        internal static readonly HashSet<string> held = new HashSet<string>();
        internal static readonly HashSet<string> pressed = new HashSet<string>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static HashSet<string> current = new HashSet<string>(), previous = new HashSet<string>();

        internal static void BeginFrame()
        {
            current = new HashSet<string>(held.Concat(pressed));
            pressed.Clear();
        }

        internal static void EndFrame() { previous = current; }

        internal static void ResetAll()
        {
            held.Clear();
            pressed.Clear();
            axes.Clear();
            current = new HashSet<string>();
            previous = new HashSet<string>();
        }

        /// <summary>
        /// An axis or button name that was never fed reads as 0 or false here, whereas Unity throws
        /// an ArgumentException for a name not set up in the input settings.
        /// </summary>
        public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0f; }
        public static bool GetButton(string buttonName) { return current.Contains(buttonName); }
        public static bool GetButtonDown(string buttonName) { return current.Contains(buttonName) && !previous.Contains(buttonName); }
        public static bool GetButtonUp(string buttonName) { return !current.Contains(buttonName) && previous.Contains(buttonName); }
        public static bool GetKeyDown(KeyCode key) { return GetButtonDown("key:" + key); }
    }

    public static class Application
    {
        /// <summary>
        /// Settable and pointing at the system temp folder by default; in Unity this path is
        /// read-only and chosen per platform.
        /// </summary>
        public static string persistentDataPath { get; set; } = System.IO.Path.GetTempPath();

        /// <summary>The host sees the request in Engine.QuitRequested; OnApplicationQuit runs on every live behaviour.</summary>
        public static void Quit()
        {
            if (Engine.QuitRequested) return;
            Engine.QuitRequested = true;
            foreach (GameObject go in Engine.LiveObjects())
                foreach (Component c in go.components.ToList())
                    if (c is MonoBehaviour) Engine.Call(c, "OnApplicationQuit");
        }
    }

    public static class Debug
    {
        private static void Write(string level, object message)
        {
            string line = level + message;
            Engine.Log.Add(line);
        }

        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values stay in memory only and nothing reads them back, unlike Unity, which keeps them
        /// on disk between runs and offers getters.
        /// </summary>
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static void SetString(string key, string value) { values[key] = value; }
        public static void DeleteKey(string key) { values.Remove(key); }
        public static void DeleteAll() { values.Clear(); }
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }

    /// <summary>Hands on to Newtonsoft.Json: the fields the engine's serializer keeps (public or [SerializeField],
    /// not [NonSerialized], no container of containers).</summary>
    public static class JsonUtility
    {
        private class FieldsOnly : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return Engine.SerializedFields(objectType).Where(f => !f.Name.Contains("<")).Cast<MemberInfo>().ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract c = base.CreateObjectContract(objectType);
                c.OverrideCreator = null;
                c.CreatorParameters.Clear();
                c.DefaultCreator = () => Engine.NewSerializable(objectType);
                c.DefaultCreatorNonPublic = false;
                return c;
            }
        }

        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsOnly(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            FloatFormatHandling = FloatFormatHandling.String,
        };

        public static string ToJson(object obj) { return JsonConvert.SerializeObject(obj, settings); }
        public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json, settings); }
    }
}

namespace UnityEngine.Networking
{
    /// <summary>The stand-in for the time server that the expiry check asks: it always refuses.</summary>
    public static class TimeServer
    {
        public static string Answer(string url) { return null; }
        public const string Refusal = "Connection refused: the time server stand-in always refuses";
    }
}

namespace UnityEngine
{
    /// <summary>No network here: the request always ends with an error a frame later, as a
    /// refused time server would.</summary>
    public class WWW : IDisposable
    {
        private readonly int _frame;
        public string url { get; private set; }

        public WWW(string url)
        {
            this.url = url;
            _frame = Time.frameCount;
        }

        public bool isDone { get { return Time.frameCount > _frame; } }
        public string text { get { return isDone ? Networking.TimeServer.Answer(url) ?? "" : ""; } }
        public string error { get { return isDone && Networking.TimeServer.Answer(url) == null ? Networking.TimeServer.Refusal : null; } }
        public void Dispose() { }
    }
}
