// Stand-in for Unity's Resources and TextAsset: text assets read from Application.dataPath/Resources, objects the
// host registered (prefab placeholders kept out of the scene) and blank art placeholders named after their path.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        static readonly Dictionary<(string, Type), Object> art = new Dictionary<(string, Type), Object>();
        static readonly Type[] artTypes = { typeof(Sprite), typeof(Material), typeof(AudioClip), typeof(Shader), typeof(RenderTexture), typeof(Texture) };

        /// <summary>Registers an asset under a path. A GameObject leaves the scene for good (with its children) and
        /// becomes an active prefab: no messages, not found by searches, copied into the scene by Instantiate.</summary>
        public static void Register(string path, Object asset)
        {
            if (asset is GameObject go)
            {
                foreach (var g in go.GetTree())
                {
                    g.inScene = false;
                    GameObject.scene.Remove(g);
                }
                go.activeSelfField = true;
            }
            registered[path] = asset;
        }

        internal static void Forget()
        {
            registered.Clear();
            art.Clear();
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (registered.TryGetValue(path, out var asset) && systemTypeInstance.IsInstanceOfType(asset))
                return asset;
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
                foreach (string ext in new[] { ".json", ".txt" })
                {
                    string file = Application.dataPath + "/Resources/" + path + ext;
                    if (File.Exists(file))
                        return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
                }
            if (Array.IndexOf(artTypes, systemTypeInstance) < 0)
                return null;
            if (!art.TryGetValue((path, systemTypeInstance), out asset))
            {
                asset = (Object)Activator.CreateInstance(systemTypeInstance, true);
                asset.name = path;
                art[(path, systemTypeInstance)] = asset;
            }
            return asset;
        }
    }

    public class TextAsset : Object
    {
        private readonly string _text;
        public TextAsset(string text) { _text = text; }
        public string text { get { return _text; } }
        public override string ToString() { return _text; }
    }
}
