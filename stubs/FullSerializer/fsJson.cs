// Stand-in for FullSerializer's JSON parser and printer.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace FullSerializer
{
    /// <summary>
    /// Parses JSON by recursive descent over one string with a moving position and turns format
    /// errors into a failed fsResult. It prints fsData back either compact or with one entry per
    /// line.
    /// </summary>
    public class fsJsonParser
    {
        private readonly string input;
        private int pos;

        private fsJsonParser(string input)
        {
            this.input = input;
        }

        public static fsResult Parse(string input, out fsData data)
        {
            data = null;
            if (string.IsNullOrEmpty(input))
                return fsResult.Fail("No input");
            var parser = new fsJsonParser(input);
            try
            {
                data = parser.Value();
                parser.Skip();
                if (parser.pos != input.Length)
                    return fsResult.Fail("Unexpected text at " + parser.pos);
                return fsResult.Success;
            }
            catch (FormatException e)
            {
                data = null;
                return fsResult.Fail(e.Message);
            }
        }

        /// <summary>
        /// Throws on bad input.
        /// </summary>
        public static fsData Parse(string input)
        {
            fsData data;
            var result = Parse(input, out data);
            if (result.Failed)
                throw new FormatException(result.FormattedMessages);
            return data;
        }

        private void Skip()
        {
            while (pos < input.Length && char.IsWhiteSpace(input[pos]))
                pos++;
        }

        private char Peek()
        {
            Skip();
            if (pos >= input.Length)
                throw new FormatException("Unexpected end of JSON");
            return input[pos];
        }

        private void Expect(char c)
        {
            if (Peek() != c)
                throw new FormatException(string.Format("Expected '{0}' at {1}", c, pos));
            pos++;
        }

        private bool Word(string word)
        {
            if (string.CompareOrdinal(input, pos, word, 0, word.Length) != 0)
                return false;
            pos += word.Length;
            return true;
        }

        private fsData Value()
        {
            char c = Peek();
            if (c == '{')
            {
                pos++;
                var dict = new Dictionary<string, fsData>();
                if (Peek() == '}') { pos++; return new fsData(dict); }
                while (true)
                {
                    Skip();
                    string key = String();
                    Expect(':');
                    dict[key] = Value();
                    if (Peek() == ',') { pos++; continue; }
                    Expect('}');
                    return new fsData(dict);
                }
            }
            if (c == '[')
            {
                pos++;
                var list = new List<fsData>();
                if (Peek() == ']') { pos++; return new fsData(list); }
                while (true)
                {
                    list.Add(Value());
                    if (Peek() == ',') { pos++; continue; }
                    Expect(']');
                    return new fsData(list);
                }
            }
            if (c == '"') return new fsData(String());
            if (Word("true")) return new fsData(true);
            if (Word("false")) return new fsData(false);
            if (Word("null")) return fsData.Null;
            return Number();
        }

        private fsData Number()
        {
            int start = pos;
            while (pos < input.Length && "+-0123456789.eE".IndexOf(input[pos]) >= 0)
                pos++;
            string text = input.Substring(start, pos - start);
            long l;
            if (text.IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && long.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out l))
                return new fsData(l);
            double d;
            if (text.Length > 0 && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                return new fsData(d);
            throw new FormatException("Bad value at " + start);
        }

        private string String()
        {
            Expect('"');
            var sb = new StringBuilder();
            while (true)
            {
                if (pos >= input.Length)
                    throw new FormatException("Unterminated string");
                char c = input[pos++];
                if (c == '"')
                    return sb.ToString();
                if (c != '\\')
                {
                    sb.Append(c);
                    continue;
                }
                char e = input[pos++];
                switch (e)
                {
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'u':
                        sb.Append((char)int.Parse(input.Substring(pos, 4), NumberStyles.HexNumber));
                        pos += 4;
                        break;
                    default: sb.Append(e); break;
                }
            }
        }
    }

    public static class fsJsonPrinter
    {
        public static string CompressedJson(fsData data)
        {
            var sb = new StringBuilder();
            Write(sb, data, null);
            return sb.ToString();
        }

        /// <summary>
        /// One member or item a line, indented by four spaces a level.
        /// </summary>
        public static string PrettyJson(fsData data)
        {
            var sb = new StringBuilder();
            Write(sb, data, "\n");
            return sb.ToString();
        }

        private static void Write(StringBuilder sb, fsData data, string newline)
        {
            string inner = newline == null ? null : newline + "    ";
            switch (data.Type)
            {
                case fsDataType.Null: sb.Append("null"); break;
                case fsDataType.Boolean: sb.Append(data.AsBool ? "true" : "false"); break;
                case fsDataType.Int64: sb.Append(data.AsInt64.ToString(CultureInfo.InvariantCulture)); break;
                case fsDataType.Double: sb.Append(data.AsDouble.ToString("R", CultureInfo.InvariantCulture)); break;
                case fsDataType.String: Quote(sb, data.AsString); break;
                case fsDataType.Array:
                    sb.Append('[');
                    for (int i = 0; i < data.AsList.Count; i++)
                    {
                        sb.Append(i > 0 ? "," : "").Append(inner);
                        Write(sb, data.AsList[i], inner);
                    }
                    sb.Append(data.AsList.Count > 0 ? newline : null).Append(']');
                    break;
                default:
                    sb.Append('{');
                    bool first = true;
                    foreach (var pair in data.AsDictionary)
                    {
                        sb.Append(first ? "" : ",").Append(inner);
                        first = false;
                        Quote(sb, pair.Key);
                        sb.Append(newline == null ? ":" : ": ");
                        Write(sb, pair.Value, inner);
                    }
                    sb.Append(first ? null : newline).Append('}');
                    break;
            }
        }

        public static void Quote(StringBuilder sb, string text)
        {
            sb.Append('"');
            foreach (char c in text)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < ' ')
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else
                            sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }
    }
}
