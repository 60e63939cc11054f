// Stand-in for UnityEngine (outside code): loads assets from the Resources folder beside the
// program (AppContext.BaseDirectory/Resources/). As in Unity, a path names a file without its
// last extension and is matched without regard to case. A view (".prefab" or ".asset", see
// ViewReader) loads as a prefab or a data asset; other text and binary files load as
// TextAsset; art (textures, sounds, materials and the like) is not shipped, so an art type
// loads as a blank placeholder of that type.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path)) { return null; }
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (name.Length == 0) { return null; }
            string file = FindFile(path);
            if (file != null && ViewReader.IsView(file)) { return ViewReader.Load(file, systemTypeInstance); }
            if (file != null && (systemTypeInstance == typeof(Object) || systemTypeInstance.IsAssignableFrom(typeof(TextAsset))))
            {
                return new TextAsset(name, File.ReadAllBytes(file));
            }
            if (IsArt(systemTypeInstance))
            {
                var placeholder = (Object)Activator.CreateInstance(systemTypeInstance, true);
                placeholder.name = name;
                return placeholder;
            }
            return null;
        }

        /// <summary>Art: an asset type that is not text, a GameObject, a component or a script's
        /// data object.</summary>
        static bool IsArt(Type type)
        {
            return typeof(Object).IsAssignableFrom(type) && type != typeof(Object) && !type.IsAbstract
                && !typeof(TextAsset).IsAssignableFrom(type) && !typeof(GameObject).IsAssignableFrom(type)
                && !typeof(Component).IsAssignableFrom(type) && !typeof(ScriptableObject).IsAssignableFrom(type);
        }

        /// <summary>Assets are kept until the program ends; nothing to release.</summary>
        public static void UnloadAsset(Object assetToUnload)
        {
        }

        /// <summary>Assets are kept until the program ends; done at once.</summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation { isDone = true, progress = 1f };
        }

        /// <summary>The file under Resources whose name without its last extension matches the
        /// path, folders and name compared without regard to case.</summary>
        static string FindFile(string path)
        {
            string dir = Root;
            string[] parts = path.Split('/');
            for (int i = 0; i < parts.Length - 1; i++)
            {
                if (parts[i].Length == 0) { continue; }
                dir = Match(Directory.Exists(dir) ? Directory.GetDirectories(dir) : new string[0], parts[i], false);
                if (dir == null) { return null; }
            }
            return Directory.Exists(dir) ? Match(Directory.GetFiles(dir), parts[parts.Length - 1], true) : null;
        }

        static string Match(string[] entries, string name, bool dropExtension)
        {
            string found = null;
            foreach (var entry in entries)
            {
                if (entry.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) { continue; }
                string entryName = dropExtension ? Path.GetFileNameWithoutExtension(entry) : Path.GetFileName(entry);
                if (entryName == name) { return entry; }
                if (found == null && string.Equals(entryName, name, StringComparison.OrdinalIgnoreCase)) { found = entry; }
            }
            return found;
        }
    }
}
