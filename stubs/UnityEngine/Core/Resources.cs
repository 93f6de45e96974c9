// Stands in for UnityEngine.Resources (assets as Resources/<path>.json beside the game assembly) and JsonUtility.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        public static IEnumerable<string> Folders
        {
            get
            {
                var dirs = new List<string> { AppContext.BaseDirectory };
                Assembly game = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == "Assembly-CSharp");
                if (game != null && !string.IsNullOrEmpty(game.Location)) dirs.Add(Path.GetDirectoryName(game.Location));
                Assembly entry = Assembly.GetEntryAssembly();
                if (entry != null && !string.IsNullOrEmpty(entry.Location)) dirs.Add(Path.GetDirectoryName(entry.Location));
                return dirs.Select(d => Path.Combine(d, "Resources")).Distinct().Where(Directory.Exists).ToArray();
            }
        }

        private static string FindFile(string path, bool anyExtension)
        {
            foreach (string dir in Folders)
            {
                string f = Path.Combine(dir, path + ".json");
                if (File.Exists(f)) return f;
                if (!anyExtension) continue;
                string folder = Path.GetDirectoryName(Path.Combine(dir, path));
                if (!Directory.Exists(folder)) continue;
                string hit = Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault();
                if (hit != null) return hit;
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (cache.TryGetValue(path, out Object cached) && !Object.IsNull(cached))
                return As(cached, systemTypeInstance);
            bool text = systemTypeInstance == typeof(TextAsset);
            string file = FindFile(path, text || systemTypeInstance == typeof(Object));
            if (file == null) return null;
            Object asset;
            if (text || !file.EndsWith(".json", StringComparison.OrdinalIgnoreCase))
                asset = new TextAsset(File.ReadAllBytes(file));
            else
            {
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
                {
                    JsonElement root = doc.RootElement;
                    Type type = systemTypeInstance;
                    if (root.ValueKind == JsonValueKind.Object && root.TryGetProperty("$type", out JsonElement tn))
                        type = Serializer.FindType(tn.GetString()) ?? type;
                    if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
                        asset = Prefab(root, Path.GetFileName(path));
                    else if (type == typeof(Object) || type.IsAbstract || !typeof(ScriptableObject).IsAssignableFrom(type))
                    {
                        if (!typeof(ScriptableObject).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null && !typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
                            asset = (Object)Activator.CreateInstance(type);
                        else
                            asset = new TextAsset(Encoding.UTF8.GetBytes(root.GetRawText()));
                    }
                    else
                    {
                        // Unity sends Awake and OnEnable once the asset's fields are loaded.
                        JsonElement data = root;
                        asset = ScriptableObject.CreateInstance(type, 0, so =>
                        {
                            so.name = Path.GetFileName(path);
                            cache[path] = so;
                            JsonUtility.Read(data, so);
                        });
                    }
                    asset.name = Path.GetFileName(path);
                    cache[path] = asset;
                    if (!(asset is TextAsset) && !(asset is ScriptableObject) && !(asset is GameObject)) JsonUtility.Read(root, asset);
                }
            }
            asset.name = Path.GetFileName(path);
            cache[path] = asset;
            return As(asset, systemTypeInstance);
        }

        // A prefab asset is a GameObject; asked for a component type, Unity gives that component of its root.
        private static Object As(Object asset, Type type)
        {
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        // A prefab: {"children": [{"name": "...", ...}], "components": [{"$type": "...", <serialized fields>}]}; "active": false leaves an object inactive.
        // A component's reference "./A/B" names an object of the prefab by its path from the root.
        [ThreadStatic] private static GameObject prefabRoot;

        private static GameObject Prefab(JsonElement e, string name)
        {
            if (e.TryGetProperty("name", out JsonElement n)) name = n.GetString();
            var go = new GameObject(name, true);
            if (e.TryGetProperty("active", out JsonElement active)) go.activeSelfValue = active.GetBoolean();
            GameObject outer = prefabRoot;
            prefabRoot = outer ?? go;
            try
            {
                if (e.TryGetProperty("children", out JsonElement children))
                    foreach (JsonElement c in children.EnumerateArray())
                        Prefab(c, "GameObject").transform.SetParentRaw(go.transform);
                // As in Unity, a component whose script is missing is left out.
                if (e.TryGetProperty("components", out JsonElement components))
                    foreach (JsonElement c in components.EnumerateArray())
                        if (Serializer.FindType(c.GetProperty("$type").GetString()) is Type type)
                            JsonUtility.Read(c, go.AddComponent(type));
            }
            finally { prefabRoot = outer; }
            return go;
        }

        internal static Object LoadReference(string path, Type type)
        {
            if (prefabRoot == null || !path.StartsWith("./")) return Load(path, type);
            Transform found = prefabRoot.transform.Find(path.Substring(2));
            if (found == null) return null;
            return typeof(Component).IsAssignableFrom(type) ? found.GetComponent(type) : found.gameObject;
        }

        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }

        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var result = new List<Object>();
            var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (string dir in Folders)
            {
                string folder = Path.Combine(dir, path);
                if (!Directory.Exists(folder)) continue;
                foreach (string f in Directory.GetFiles(folder, "*", SearchOption.AllDirectories).OrderBy(x => x, StringComparer.Ordinal))
                {
                    string rel = Path.GetRelativePath(dir, f).Replace('\\', '/');
                    rel = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
                    if (!seen.Add(rel)) continue;
                    Object o = Load(rel, systemTypeInstance);
                    if (o != null) result.Add(o);
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// This stub's UnloadAsset does nothing and the asset stays in the path cache, whereas
        /// Unity's Resources.UnloadAsset frees the asset's loaded data from memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }

        /// <summary>
        /// This stub unloads nothing and returns an operation that is already done, whereas Unity's
        /// UnloadUnusedAssets frees assets that nothing references anymore and finishes later.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object { return FindObjectsOfTypeAll(typeof(T)).Cast<T>().ToArray(); }

        public static Object[] FindObjectsOfTypeAll(Type type) { return PlayerLoop.AllObjects().Where(type.IsInstanceOfType).ToArray(); }

        internal static void Reset() { cache.Clear(); }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; } = true;
        public override bool keepWaiting { get { return !isDone; } }
        /// <summary>
        /// Progress in this stub is only ever 0 or 1, whereas Unity's asynchronous operations
        /// report values in between while they run.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        public event Action<AsyncOperation> completed;
        internal void Complete() { isDone = true; completed?.Invoke(this); }
    }

    public static class JsonUtility
    {
        // Hook for stand-in or start code: turns a JSON string into a value of a non-string field type (e.g. enum items).
        public static Func<Type, string, object> ConvertString;

        public static string ToJson(object obj) { return ToJson(obj, false); }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            using (var stream = new MemoryStream())
            {
                using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                    WriteObject(w, obj, 0);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            object target = Serializer.New(type);
            using (JsonDocument doc = Parse(json)) target = Read(doc.RootElement, target);
            if (!type.IsValueType) Serializer.Fill(target, null, 0, 0, false);
            return target;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json) || objectToOverwrite == null) return;
            using (JsonDocument doc = Parse(json)) Read(doc.RootElement, objectToOverwrite);
        }

        private static JsonDocument Parse(string json)
        {
            return JsonDocument.Parse(json, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true });
        }

        internal static object Read(JsonElement e, object target)
        {
            if (e.ValueKind != JsonValueKind.Object) return target;
            FieldInfo[] fields = Serializer.SerializedFields(target.GetType());
            foreach (JsonProperty p in e.EnumerateObject())
            {
                if (p.Name == "$type") continue;
                FieldInfo f = fields.FirstOrDefault(x => x.Name == p.Name)
                    ?? fields.FirstOrDefault(x => x.GetCustomAttributes(typeof(UnityEngine.Serialization.FormerlySerializedAsAttribute), false)
                        .Cast<UnityEngine.Serialization.FormerlySerializedAsAttribute>().Any(a => a.oldName == p.Name));
                if (f == null) continue;
                f.SetValue(target, ReadValue(p.Value, f.FieldType, f.GetValue(target)));
            }
            return target;
        }

        private static object ReadValue(JsonElement e, Type t, object existing)
        {
            Type nullable = Nullable.GetUnderlyingType(t);
            if (e.ValueKind == JsonValueKind.Null) return t.IsValueType && nullable == null ? Activator.CreateInstance(t) : null;
            if (nullable != null) t = nullable;
            if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (t.IsEnum)
            {
                if (e.ValueKind == JsonValueKind.String) return Enum.Parse(t, e.GetString(), true);
                return Enum.ToObject(t, e.GetInt64());
            }
            if (t == typeof(bool)) return e.ValueKind == JsonValueKind.String ? bool.Parse(e.GetString()) : e.ValueKind == JsonValueKind.True || (e.ValueKind == JsonValueKind.Number && e.GetDouble() != 0);
            if (t.IsPrimitive || t == typeof(decimal))
            {
                string raw = e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
                if (t == typeof(char)) return raw.Length > 0 ? raw[0] : '\0';
                return Convert.ChangeType(double.Parse(raw, CultureInfo.InvariantCulture), t, CultureInfo.InvariantCulture);
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                if (e.ValueKind == JsonValueKind.String) return Resources.LoadReference(e.GetString(), t);
                if (e.ValueKind == JsonValueKind.Object && e.TryGetProperty("instanceID", out JsonElement id))
                {
                    Object o = PlayerLoop.FindById(id.GetInt32());
                    return t.IsInstanceOfType(o) ? o : null;
                }
                if (e.ValueKind == JsonValueKind.Object && existing is Object current && !Object.IsNull(current))
                    return Read(e, current);
                return existing;
            }
            if (e.ValueKind == JsonValueKind.String && ConvertString != null) return ConvertString(t, e.GetString());
            if (t.IsArray)
            {
                Type et = t.GetElementType();
                var items = e.EnumerateArray().Select(x => ReadValue(x, et, null)).ToArray();
                Array arr = Array.CreateInstance(et, items.Length);
                for (int i = 0; i < items.Length; i++) arr.SetValue(items[i], i);
                return arr;
            }
            if (Serializer.IsListType(t))
            {
                Type et = t.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(t);
                foreach (JsonElement x in e.EnumerateArray()) list.Add(ReadValue(x, et, null));
                return list;
            }
            if (e.ValueKind != JsonValueKind.Object) return existing;
            Type actual = t;
            // A "$type" property in the JSON picks the concrete type to build here, whereas
            // Unity's JsonUtility does not read such a property and always uses the field's
            // declared type.
            if (e.TryGetProperty("$type", out JsonElement tn)) actual = Serializer.FindType(tn.GetString()) ?? t;
            object target = existing != null && existing.GetType() == actual ? existing : null;
            if (target == null)
            {
                if (actual.IsAbstract || actual.IsInterface) return existing;
                target = Serializer.New(actual);
                if (!actual.IsValueType) Serializer.Fill(target, null, 0, 0, false);
            }
            return Read(e, target);
        }

        private static void WriteObject(Utf8JsonWriter w, object obj, int depth)
        {
            w.WriteStartObject();
            foreach (FieldInfo f in Serializer.SerializedFields(obj.GetType()))
            {
                w.WritePropertyName(f.Name);
                WriteValue(w, f.GetValue(obj), depth + 1);
            }
            w.WriteEndObject();
        }

        private static void WriteValue(Utf8JsonWriter w, object v, int depth)
        {
            switch (v)
            {
                case null: w.WriteNullValue(); return;
                case string s: w.WriteStringValue(s); return;
                case bool b: w.WriteBooleanValue(b); return;
                case Enum en: w.WriteNumberValue(Convert.ToInt64(en)); return;
                case float f: w.WriteNumberValue(f); return;
                case double d: w.WriteNumberValue(d); return;
                case decimal m: w.WriteNumberValue(m); return;
                case char c: w.WriteStringValue(c.ToString()); return;
                case ulong ul: w.WriteNumberValue(ul); return;
                case Object o: w.WriteStartObject(); w.WriteNumber("instanceID", Object.IsNull(o) ? 0 : o.GetInstanceID()); w.WriteEndObject(); return;
            }
            Type t = v.GetType();
            if (t.IsPrimitive) { w.WriteNumberValue(Convert.ToInt64(v)); return; }
            if (v is IList list && (t.IsArray || Serializer.IsListType(t)))
            {
                w.WriteStartArray();
                foreach (object x in list) WriteValue(w, x, depth + 1);
                w.WriteEndArray();
                return;
            }
            if (depth > 10) { w.WriteNullValue(); return; }
            WriteObject(w, v, depth);
        }
    }
}
