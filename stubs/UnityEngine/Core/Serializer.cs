// Stands in for Unity's serializer: which fields are serialized, filling fresh objects, and Instantiate's deep copy.
// Fields declared in this assembly (stand-ins) are all serialized except [NonSerialized] ones, and get no placeholders.
using System;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Serializer
    {
        public const int PlaceholderDepth = 3;
        private const int ClassDepth = 8;
        private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();

        public static FieldInfo[] SerializedFields(Type type)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(type, out FieldInfo[] cached)) return cached;
                var list = new List<FieldInfo>();
                var chain = new List<Type>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType) chain.Insert(0, t);
                foreach (Type t in chain)
                {
                    bool engine = t.Assembly == typeof(Object).Assembly;
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || f.IsNotSerialized) continue;
                        if (!engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                        if (!engine && typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                        list.Add(f);
                    }
                }
                return fieldCache[type] = list.ToArray();
            }
        }

        public static Type FindType(string fullName)
        {
            lock (typeCache)
            {
                if (typeCache.TryGetValue(fullName, out Type t)) return t;
                t = Type.GetType(fullName);
                if (t == null)
                    foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                        if ((t = a.GetType(fullName)) != null) break;
                if (t == null)
                    foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        Type[] types;
                        try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
                        if ((t = types.FirstOrDefault(x => x.Name == fullName)) != null) break;
                    }
                return typeCache[fullName] = t;
            }
        }

        internal static bool IsEnumItem(Type t)
        {
            for (; t != null; t = t.BaseType) if (t.Name == "EnumItem") return true;
            return false;
        }

        internal static bool IsListType(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        internal static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && t.IsSerializable && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
                && t != typeof(string) && !t.IsArray && !t.IsGenericTypeDefinition
                && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        // Leave a fresh object as Unity's deserializer would: serialized strings, arrays, lists and
        // [Serializable] classes non-null, null object references filled with placeholders.
        public static void Fill(object target, GameObject owner, int depth) { Fill(target, owner, depth, 0, true); }

        internal static void Fill(object target, GameObject owner, int depth, int classDepth, bool placeholders)
        {
            if (target == null || classDepth > ClassDepth) return;
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                Type ft = f.FieldType;
                object value = f.GetValue(target);
                if (value == null || (value is Object o && o.destroyed))
                {
                    bool engineField = f.DeclaringType.Assembly == typeof(Object).Assembly;
                    object made = MakeDefault(ft, f.Name, owner, depth, classDepth, placeholders && !engineField);
                    if (made != null) f.SetValue(target, made);
                }
                else if (!ft.IsValueType && IsSerializableClass(value.GetType()) && !(value is Object))
                    Fill(value, owner, depth, classDepth + 1, placeholders);
            }
        }

        // Unity's serializer builds a class that has no parameterless constructor without running one.
        internal static object New(Type t)
        {
            return t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
        }

        private static object MakeDefault(Type ft, string fieldName, GameObject owner, int depth, int classDepth, bool placeholders)
        {
            if (ft == typeof(string)) return string.Empty;
            if (ft.IsArray) return ft.GetArrayRank() == 1 ? Array.CreateInstance(ft.GetElementType(), 0) : null;
            if (IsListType(ft)) return Activator.CreateInstance(ft);
            if (IsEnumItem(ft) || ft.IsAbstract || ft.IsInterface) return null;
            if (typeof(Object).IsAssignableFrom(ft))
                return placeholders ? Placeholder(ft, fieldName, owner, depth) : null;
            if (IsSerializableClass(ft))
            {
                object v = New(ft);
                Fill(v, owner, depth, classDepth + 1, placeholders);
                return v;
            }
            return null;
        }

        private static Object Placeholder(Type ft, string fieldName, GameObject owner, int depth)
        {
            if (depth >= PlaceholderDepth) return null;
            if (ft == typeof(Object)) return null;
            if (typeof(ScriptableObject).IsAssignableFrom(ft))
            {
                ScriptableObject so = ScriptableObject.CreateInstance(ft, depth + 1);
                if (so != null) so.name = fieldName;
                return so;
            }
            bool isComponent = typeof(Component).IsAssignableFrom(ft);
            if (isComponent || ft == typeof(GameObject))
            {
                // In a prefab asset, its own object named after the field is the one referred to.
                Transform named = owner != null && owner.isPrefab ? owner.transform.Find(fieldName) : null;
                if (named != null) return isComponent ? named.GetComponent(ft) : named.gameObject;
                GameObject go = new GameObject(fieldName, owner == null || owner.isPrefab);
                if (owner != null)
                {
                    if (owner.transform is RectTransform) go.transform.ReplaceWith(new RectTransform());
                    go.transform.SetParentRaw(owner.transform);
                }
                if (!isComponent) return go;
                return go.AddComponentAt(ft, depth + 1);
            }
            if (ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
            var asset = (Object)Activator.CreateInstance(ft, true);
            asset.name = fieldName;
            return asset;
        }

        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                var map0 = new Dictionary<Object, Object>();
                Object copy;
                if (original is ScriptableObject)
                {
                    copy = (Object)Activator.CreateInstance(original.GetType(), true);
                    map0[original] = copy;
                    CopyFields(original, copy, map0);
                }
                else
                {
                    // This stub clones other assets with a shallow memberwise copy, so their
                    // reference-type fields, such as arrays and lists, stay shared with the
                    // original; Unity's Instantiate gives an independent copy.
                    copy = (Object)CloneMemberwise(original);
                    copy.instanceId = PlayerLoop.Register(copy);
                }
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(source, map);
            foreach (var pair in map.ToArray())
                if (!(pair.Key is GameObject) && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
            clone.name = source.name + "(Clone)";
            Transform ct = clone.transform;
            if (parent != null) ct.SetParentRaw(parent);
            if (position.HasValue) { ct.position = position.Value; ct.rotation = rotation.Value; }
            else if (parent == null || worldStays)
            {
                ct.position = source.transform.position;
                ct.rotation = source.transform.rotation;
            }
            if (clone.activeInHierarchy) PlayerLoop.ActivationChanged(clone, true);
            return original is GameObject ? clone : map[original];
        }

        private static object CloneMemberwise(object o)
        {
            MethodInfo mc = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
            return mc.Invoke(o, null);
        }

        private static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, false);
            go.activeSelfValue = src.activeSelfValue;
            go.layer = src.layer;
            go.tag = src.tag;
            map[src] = go;
            if (src.transform is RectTransform && !(go.transform is RectTransform)) go.transform.ReplaceWith(new RectTransform());
            CopyFields(src.transform, go.transform, map);
            map[src.transform] = go.transform;
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                PlayerLoop.constructingOwner = go;
                Component copy;
                try { copy = (Component)Activator.CreateInstance(c.GetType(), true); }
                finally { PlayerLoop.constructingOwner = null; }
                copy.gameObjectRef = go;
                if (c is Behaviour b) ((Behaviour)copy).enabledValue = b.enabledValue;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.children)
            {
                GameObject cc = CloneTree(child.gameObjectRef, map);
                cc.transform.SetParentRaw(go.transform);
            }
            return go;
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
            {
                object v = f.GetValue(from);
                if (TryCopyValue(v, f.FieldType, map, out object copy, 0)) f.SetValue(to, copy);
            }
        }

        private static bool TryCopyValue(object v, Type declared, Dictionary<Object, Object> map, out object copy, int depth)
        {
            copy = null;
            if (v == null) return !declared.IsValueType;
            if (v is Object o)
            {
                copy = map.TryGetValue(o, out Object mapped) ? mapped : o;
                return true;
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) { copy = v; return true; }
            if (t.IsValueType)
            {
                if (t.Namespace != null && t.Namespace.StartsWith("System")) { copy = v; return true; }
                object boxed = v;
                foreach (FieldInfo f in SerializedFields(t))
                    if (TryCopyValue(f.GetValue(v), f.FieldType, map, out object fc, depth + 1)) f.SetValue(boxed, fc);
                copy = boxed;
                return true;
            }
            if (depth > ClassDepth) return false;
            if (t.IsArray && t.GetArrayRank() == 1)
            {
                var src = (Array)v;
                Type et = t.GetElementType();
                Array arr = Array.CreateInstance(et, src.Length);
                for (int i = 0; i < src.Length; i++)
                    if (TryCopyValue(src.GetValue(i), et, map, out object ec, depth + 1)) arr.SetValue(ec, i);
                copy = arr;
                return true;
            }
            if (IsListType(t))
            {
                var list = (IList)Activator.CreateInstance(t);
                Type et = t.GetGenericArguments()[0];
                foreach (object e in (IList)v)
                    list.Add(TryCopyValue(e, et, map, out object ec, depth + 1) ? ec : null);
                copy = list;
                return true;
            }
            if (IsSerializableClass(t))
            {
                object c = New(t);
                foreach (FieldInfo f in SerializedFields(t))
                    if (TryCopyValue(f.GetValue(v), f.FieldType, map, out object fc, depth + 1)) f.SetValue(c, fc);
                copy = c;
                return true;
            }
            return false;
        }
    }
}
