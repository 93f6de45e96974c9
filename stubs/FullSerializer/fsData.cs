// Stand-in for FullSerializer's fsData: one JSON value (null, bool, number, string, list or dictionary).
using System.Collections.Generic;

namespace FullSerializer
{
    /// <summary>
    /// Wraps one JSON value in a single object field, tells its kind from that field's runtime
    /// type, and casts it in each As accessor.
    /// </summary>
    public enum fsDataType
    {
        Array,
        Object,
        Double,
        Int64,
        Boolean,
        String,
        Null
    }

    public sealed class fsData
    {
        public static readonly fsData Null = new fsData();

        private readonly object value;

        public fsData() { }
        public fsData(bool boolean) { value = boolean; }
        public fsData(double f) { value = f; }
        public fsData(long i) { value = i; }
        public fsData(string str) { value = str; }
        public fsData(Dictionary<string, fsData> dict) { value = dict; }
        public fsData(List<fsData> list) { value = list; }

        public static fsData CreateDictionary()
        {
            return new fsData(new Dictionary<string, fsData>());
        }

        public static fsData CreateList()
        {
            return new fsData(new List<fsData>());
        }

        public fsDataType Type
        {
            get
            {
                if (value == null) return fsDataType.Null;
                if (value is bool) return fsDataType.Boolean;
                if (value is double) return fsDataType.Double;
                if (value is long) return fsDataType.Int64;
                if (value is string) return fsDataType.String;
                if (value is List<fsData>) return fsDataType.Array;
                return fsDataType.Object;
            }
        }

        public bool IsNull { get { return value == null; } }
        public bool IsBool { get { return value is bool; } }
        public bool IsDouble { get { return value is double; } }
        public bool IsInt64 { get { return value is long; } }
        public bool IsString { get { return value is string; } }
        public bool IsList { get { return value is List<fsData>; } }
        public bool IsDictionary { get { return value is Dictionary<string, fsData>; } }

        public bool AsBool { get { return (bool)value; } }
        /// <summary>
        /// This reads across the two number kinds here, where FullSerializer's fsData throws when
        /// the stored kind differs.
        /// </summary>
        public double AsDouble { get { return value is long ? (long)value : (double)value; } }
        public long AsInt64 { get { return value is double ? (long)(double)value : (long)value; } }
        public string AsString { get { return (string)value; } }
        public List<fsData> AsList { get { return (List<fsData>)value; } }
        public Dictionary<string, fsData> AsDictionary { get { return (Dictionary<string, fsData>)value; } }

        public override string ToString()
        {
            return fsJsonPrinter.CompressedJson(this);
        }
    }
}
