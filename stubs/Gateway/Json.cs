// Part of the messaging gateway stand-in (see Program.cs): a small JSON reader and writer, so the
// program needs no package. Replies are written compact and in the order the keys were added,
// with every character outside ASCII escaped, which is what the client's workarounds expect.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Gateway
{
    /// <summary>
    /// A JSON object that keeps its keys in the order they were added.
    /// </summary>
    public class JsonObject : IEnumerable<KeyValuePair<string, object>>
    {
        private readonly List<KeyValuePair<string, object>> members = new List<KeyValuePair<string, object>>();

        public void Add(string key, object value)
        {
            members.Add(new KeyValuePair<string, object>(key, value));
        }

        /// <summary>
        /// The value of the key, or null when it is missing.
        /// </summary>
        public object Get(string key)
        {
            foreach (KeyValuePair<string, object> member in members)
            {
                if (member.Key == key)
                {
                    return member.Value;
                }
            }
            return null;
        }

        public string GetString(string key)
        {
            object value = Get(key);
            if (value == null)
            {
                return null;
            }
            if (value is double)
            {
                return ((double)value).ToString("R", CultureInfo.InvariantCulture);
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public int GetInt(string key, int fallback)
        {
            object value = Get(key);
            if (value is double)
            {
                return (int)(double)value;
            }
            int parsed;
            if (value is string && int.TryParse((string)value, NumberStyles.Integer, CultureInfo.InvariantCulture, out parsed))
            {
                return parsed;
            }
            return fallback;
        }

        public List<object> GetArray(string key)
        {
            return Get(key) as List<object> ?? new List<object>();
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            return members.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return members.GetEnumerator();
        }

        public override string ToString()
        {
            return Json.Write(this);
        }
    }

    /// <summary>
    /// Reads JSON into JsonObject, List&lt;object&gt;, string, double, bool and null; writes those
    /// types and also int, long and any other IEnumerable.
    /// </summary>
    public static class Json
    {
        public static string Write(object value)
        {
            StringBuilder sb = new StringBuilder();
            WriteValue(sb, value);
            return sb.ToString();
        }

        public static object Parse(string text)
        {
            int pos = 0;
            object value = ReadValue(text, ref pos);
            SkipSpace(text, ref pos);
            if (pos != text.Length)
            {
                throw Error(text, pos, "text after the end of the value");
            }
            return value;
        }

        private static void WriteValue(StringBuilder sb, object value)
        {
            if (value == null)
            {
                sb.Append("null");
            }
            else if (value is string)
            {
                WriteString(sb, (string)value);
            }
            else if (value is bool)
            {
                sb.Append((bool)value ? "true" : "false");
            }
            else if (value is int || value is long)
            {
                sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
            }
            else if (value is double)
            {
                sb.Append(((double)value).ToString("R", CultureInfo.InvariantCulture));
            }
            else if (value is JsonObject)
            {
                sb.Append('{');
                bool first = true;
                foreach (KeyValuePair<string, object> member in (JsonObject)value)
                {
                    if (!first)
                    {
                        sb.Append(',');
                    }
                    first = false;
                    WriteString(sb, member.Key);
                    sb.Append(':');
                    WriteValue(sb, member.Value);
                }
                sb.Append('}');
            }
            else if (value is IEnumerable)
            {
                sb.Append('[');
                bool first = true;
                foreach (object item in (IEnumerable)value)
                {
                    if (!first)
                    {
                        sb.Append(',');
                    }
                    first = false;
                    WriteValue(sb, item);
                }
                sb.Append(']');
            }
            else
            {
                WriteString(sb, Convert.ToString(value, CultureInfo.InvariantCulture));
            }
        }

        private static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                if (c == '"' || c == '\\')
                {
                    sb.Append('\\').Append(c);
                }
                else if (c == '\n')
                {
                    sb.Append("\\n");
                }
                else if (c == '\r')
                {
                    sb.Append("\\r");
                }
                else if (c == '\t')
                {
                    sb.Append("\\t");
                }
                else if (c < 0x20 || c > 0x7e)
                {
                    sb.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
                }
                else
                {
                    sb.Append(c);
                }
            }
            sb.Append('"');
        }

        private static object ReadValue(string text, ref int pos)
        {
            SkipSpace(text, ref pos);
            if (pos >= text.Length)
            {
                throw Error(text, pos, "unexpected end");
            }
            char c = text[pos];
            if (c == '{')
            {
                return ReadObject(text, ref pos);
            }
            if (c == '[')
            {
                return ReadArray(text, ref pos);
            }
            if (c == '"')
            {
                return ReadString(text, ref pos);
            }
            if (Expect(text, ref pos, "true"))
            {
                return true;
            }
            if (Expect(text, ref pos, "false"))
            {
                return false;
            }
            if (Expect(text, ref pos, "null"))
            {
                return null;
            }
            return ReadNumber(text, ref pos);
        }

        private static JsonObject ReadObject(string text, ref int pos)
        {
            JsonObject obj = new JsonObject();
            pos++;
            SkipSpace(text, ref pos);
            if (pos < text.Length && text[pos] == '}')
            {
                pos++;
                return obj;
            }
            while (true)
            {
                SkipSpace(text, ref pos);
                if (pos >= text.Length || text[pos] != '"')
                {
                    throw Error(text, pos, "a key in quotes expected");
                }
                string key = ReadString(text, ref pos);
                SkipSpace(text, ref pos);
                if (pos >= text.Length || text[pos] != ':')
                {
                    throw Error(text, pos, "':' expected");
                }
                pos++;
                obj.Add(key, ReadValue(text, ref pos));
                SkipSpace(text, ref pos);
                if (pos < text.Length && text[pos] == ',')
                {
                    pos++;
                    continue;
                }
                if (pos < text.Length && text[pos] == '}')
                {
                    pos++;
                    return obj;
                }
                throw Error(text, pos, "',' or '}' expected");
            }
        }

        private static List<object> ReadArray(string text, ref int pos)
        {
            List<object> list = new List<object>();
            pos++;
            SkipSpace(text, ref pos);
            if (pos < text.Length && text[pos] == ']')
            {
                pos++;
                return list;
            }
            while (true)
            {
                list.Add(ReadValue(text, ref pos));
                SkipSpace(text, ref pos);
                if (pos < text.Length && text[pos] == ',')
                {
                    pos++;
                    continue;
                }
                if (pos < text.Length && text[pos] == ']')
                {
                    pos++;
                    return list;
                }
                throw Error(text, pos, "',' or ']' expected");
            }
        }

        private static string ReadString(string text, ref int pos)
        {
            StringBuilder sb = new StringBuilder();
            pos++;
            while (pos < text.Length)
            {
                char c = text[pos++];
                if (c == '"')
                {
                    return sb.ToString();
                }
                if (c != '\\')
                {
                    sb.Append(c);
                    continue;
                }
                if (pos >= text.Length)
                {
                    break;
                }
                char e = text[pos++];
                switch (e)
                {
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'u':
                        if (pos + 4 > text.Length)
                        {
                            throw Error(text, pos, "short \\u escape");
                        }
                        sb.Append((char)int.Parse(text.Substring(pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                        pos += 4;
                        break;
                    default: sb.Append(e); break;
                }
            }
            throw Error(text, pos, "unterminated string");
        }

        private static double ReadNumber(string text, ref int pos)
        {
            int start = pos;
            while (pos < text.Length && "+-0123456789.eE".IndexOf(text[pos]) >= 0)
            {
                pos++;
            }
            double value;
            if (pos == start || !double.TryParse(text.Substring(start, pos - start), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                throw Error(text, start, "a value expected");
            }
            return value;
        }

        private static bool Expect(string text, ref int pos, string word)
        {
            if (string.CompareOrdinal(text, pos, word, 0, word.Length) == 0)
            {
                pos += word.Length;
                return true;
            }
            return false;
        }

        private static void SkipSpace(string text, ref int pos)
        {
            while (pos < text.Length && char.IsWhiteSpace(text[pos]))
            {
                pos++;
            }
        }

        private static FormatException Error(string text, int pos, string what)
        {
            int line = 1;
            for (int i = 0; i < pos && i < text.Length; i++)
            {
                if (text[i] == '\n')
                {
                    line++;
                }
            }
            return new FormatException("JSON: " + what + " (line " + line + ")");
        }
    }
}
