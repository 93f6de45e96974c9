using FullSerializer;

namespace Pelsara.Framework.External
{
    /// <summary>
    /// JSON text to and from objects, through FullSerializer.
    /// </summary>
    public static class JsonWrapper
    {
        private static readonly fsSerializer serializer = new fsSerializer();

        /// <summary>
        /// Returns false, leaving value unset, when the text is empty or not JSON of a T.
        /// </summary>
        public static bool FromJson<T>(string json, ref T value)
        {
            fsData data;
            if (string.IsNullOrEmpty(json) || fsJsonParser.Parse(json, out data).Failed)
            {
                return false;
            }

            T result = value;
            if (serializer.TryDeserialize(data, ref result).Failed)
            {
                return false;
            }

            value = result;
            return true;
        }

        public static string ToJson<T>(T value, bool pretty = false)
        {
            fsData data;
            serializer.TrySerialize(typeof(T), value, out data);
            return pretty ? fsJsonPrinter.PrettyJson(data) : fsJsonPrinter.CompressedJson(data);
        }
    }

    public static class JsonWrapperExt
    {
        public static bool FromJson<T>(string json, ref T value)
        {
            return JsonWrapper.FromJson(json, ref value);
        }
    }
}
