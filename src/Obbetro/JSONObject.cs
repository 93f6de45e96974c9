/*
 * Holds a JSON value as one mutable node whose type decides which fields mean anything: str, n, b,
 * or the paired keys and list. Text comes in through the string constructor, which runs a
 * recursive descent (Parse, ParseString, Next, Expect, SkipSpace) over one shared position index
 * and then copies the parsed root into itself. Text goes out through ToString, which walks the
 * tree with Print and Quote. Fields are built with AddField and SetField, and read with GetField
 * or the indexer, which both find the first field of a name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Obbetro
{
    /// <summary>
    /// A JSON tree. An OBJECT keeps its field names in keys and their values, in the same order,
    /// in list; an ARRAY keeps its items in list. A new JSONObject() is an empty OBJECT.
    /// </summary>
    public class JSONObject
    {
        public enum Type
        {
            NULL,
            STRING,
            NUMBER,
            OBJECT,
            ARRAY,
            BOOL
        }

        /// <summary>
        /// Starts as OBJECT, so any constructor that does not set type, and any node built field by
        /// field, is an object.
        /// </summary>
        public Type type = Type.OBJECT;
        /// <summary>
        /// Holds the items of an ARRAY, or the field values of an OBJECT where list[i] belongs to
        /// keys[i]; printing and lookups rely on the two lists staying the same length.
        /// </summary>
        public List<JSONObject> list = new List<JSONObject>();
        public List<string> keys = new List<string>();
        public string str;
        public double n;
        public bool b;

        public JSONObject()
        {
        }

        /// <summary>
        /// Parses JSON text and throws FormatException on bad text. Null or blank text gives NULL.
        /// </summary>
        public JSONObject(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                type = Type.NULL;
                return;
            }
            int pos = 0;
            // Parse builds a separate root node; its lists are taken over rather than copied,
            // since nothing else keeps that node.
            CopyFrom(Parse(json, ref pos));
            // Only whitespace may follow the value: "1 2" parses 1, stops at index 2 and throws.
            SkipSpace(json, ref pos);
            if (pos != json.Length)
            {
                throw new FormatException("Unexpected text at " + pos);
            }
        }

        public JSONObject(Dictionary<string, JSONObject> dictionary)
        {
            // Fields follow the dictionary's enumeration order, and AddField stores a null value
            // as a NULL node.
            foreach (KeyValuePair<string, JSONObject> pair in dictionary)
            {
                AddField(pair.Key, pair.Value);
            }
        }

        public JSONObject(JSONObject[] items)
        {
            type = Type.ARRAY;
            // Only the references are copied, so the items are shared with the caller's array, and
            // a null item stays null in list.
            list.AddRange(items);
        }

        public JSONObject(double number)
        {
            type = Type.NUMBER;
            n = number;
        }

        public static JSONObject Create(int number)
        {
            return new JSONObject(number);
        }

        public static JSONObject Create(string json)
        {
            return new JSONObject(json);
        }

        public static JSONObject CreateStringObject(string text)
        {
            JSONObject obj = new JSONObject();
            obj.type = Type.STRING;
            obj.str = text;
            return obj;
        }

        public JSONObject this[string name]
        {
            get { return GetField(name); }
        }

        public bool HasField(string name)
        {
            return type == Type.OBJECT && keys.IndexOf(name) >= 0;
        }

        /// <summary>
        /// Returns null when the field is absent.
        /// </summary>
        public JSONObject GetField(string name)
        {
            // IndexOf finds the first field of the name, so when AddField has stored duplicates,
            // the earliest one is returned.
            int index = type == Type.OBJECT ? keys.IndexOf(name) : -1;
            return index < 0 ? null : list[index];
        }

        public void AddField(string name, string value)
        {
            // A null string becomes a NULL node, which prints as null rather than as an empty
            // string.
            AddField(name, value == null ? Null() : CreateStringObject(value));
        }

        public void AddField(string name, int value)
        {
            AddField(name, new JSONObject(value));
        }

        public void AddField(string name, float value)
        {
            // The float widens to double, so 0.1f is stored and printed as 0.10000000149011612.
            AddField(name, new JSONObject(value));
        }

        public void AddField(string name, bool value)
        {
            JSONObject obj = new JSONObject();
            obj.type = Type.BOOL;
            obj.b = value;
            AddField(name, obj);
        }

        /// <summary>
        /// Adds the field even if one of that name exists; a NULL object becomes an OBJECT first.
        /// </summary>
        public void AddField(string name, JSONObject value)
        {
            // Lets a node parsed from null, or one made by Null(), take fields by turning it into
            // an empty object first.
            if (type == Type.NULL)
            {
                type = Type.OBJECT;
            }
            keys.Add(name);
            // A null value is stored as a NULL node, so fields added here never hold null in list.
            list.Add(value ?? Null());
        }

        /// <summary>
        /// Replaces the value of the field, or adds it.
        /// </summary>
        public void SetField(string name, int value)
        {
            // On a NULL node the index is -1 and AddField turns the node into an object; with
            // duplicate names only the first is replaced.
            int index = type == Type.OBJECT ? keys.IndexOf(name) : -1;
            if (index < 0)
            {
                AddField(name, value);
            }
            else
            {
                list[index] = new JSONObject(value);
            }
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            Print(builder);
            return builder.ToString();
        }

        private static JSONObject Null()
        {
            JSONObject obj = new JSONObject();
            obj.type = Type.NULL;
            return obj;
        }

        private void CopyFrom(JSONObject other)
        {
            type = other.type;
            list = other.list;
            keys = other.keys;
            str = other.str;
            n = other.n;
            b = other.b;
        }

        private void Print(StringBuilder builder)
        {
            switch (type)
            {
                case Type.NULL:
                    builder.Append("null");
                    break;
                case Type.BOOL:
                    builder.Append(b ? "true" : "false");
                    break;
                case Type.NUMBER:
                    // Whole numbers below 1e15 in size print without a fraction, so 2.0 gives "2"
                    // and -7.0 gives "-7". Other numbers use the round-trip format, so 1.5 gives
                    // "1.5" and 1e20 gives "1E+20". The invariant culture keeps the decimal point
                    // a dot under any locale.
                    builder.Append(n == Math.Floor(n) && Math.Abs(n) < 1e15 ? ((long)n).ToString(CultureInfo.InvariantCulture) : n.ToString("R", CultureInfo.InvariantCulture));
                    break;
                case Type.STRING:
                    Quote(builder, str);
                    break;
                case Type.ARRAY:
                    builder.Append('[');
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (i > 0)
                        {
                            builder.Append(',');
                        }
                        PrintItem(builder, list[i]);
                    }
                    builder.Append(']');
                    break;
                default:
                    builder.Append('{');
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (i > 0)
                        {
                            builder.Append(',');
                        }
                        Quote(builder, keys[i]);
                        builder.Append(':');
                        PrintItem(builder, list[i]);
                    }
                    builder.Append('}');
                    break;
            }
        }

        /// <summary>
        /// list is public and the array constructor copies items as given, so an item may be null;
        /// it then prints as null instead of throwing.
        /// </summary>
        private static void PrintItem(StringBuilder builder, JSONObject item)
        {
            if (item == null)
            {
                builder.Append("null");
            }
            else
            {
                item.Print(builder);
            }
        }

        private static void Quote(StringBuilder builder, string text)
        {
            builder.Append('"');
            foreach (char c in text)
            {
                switch (c)
                {
                    case '"': builder.Append("\\\""); break;
                    case '\\': builder.Append("\\\\"); break;
                    case '\n': builder.Append("\\n"); break;
                    case '\r': builder.Append("\\r"); break;
                    case '\t': builder.Append("\\t"); break;
                    default:
                        if (c < ' ')
                        {
                            builder.Append("\\u").Append(((int)c).ToString("x4"));
                        }
                        else
                        {
                            // Characters from space up, non-ASCII ones included, are written as
                            // they are.
                            builder.Append(c);
                        }
                        break;
                }
            }
            builder.Append('"');
        }

        private static void SkipSpace(string json, ref int pos)
        {
            while (pos < json.Length && char.IsWhiteSpace(json[pos]))
            {
                pos++;
            }
        }

        /// <summary>
        /// Skips whitespace and peeks at the next character without consuming it, so callers
        /// advance pos themselves once they accept it.
        /// </summary>
        private static char Next(string json, ref int pos)
        {
            SkipSpace(json, ref pos);
            if (pos >= json.Length)
            {
                throw new FormatException("Unexpected end of JSON");
            }
            return json[pos];
        }

        private static void Expect(string json, ref int pos, char c)
        {
            if (Next(json, ref pos) != c)
            {
                throw new FormatException(string.Format("Expected '{0}' at {1}", c, pos));
            }
            pos++;
        }

        private static JSONObject Parse(string json, ref int pos)
        {
            // Chooses the branch by the first non-space character: brace, bracket, quote, a
            // literal word, and otherwise a number.
            char c = Next(json, ref pos);
            JSONObject obj = new JSONObject();
            if (c == '{')
            {
                pos++;
                if (Next(json, ref pos) == '}')
                {
                    pos++;
                    return obj;
                }
                while (true)
                {
                    // Next throws at the end of the text, and ParseString then demands a quote, so
                    // a trailing comma as in {"a":1,} fails at the brace.
                    Next(json, ref pos);
                    string key = ParseString(json, ref pos);
                    Expect(json, ref pos, ':');
                    obj.AddField(key, Parse(json, ref pos));
                    // Anything but a comma ends the field list, and the closing brace is then
                    // required below.
                    if (Next(json, ref pos) != ',')
                    {
                        break;
                    }
                    pos++;
                }
                Expect(json, ref pos, '}');
                return obj;
            }
            if (c == '[')
            {
                pos++;
                obj.type = Type.ARRAY;
                if (Next(json, ref pos) == ']')
                {
                    pos++;
                    return obj;
                }
                while (true)
                {
                    // A trailing comma as in [1,] reaches the number branch with nothing to read,
                    // which throws Bad value.
                    obj.list.Add(Parse(json, ref pos));
                    if (Next(json, ref pos) != ',')
                    {
                        break;
                    }
                    pos++;
                }
                Expect(json, ref pos, ']');
                return obj;
            }
            if (c == '"')
            {
                return CreateStringObject(ParseString(json, ref pos));
            }
            foreach (string word in new[] { "true", "false", "null" })
            {
                // CompareOrdinal compares at most word.Length characters from pos, so "tru" at the
                // end of the text does not match.
                if (string.CompareOrdinal(json, pos, word, 0, word.Length) == 0)
                {
                    pos += word.Length;
                    obj.type = word == "null" ? Type.NULL : Type.BOOL;
                    // b is true only for the word true; a NULL node keeps b false.
                    obj.b = word == "true";
                    return obj;
                }
            }
            int start = pos;
            // Takes the longest run of number characters and leaves the checking to TryParse:
            // "1.5e3" gives 1500, while a lone "-" or no digits at all throws.
            while (pos < json.Length && "+-0123456789.eE".IndexOf(json[pos]) >= 0)
            {
                pos++;
            }
            // The result goes straight into obj.n, and the invariant culture reads the dot as the
            // decimal point under any locale.
            if (!double.TryParse(json.Substring(start, pos - start), NumberStyles.Float, CultureInfo.InvariantCulture, out obj.n))
            {
                throw new FormatException("Bad value at " + start);
            }
            obj.type = Type.NUMBER;
            return obj;
        }

        private static string ParseString(string json, ref int pos)
        {
            Expect(json, ref pos, '"');
            StringBuilder builder = new StringBuilder();
            while (true)
            {
                if (pos >= json.Length)
                {
                    throw new FormatException("Unterminated string");
                }
                char c = json[pos++];
                if (c == '"')
                {
                    return builder.ToString();
                }
                if (c != '\\')
                {
                    builder.Append(c);
                    continue;
                }
                char e = json[pos++];
                switch (e)
                {
                    case 'b': builder.Append('\b'); break;
                    case 'f': builder.Append('\f'); break;
                    case 'n': builder.Append('\n'); break;
                    case 'r': builder.Append('\r'); break;
                    case 't': builder.Append('\t'); break;
                    case 'u':
                        builder.Append((char)int.Parse(json.Substring(pos, 4), NumberStyles.HexNumber));
                        pos += 4;
                        break;
                    // Any other escaped character stands for itself, which covers \", \\ and \/.
                    default: builder.Append(e); break;
                }
            }
        }
    }
}
