// Stands in for Unity's blank asset types (TextAsset, Sprite, Texture, AudioClip, Material, Shader, ...), WWW and the Android bridge.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        [NonSerialized] private byte[] data = new byte[0];
        public TextAsset() { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text { get { return Encoding.UTF8.GetString(data); } }
        public byte[] bytes { get { return data; } }
        public override string ToString() { return text; }
    }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        public Vector2 pivot;
        public float pixelsPerUnit = 100f;
        public Rect textureRect { get { return rect; } }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
        }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here; Unity's Shader.Find returns null when no shader of
        /// that name exists.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
        /// <summary>
        /// Does nothing in this stub, while Unity sets a global vector property that every shader
        /// can read.
        /// </summary>
        public static void SetGlobalVector(string name, Vector4 value) { }
    }

    public class Material : Object
    {
        [NonSerialized] private Dictionary<string, object> properties = new Dictionary<string, object>();
        public Shader shader;
        public Color color = Color.white;
        public Texture mainTexture;
        public Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; color = source.color; mainTexture = source.mainTexture; name = source.name; properties = new Dictionary<string, object>(source.Properties); }
        private Dictionary<string, object> Properties { get { return properties ?? (properties = new Dictionary<string, object>()); } }
        public void SetFloat(string name, float value) { Properties[name] = value; }
        public float GetFloat(string name) { return Properties.TryGetValue(name, out object v) && v is float f ? f : 0f; }
        public void SetColor(string name, Color value) { Properties[name] = value; if (name == "_Color") color = value; }
        public void SetTexture(string name, Texture value) { Properties[name] = value; }
    }

    public class Mesh : Object { }

    public class RuntimeAnimatorController : Object { }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        private byte[] data;
        public string url { get; }
        public string error { get; private set; }
        public bool isDone { get { return true; } }

        /// <summary>
        /// The file read or download happens in this constructor and blocks until it ends, so
        /// isDone is true at once; Unity's WWW loads in the background and finishes on a later
        /// frame.
        /// </summary>
        public WWW(string url)
        {
            this.url = url;
            try
            {
                string path = url.StartsWith("file://") ? new Uri(url).LocalPath : url;
                if (File.Exists(path)) data = File.ReadAllBytes(path);
                else
                    using (var client = new System.Net.Http.HttpClient())
                        data = client.GetByteArrayAsync(url).GetAwaiter().GetResult();
            }
            catch (Exception e) { error = e.Message; data = new byte[0]; }
        }

        public override bool keepWaiting { get { return false; } }
        public byte[] bytes { get { return data; } }
        public string text { get { return Encoding.UTF8.GetString(data); } }
        /// <summary>
        /// Any received bytes give a blank 1×1 texture here, without decoding; Unity's WWW decodes
        /// the image data into a texture of the image's own size.
        /// </summary>
        public Texture2D texture { get { return error == null && data.Length > 0 ? new Texture2D(1, 1) : null; } }
        public void Dispose() { }
    }

    // A Java object of the Android bridge: it keeps the values put into it (builder calls return
    // the object itself); the current activity logs the intents it is asked to start.
    public class AndroidJavaObject : IDisposable
    {
        private readonly string className;
        private readonly List<string> values = new List<string>();
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }
        public void Call(string methodName, params object[] args)
        {
            if (methodName == "startActivity") Debug.Log("[Android] startActivity: " + args[0]);
        }
        public T Call<T>(string methodName, params object[] args)
        {
            values.Add(methodName + " " + string.Join(" ", args));
            return this is T self ? self : default(T);
        }
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) { return Bridge<T>(methodName + " " + string.Join(" ", args)); }
        public T Get<T>(string fieldName) { return default(T); }
        public void Set<T>(string fieldName, T val) { }
        public T GetStatic<T>(string fieldName) { return Bridge<T>(fieldName); }
        public void SetStatic<T>(string fieldName, T val) { }
        public void Dispose() { }
        public override string ToString() { return className + " {" + string.Join(", ", values) + "}"; }

        // A static field or method's value: its name for a string, a new object of that name for an object.
        private static T Bridge<T>(string name)
        {
            object value = typeof(T) == typeof(string) ? name : typeof(T) == typeof(AndroidJavaObject) ? new AndroidJavaObject(name) : null;
            return value is T result ? result : default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
