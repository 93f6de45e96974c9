// Stand-in for FullSerializer's converter bases and the fsObject attribute that names a type's converter.
using System;
using System.Collections.Generic;

namespace FullSerializer
{
    /// <summary>
    /// Gives converters a base with key and member lookups that report failure through fsResult. It
    /// also gives a direct converter that casts the instance to TModel and reads or writes it
    /// through a dictionary.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface)]
    public sealed class fsObjectAttribute : Attribute
    {
        public Type Converter;
    }

    public abstract class fsBaseConverter
    {
        public fsSerializer Serializer;

        public virtual object CreateInstance(fsData data, Type storageType)
        {
            return fsSerializer.CreateObject(storageType);
        }

        /// <summary>
        /// This always gives true here; FullSerializer asks for cycle support only for classes and
        /// interfaces other than string, and for inheritance support only for unsealed types.
        /// </summary>
        public virtual bool RequestCycleSupport(Type storageType)
        {
            return true;
        }

        public virtual bool RequestInheritanceSupport(Type storageType)
        {
            return true;
        }

        public abstract fsResult TrySerialize(object instance, out fsData serialized, Type storageType);

        public abstract fsResult TryDeserialize(fsData data, ref object instance, Type storageType);

        protected fsResult CheckKey(fsData data, string key, out fsData subitem)
        {
            if (!data.IsDictionary)
            {
                subitem = null;
                return fsResult.Fail("Expected an object with the key " + key);
            }
            return CheckKey(data.AsDictionary, key, out subitem);
        }

        protected fsResult CheckKey(Dictionary<string, fsData> data, string key, out fsData subitem)
        {
            if (!data.TryGetValue(key, out subitem))
                return fsResult.Fail("Missing key " + key);
            return fsResult.Success;
        }

        protected fsResult DeserializeMember<T>(Dictionary<string, fsData> data, string name, out T value)
        {
            value = default(T);
            fsData memberData;
            if (!data.TryGetValue(name, out memberData))
                return fsResult.Fail("Missing key " + name);
            object instance = value;
            var result = Serializer.TryDeserialize(memberData, typeof(T), ref instance);
            if (result.Succeeded)
                value = (T)instance;
            return result;
        }
    }

    /// <summary>
    /// A converter that the serializer asks, type by type, whether it handles a type.
    /// </summary>
    public abstract class fsConverter : fsBaseConverter
    {
        public abstract bool CanProcess(Type type);
    }

    /// <summary>
    /// A converter named by a type's fsObject attribute, reading and writing it as a dictionary.
    /// </summary>
    public abstract class fsDirectConverter<TModel> : fsBaseConverter
    {
        public override fsResult TrySerialize(object instance, out fsData serialized, Type storageType)
        {
            var dict = new Dictionary<string, fsData>();
            var result = DoSerialize((TModel)instance, dict);
            serialized = new fsData(dict);
            return result;
        }

        public override fsResult TryDeserialize(fsData data, ref object instance, Type storageType)
        {
            if (!data.IsDictionary)
                return fsResult.Fail(typeof(TModel).Name + " expects an object, not " + data.Type);
            var model = (TModel)instance;
            var result = DoDeserialize(data.AsDictionary, ref model);
            instance = model;
            return result;
        }

        protected abstract fsResult DoSerialize(TModel model, Dictionary<string, fsData> serialized);

        protected abstract fsResult DoDeserialize(Dictionary<string, fsData> data, ref TModel model);
    }
}
