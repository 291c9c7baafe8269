// Stand-in for Unity's Application, SystemInfo, PlayerPrefs (in memory), Debug (standard output) and JsonUtility
// (public fields of [Serializable] classes, written and read by Newtonsoft.Json).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public enum SystemLanguage { ChineseSimplified, ChineseTraditional, English }

    public static class Application
    {
        /// <summary>
        /// This can be set here and defaults to the program's base directory; Unity's is read-only
        /// and points at the game's data folder.
        /// </summary>
        public static string dataPath { get; set; } = AppContext.BaseDirectory.TrimEnd('/', '\\');

        /// <summary>From the current UI culture: Chinese (simplified or traditional), else English.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                string n = CultureInfo.CurrentUICulture.Name;
                // Any language that is not Chinese reports English here, while Unity reports the
                // actual system language.
                if (!n.StartsWith("zh"))
                    return SystemLanguage.English;
                return n.Contains("Hant") || n.EndsWith("TW") || n.EndsWith("HK") || n.EndsWith("MO")
                    ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
            }
        }

        /// <summary>
        /// This only prints the address; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
    }

    public static class SystemInfo
    {
        static string id;

        /// <summary>Set by the host; otherwise a hash of the machine name.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                return id ?? (id = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant());
            }
            set { id = value; }
        }

        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Nothing is written to disk, so values are lost when the process exits, unlike Unity's
        /// saved prefs.
        /// </summary>
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

        public static bool HasKey(string key) { return prefs.ContainsKey(key); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public static void SetInt(string key, int value) { prefs[key] = value; }
        internal static void Clear() { prefs.Clear(); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsOnly(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        public static string ToJson(object obj) { return JsonConvert.SerializeObject(obj, settings); }
        public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json, settings); }

        /// <summary>Only the fields Unity serializes: public ones (and [SerializeField] ones) of serializable types.</summary>
        class FieldsOnly : DefaultContractResolver
        {
            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                return Serialization.Fields(type).Select(f =>
                {
                    JsonProperty p = CreateProperty(f, memberSerialization);
                    p.Readable = p.Writable = true;
                    return p;
                }).ToList();
            }
        }
    }
}
