// Stand-in for the Unity engine (UnityEngine core): Resources, with text read from disk and blank art.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<(Type, string), Object> s_cache = new Dictionary<(Type, string), Object>();

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        // Without a type: an AudioClip under "Audio/", else a Sprite.
        public static Object Load(string path)
        {
            return Load(path, path.StartsWith("Audio/", StringComparison.Ordinal) ? typeof(AudioClip) : typeof(Sprite));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            if (typeof(TextAsset).IsAssignableFrom(systemTypeInstance)) return LoadText(path);
            if (systemTypeInstance == typeof(Object)) return Load(path);
            var key = (systemTypeInstance, path);
            if (s_cache.TryGetValue(key, out Object cached) && cached != null) return cached;
            // Any path gives a made-up asset here, cached per type and path; Unity returns null
            // when nothing is at the path.
            Object asset = Placeholder(systemTypeInstance, LastSegment(path));
            if (asset != null) s_cache[key] = asset;
            return asset;
        }

        /// <summary>
        /// Frees nothing and reports done at once, while Unity unloads unused assets and finishes
        /// later.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation();
            op.m_isDone = true;
            return op;
        }

        static TextAsset LoadText(string path)
        {
            string basePath = Path.Combine(Application.dataPath, "Resources", path);
            // Only .json and .txt files are read here; Unity also loads text assets such as .xml,
            // .csv and .bytes.
            foreach (string ext in new[] { ".json", ".txt" })
            {
                if (File.Exists(basePath + ext))
                {
                    TextAsset asset = new TextAsset(File.ReadAllText(basePath + ext));
                    asset.m_name = LastSegment(path);
                    return asset;
                }
            }
            return null;
        }

        static Object Placeholder(Type type, string name)
        {
            Object asset;
            if (type == typeof(GameObject))
            {
                asset = Player.Prefab(new GameObject(name));
            }
            else if (type == typeof(Sprite))
            {
                Texture2D texture = new Texture2D(100, 100);
                texture.m_name = name;
                asset = Sprite.Create(texture, new Rect(0f, 0f, 100f, 100f), new Vector2(0.5f, 0.5f));
            }
            else if (type == typeof(AudioClip))
            {
                asset = new AudioClip();
            }
            else if (type == typeof(Texture2D) || type == typeof(Texture))
            {
                asset = new Texture2D(100, 100);
            }
            else if (type == typeof(Material))
            {
                asset = new Material();
            }
            else if (typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                return null;
            }
            else
            {
                asset = (Object)Activator.CreateInstance(type, true);
            }
            asset.m_name = name;
            return asset;
        }

        static string LastSegment(string path)
        {
            int slash = path.LastIndexOf('/');
            return slash < 0 ? path : path.Substring(slash + 1);
        }

        internal static void ClearCache()
        {
            s_cache.Clear();
        }
    }
}
