// Stand-in for FullSerializer's fsSerializer: fills objects from fsData by field name and writes them back, using converters.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace FullSerializer
{
    /// <summary>
    /// Reads fsData into an object. It tries a converter first: the one named by the type's
    /// fsObject attribute, cached per type, or else the most recently added converter that claims
    /// the type. Next come the built-in cases for strings, dates, bools, enums, numbers, arrays,
    /// dictionaries and lists. Anything else is read through its public members, matched by name.
    /// Writing goes through the same steps, and failures of nested reads are merged into the
    /// returned result.
    /// </summary>
    public class fsSerializer
    {
        private readonly List<fsConverter> converters = new List<fsConverter>();
        private readonly Dictionary<Type, fsBaseConverter> directConverters = new Dictionary<Type, fsBaseConverter>();

        public void AddConverter(fsBaseConverter converter)
        {
            converter.Serializer = this;
            // A converter that is not an fsConverter is given this serializer but never kept here,
            // unlike FullSerializer, which registers a direct converter under its model type.
            var processor = converter as fsConverter;
            if (processor != null)
                converters.Insert(0, processor);
        }

        public fsResult TryDeserialize<T>(fsData data, ref T instance)
        {
            object boxed = instance;
            var result = TryDeserialize(data, typeof(T), ref boxed);
            if (result.Succeeded)
                instance = (T)boxed;
            return result;
        }

        public fsResult TryDeserialize(fsData data, Type storageType, ref object result)
        {
            fsData typeName, content;
            if (data.IsDictionary && data.AsDictionary.TryGetValue("$type", out typeName))
            {
                var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName.AsString)).FirstOrDefault(t => t != null);
                if (type != null && storageType.IsAssignableFrom(type))
                    storageType = type;
                if (data.AsDictionary.TryGetValue("$content", out content))
                    data = content;
            }
            var converter = GetConverter(storageType);
            if (converter != null)
            {
                if (data.IsNull)
                {
                    result = null;
                    return fsResult.Success;
                }
                if (result == null)
                    result = converter.CreateInstance(data, storageType);
                return converter.TryDeserialize(data, ref result, storageType);
            }

            var underlying = Nullable.GetUnderlyingType(storageType);
            if (data.IsNull)
            {
                result = storageType.IsValueType && underlying == null ? Activator.CreateInstance(storageType) : null;
                return fsResult.Success;
            }
            if (underlying != null)
                storageType = underlying;

            if (storageType == typeof(object))
            {
                result = ToPlain(data);
                return fsResult.Success;
            }
            if (storageType == typeof(string))
            {
                if (!data.IsString)
                    return Mismatch(data, storageType);
                result = data.AsString;
                return fsResult.Success;
            }
            if (storageType == typeof(DateTime))
            {
                DateTime date;
                if (!data.IsString || !DateTime.TryParse(data.AsString, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out date))
                    return Mismatch(data, storageType);
                result = date;
                return fsResult.Success;
            }
            if (storageType == typeof(bool))
            {
                if (!data.IsBool)
                    return Mismatch(data, storageType);
                result = data.AsBool;
                return fsResult.Success;
            }
            if (storageType.IsEnum)
            {
                if (data.IsString)
                {
                    if (!Enum.TryParse(storageType, data.AsString, out result))
                        return Mismatch(data, storageType);
                }
                else if (data.IsInt64 || data.IsDouble)
                    result = Enum.ToObject(storageType, data.AsInt64);
                else
                    return Mismatch(data, storageType);
                return fsResult.Success;
            }
            if (storageType.IsPrimitive || storageType == typeof(decimal))
            {
                if (!data.IsInt64 && !data.IsDouble)
                    return Mismatch(data, storageType);
                result = Convert.ChangeType(data.IsInt64 ? (object)data.AsInt64 : data.AsDouble, storageType, CultureInfo.InvariantCulture);
                return fsResult.Success;
            }
            if (storageType.IsArray)
            {
                if (!data.IsList)
                    return Mismatch(data, storageType);
                var elementType = storageType.GetElementType();
                var array = Array.CreateInstance(elementType, data.AsList.Count);
                var all = fsResult.Success;
                for (int i = 0; i < array.Length; i++)
                {
                    object item = null;
                    all += TryDeserialize(data.AsList[i], elementType, ref item);
                    array.SetValue(item, i);
                }
                result = array;
                return all;
            }
            var dictionaryType = GetGeneric(storageType, typeof(IDictionary<,>));
            if (dictionaryType != null)
            {
                if (!data.IsDictionary)
                    return Mismatch(data, storageType);
                var types = dictionaryType.GetGenericArguments();
                var dict = (IDictionary)(result ?? CreateObject(storageType));
                dict.Clear();
                var all = fsResult.Success;
                foreach (var pair in data.AsDictionary)
                {
                    object item = null;
                    all += TryDeserialize(pair.Value, types[1], ref item);
                    object key = types[0] == typeof(string) ? pair.Key
                        : types[0].IsEnum ? Enum.Parse(types[0], pair.Key)
                        : Convert.ChangeType(pair.Key, types[0], CultureInfo.InvariantCulture);
                    dict[key] = item;
                }
                result = dict;
                return all;
            }
            var listType = GetGeneric(storageType, typeof(IList<>));
            if (listType != null)
            {
                if (!data.IsList)
                    return Mismatch(data, storageType);
                var elementType = listType.GetGenericArguments()[0];
                var list = (IList)(result ?? CreateObject(storageType));
                list.Clear();
                var all = fsResult.Success;
                foreach (var element in data.AsList)
                {
                    object item = null;
                    all += TryDeserialize(element, elementType, ref item);
                    list.Add(item);
                }
                result = list;
                return all;
            }

            if (!data.IsDictionary)
                return Mismatch(data, storageType);
            if (result == null)
                result = CreateObject(storageType);
            var fields = fsResult.Success;
            foreach (var member in Members(storageType))
            {
                fsData memberData;
                if (!data.AsDictionary.TryGetValue(member.Name, out memberData))
                    continue;
                var field = member as FieldInfo;
                var property = member as PropertyInfo;
                object value = field != null ? field.GetValue(result) : property.GetValue(result);
                var memberType = field != null ? field.FieldType : property.PropertyType;
                fields += TryDeserialize(memberData, memberType, ref value);
                if (field != null)
                    field.SetValue(result, value);
                else
                    property.SetValue(result, value);
            }
            return fields;
        }

        public fsResult TrySerialize(Type storageType, object instance, out fsData data)
        {
            data = fsData.Null;
            if (instance == null)
                return fsResult.Success;
            var converter = GetConverter(instance.GetType());
            if (converter != null)
                return converter.TrySerialize(instance, out data, storageType);

            if (instance is string) data = new fsData((string)instance);
            else if (instance is bool) data = new fsData((bool)instance);
            else if (instance is Enum) data = new fsData(instance.ToString());
            else if (instance is DateTime) data = new fsData(((DateTime)instance).ToString("o", CultureInfo.InvariantCulture));
            else if (instance is float || instance is double || instance is decimal) data = new fsData(Convert.ToDouble(instance, CultureInfo.InvariantCulture));
            else if (instance.GetType().IsPrimitive) data = new fsData(Convert.ToInt64(instance, CultureInfo.InvariantCulture));
            else if (instance is IDictionary)
            {
                data = fsData.CreateDictionary();
                var dict = (IDictionary)instance;
                var dictionaryType = GetGeneric(instance.GetType(), typeof(IDictionary<,>));
                foreach (DictionaryEntry entry in dict)
                {
                    fsData item;
                    TrySerialize(dictionaryType != null ? dictionaryType.GetGenericArguments()[1] : typeof(object), entry.Value, out item);
                    data.AsDictionary[Convert.ToString(entry.Key, CultureInfo.InvariantCulture)] = item;
                }
            }
            else if (instance is IEnumerable)
            {
                data = fsData.CreateList();
                var listType = GetGeneric(instance.GetType(), typeof(IEnumerable<>));
                foreach (var element in (IEnumerable)instance)
                {
                    fsData item;
                    TrySerialize(listType != null ? listType.GetGenericArguments()[0] : typeof(object), element, out item);
                    data.AsList.Add(item);
                }
            }
            else
            {
                data = fsData.CreateDictionary();
                foreach (var member in Members(instance.GetType()))
                {
                    var field = member as FieldInfo;
                    object value = field != null ? field.GetValue(instance) : ((PropertyInfo)member).GetValue(instance);
                    fsData item;
                    TrySerialize(field != null ? field.FieldType : ((PropertyInfo)member).PropertyType, value, out item);
                    data.AsDictionary[member.Name] = item;
                }
            }
            // $type is written only when the storage type is object, unlike FullSerializer, which
            // writes it whenever the instance's type differs from the storage type.
            if (storageType == typeof(object))
            {
                if (!data.IsDictionary)
                    data = new fsData(new Dictionary<string, fsData> { { "$content", data } });
                data.AsDictionary["$type"] = new fsData(instance.GetType().FullName);
            }
            return fsResult.Success;
        }

        /// <summary>
        /// A type's own fsObject converter comes first, then the added converters that claim it.
        /// </summary>
        private fsBaseConverter GetConverter(Type type)
        {
            fsBaseConverter converter;
            if (!directConverters.TryGetValue(type, out converter))
            {
                var attribute = (fsObjectAttribute)Attribute.GetCustomAttribute(type, typeof(fsObjectAttribute));
                if (attribute != null && attribute.Converter != null)
                {
                    converter = (fsBaseConverter)Activator.CreateInstance(attribute.Converter);
                    converter.Serializer = this;
                }
                directConverters[type] = converter;
            }
            return converter ?? converters.FirstOrDefault(c => c.CanProcess(type));
        }

        /// <summary>
        /// Public instance fields not marked NonSerialized, and public properties with both accessors.
        /// </summary>
        private static IEnumerable<MemberInfo> Members(Type type)
        {
            foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
                if ((field.Attributes & FieldAttributes.NotSerialized) == 0 && !field.IsInitOnly)
                    yield return field;
            foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0)
                    yield return property;
        }

        internal static object CreateObject(Type type)
        {
            if (type.IsInterface)
            {
                var generic = type.IsGenericType ? type.GetGenericTypeDefinition() : null;
                if (generic == typeof(IDictionary<,>))
                    type = typeof(Dictionary<,>).MakeGenericType(type.GetGenericArguments());
                else if (generic == typeof(IList<>))
                    type = typeof(List<>).MakeGenericType(type.GetGenericArguments());
            }
            if (type.IsValueType || type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(type, true);
            return RuntimeHelpers.GetUninitializedObject(type);
        }

        private static Type GetGeneric(Type type, Type definition)
        {
            if (type.IsGenericType && type.GetGenericTypeDefinition() == definition)
                return type;
            return type.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == definition);
        }

        private static object ToPlain(fsData data)
        {
            switch (data.Type)
            {
                case fsDataType.Array: return data.AsList.Select(ToPlain).ToList();
                case fsDataType.Object: return data.AsDictionary.ToDictionary(p => p.Key, p => ToPlain(p.Value));
                case fsDataType.Double: return data.AsDouble;
                case fsDataType.Int64: return data.AsInt64;
                case fsDataType.Boolean: return data.AsBool;
                case fsDataType.String: return data.AsString;
                default: return null;
            }
        }

        private static fsResult Mismatch(fsData data, Type type)
        {
            return fsResult.Fail(string.Format("Cannot read {0} as {1}", data.Type, type.Name));
        }
    }
}
