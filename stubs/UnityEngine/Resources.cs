// Stand-in for UnityEngine.Resources (and ResourceRequest/AsyncOperation): text assets and ScriptableObject data read from the
// Resources folder shipped next to the Game assembly, prefabs built by the runtime, blank placeholders for art.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed partial class Resources
    {
        static readonly string[] textExtensions = { ".txt", ".json", ".bytes", ".xml", ".csv", ".html", ".htm", ".yaml", ".fnt" };
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        static string root;

        // The Resources folder: set by the host or tests, else "Resources" beside the Game assembly (or the program).
        public static string rootPath
        {
            get
            {
                if (root != null) return root;
                Assembly game = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == "Game" && !a.IsDynamic);
                string dir = game != null && game.Location != "" ? Path.GetDirectoryName(game.Location) : AppDomain.CurrentDomain.BaseDirectory;
                string path = Path.Combine(dir, "Resources");
                if (game != null) root = path;
                return path;
            }
            set { root = value; lock (loaded) loaded.Clear(); }
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance ?? typeof(Object);
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
                return Prefab(path, type);
            string key = type.FullName + "|" + path;
            lock (loaded)
            {
                Object asset;
                if (loaded.TryGetValue(key, out asset) && asset != null) return asset;
                asset = LoadAsset(path, type);
                if (asset != null) { asset.name = Path.GetFileName(path); loaded[key] = asset; }
                return asset;
            }
        }

        static Object Prefab(string path, Type type)
        {
            GameObject go = Engine.LoadPrefab(path);
            if (go == null || type == typeof(GameObject)) return go;
            return go.GetComponent(type);
        }

        static Object LoadAsset(string path, Type type)
        {
            string file = Path.Combine(rootPath, path);
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                if (!File.Exists(file + ".json")) return null;
                ScriptableObject so = ScriptableObject.CreateInstance(type);
                MiniJson.Fill(so, MiniJson.Parse(File.ReadAllText(file + ".json")));
                return so;
            }
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                string found = textExtensions.Select(e => file + e).FirstOrDefault(File.Exists);
                if (found != null) return new TextAsset(File.ReadAllBytes(found));
                return type == typeof(Object) ? Prefab(path, typeof(GameObject)) : null;
            }
            // Abstract types give null, but any other type gets a new blank object even when no
            // asset exists at path, where Unity returns null.
            if (type.IsAbstract) return null;
            // Art and other assets: a blank placeholder of the requested type.
            return (Object)Activator.CreateInstance(type, true);
        }

        /// <summary>
        /// The asset is loaded before this returns, so the request is already done, where Unity
        /// loads in the background and finishes later.
        /// </summary>
        public static ResourceRequest LoadAsync(string path, Type type) { return new ResourceRequest(Load(path, type)); }
        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }

        /// <summary>
        /// Frees nothing, not even the cached assets in loaded, where Unity unloads assets that
        /// nothing references; the operation is already done.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    // Operations here finish at once: a coroutine yielding on one resumes the next frame.
    public partial class AsyncOperation : CustomYieldInstruction
    {
        public bool isDone { get { return true; } }
        public override bool keepWaiting { get { return !isDone; } }
    }

    public partial class ResourceRequest : AsyncOperation
    {
        internal ResourceRequest(Object asset) { this.asset = asset; }
        public Object asset { get; private set; }
    }
}
