// Stand-in for GameSparks.Core.GSData and GSRequestData: a keyed bag of values holding only what is put in it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace GameSparks.Core
{
    public partial class GSData
    {
        protected readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public string GetString(string key)
        {
            object value;
            return values.TryGetValue(key, out value) && value != null ? Convert.ToString(value, CultureInfo.InvariantCulture) : null;
        }

        public int? GetInt(string key)
        {
            object value;
            if (values.TryGetValue(key, out value) && IsNumber(value))
            {
                return Convert.ToInt32(value, CultureInfo.InvariantCulture);
            }
            return null;
        }

        public float? GetFloat(string key)
        {
            object value;
            if (values.TryGetValue(key, out value) && IsNumber(value))
            {
                return Convert.ToSingle(value, CultureInfo.InvariantCulture);
            }
            return null;
        }

        public GSData GetGSData(string key)
        {
            object value;
            return values.TryGetValue(key, out value) ? value as GSData : null;
        }

        /// <summary>The values as a JSON object.</summary>
        public string JSON
        {
            get
            {
                var text = new StringBuilder();
                Write(text, this);
                return text.ToString();
            }
        }

        private static bool IsNumber(object value)
        {
            return value is int || value is long || value is float || value is double || value is decimal
                || value is short || value is byte || value is uint || value is ulong;
        }

        private static void Write(StringBuilder text, object value)
        {
            if (value == null)
            {
                text.Append("null");
            }
            else if (value is GSData data)
            {
                text.Append('{');
                bool first = true;
                foreach (KeyValuePair<string, object> pair in data.values)
                {
                    if (!first) text.Append(',');
                    first = false;
                    Write(text, pair.Key);
                    text.Append(':');
                    Write(text, pair.Value);
                }
                text.Append('}');
            }
            else if (value is string s)
            {
                text.Append('"');
                foreach (char c in s)
                {
                    switch (c)
                    {
                        case '"': text.Append("\\\""); break;
                        case '\\': text.Append("\\\\"); break;
                        case '\n': text.Append("\\n"); break;
                        case '\r': text.Append("\\r"); break;
                        case '\t': text.Append("\\t"); break;
                        default:
                            if (c < ' ') text.Append("\\u").Append(((int)c).ToString("x4"));
                            else text.Append(c);
                            break;
                    }
                }
                text.Append('"');
            }
            else if (value is bool b)
            {
                text.Append(b ? "true" : "false");
            }
            else if (IsNumber(value))
            {
                text.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
            }
            else if (value is IEnumerable list)
            {
                text.Append('[');
                bool first = true;
                foreach (object item in list)
                {
                    if (!first) text.Append(',');
                    first = false;
                    Write(text, item);
                }
                text.Append(']');
            }
            else
            {
                Write(text, value.ToString());
            }
        }
    }

    /// <summary>Data a request carries to the server.</summary>
    public partial class GSRequestData : GSData
    {
        public GSRequestData AddString(string key, string value)
        {
            values[key] = value;
            return this;
        }

        public GSRequestData AddNumber(string key, long value)
        {
            values[key] = value;
            return this;
        }

        public GSRequestData AddObject(string key, GSData value)
        {
            values[key] = value;
            return this;
        }
    }
}
