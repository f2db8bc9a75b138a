// Stand-in for Unity's Resources and asset types (Sprite, Texture2D, AudioClip, Font, TextAsset, Material, AssetBundle):
// art is not in the tree, so an asset is a blank placeholder named after its path, and a prefab a placeholder object.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path) => Load(path, Guess(path));

        public static Object Load(string path, Type type)
        {
            if (type == typeof(Object)) type = Guess(path);
            string last = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                if (!cache.TryGetValue((path, typeof(GameObject)), out var p) || Object.IsNull(p))
                    cache[(path, typeof(GameObject))] = p = Prefab(path, last);
                return type == typeof(GameObject) ? p : ((GameObject)p).GetComponent(type);
            }
            if (!cache.TryGetValue((path, type), out var o) || Object.IsNull(o)) cache[(path, type)] = o = NewAsset(type, last);
            return o;
        }

        // An untyped Load: a prefab when the path is a known prefab or under a Prefabs folder, else by folder name.
        static Type Guess(string path)
        {
            string p = path.ToLowerInvariant();
            if (Engine.Prefabs.ContainsKey(path) || p.Contains("prefab")) return typeof(GameObject);
            if (p.Contains("font")) return typeof(Font);
            if (p.Contains("sound") || p.Contains("audio") || p.Contains("bgm")) return typeof(AudioClip);
            return typeof(Sprite);
        }

        static GameObject Prefab(string path, string name)
        {
            Engine.defer++;
            try
            {
                var g = new GameObject(name, false) { placeholder = true };
                if (Engine.Prefabs.TryGetValue(path, out var types))
                    foreach (var t in types) Engine.AddComponent(g, t, true);
                return g;
            }
            finally { Engine.defer--; Engine.DropUnused(); }
        }

        internal static Object NewAsset(Type type, string name)
        {
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { name = texture != null ? texture.name : "" };
    }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 8;
        public virtual int height { get; set; } = 8;
    }

    public class Texture2D : Texture
    {
        // A 1x1 PNG, what EncodeToPNG gives for a texture that holds no downloaded image.
        static readonly byte[] BlankPng = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");
        byte[] data;

        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        Texture2D() : this(8, 8) { }

        // Keeps the bytes; the size is read from a PNG header.
        public bool LoadImage(byte[] bytes)
        {
            data = bytes;
            if (bytes == null || bytes.Length < 24 || bytes[1] != 'P' || bytes[2] != 'N' || bytes[3] != 'G') return false;
            width = bytes[16] << 24 | bytes[17] << 16 | bytes[18] << 8 | bytes[19];
            height = bytes[20] << 24 | bytes[21] << 16 | bytes[22] << 8 | bytes[23];
            return true;
        }

        public byte[] EncodeToPNG() => data ?? BlankPng;
    }

    public class AudioClip : Object { }
    public class Font : Object { }

    public class TextAsset : Object { }

    public class Material : Object
    {
        public void SetTexture(string name, Texture value) { }
    }

    public class AssetBundle : Object { }
}
