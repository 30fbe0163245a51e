/*
 * Holds one JSON value as a tree of nodes, with a kind tag and the matching private field set.
 * Parse turns text into a temporary JsonDocument, copies it into nodes through FromElement, and
 * disposes the document. ToString walks the nodes back into compact JSON text through Write. The
 * reading members convert leniently between kinds, often falling back to 0, false or a default, so
 * callers can read loosely typed data without checking Kind first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace LanbeTia.Unity.Json
{
    /// <summary>
    /// The kind of value a <see cref="JsonObject"/> holds.
    /// </summary>
    public enum JObjectKind
    {
        Null,
        Object,
        Array,
        String,
        Number,
        Boolean
    }

    /// <summary>
    /// A JSON value: an object, an array, a string, a number, a boolean or null. It parses and
    /// writes JSON text, and reads its value leniently in the form the caller asks for.
    /// </summary>
    public class JsonObject
    {
        #region Fields
        /// <summary>
        /// Shared by every Write call; relaxed escaping leaves non-ASCII and HTML-sensitive
        /// characters unescaped, while quotes, backslashes and control characters are still
        /// escaped.
        /// </summary>
        private static readonly JsonSerializerOptions TextOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        /// <summary>
        /// Only the field matching Kind carries the value; the others stay null, 0 or false. Count
        /// and the indexers test these fields for null rather than testing Kind.
        /// </summary>
        private readonly Dictionary<string, JsonObject> m_Object;
        private readonly List<JsonObject> m_Array;
        private readonly string m_String;
        private readonly double m_Number;
        private readonly bool m_Boolean;
        #endregion

        #region Constructors
        /// <summary>A null value.</summary>
        public JsonObject()
        {
            Kind = JObjectKind.Null;
        }

        public JsonObject(Dictionary<string, JsonObject> values)
        {
            Kind = JObjectKind.Object;
            // A null dictionary becomes an empty one, so an Object node always has a dictionary
            // for Write and the indexers to walk.
            m_Object = values ?? new Dictionary<string, JsonObject>();
        }

        public JsonObject(List<JsonObject> values)
        {
            Kind = JObjectKind.Array;
            m_Array = values ?? new List<JsonObject>();
        }

        public JsonObject(string value)
        {
            // A null string gives a Null node, so String and Write treat it as JSON null rather
            // than as a string.
            Kind = value == null ? JObjectKind.Null : JObjectKind.String;
            m_String = value;
        }

        public JsonObject(double value)
        {
            Kind = JObjectKind.Number;
            m_Number = value;
        }

        public JsonObject(bool value)
        {
            Kind = JObjectKind.Boolean;
            m_Boolean = value;
        }
        #endregion

        #region Properties
        public JObjectKind Kind { get; private set; }

        /// <summary>The members of an object; null for any other kind.</summary>
        public Dictionary<string, JsonObject> Object { get { return m_Object; } }

        /// <summary>The items of an array; null for any other kind.</summary>
        public List<JsonObject> Array { get { return m_Array; } }

        /// <summary>The number of members of an object or items of an array.</summary>
        public int Count
        {
            get
            {
                // Kinds other than Object and Array give 0.
                if (m_Object != null) { return m_Object.Count; }
                if (m_Array != null) { return m_Array.Count; }
                return 0;
            }
        }

        /// <summary>The value as text: a string as it is, any other value as its JSON text.</summary>
        public string String
        {
            get
            {
                switch (Kind)
                {
                    case JObjectKind.String: return m_String;
                    case JObjectKind.Null: return null;
                    // Non-string kinds are written as JSON text, for example the number 2 gives
                    // "2" and true gives "true".
                    default: return ToString();
                }
            }
        }

        public double Double
        {
            get
            {
                switch (Kind)
                {
                    case JObjectKind.Number: return m_Number;
                    case JObjectKind.Boolean: return m_Boolean ? 1 : 0;
                    case JObjectKind.String:
                        double value;
                        // Parses with invariant rules and exponents allowed, so "1.5e3" gives
                        // 1500. Text that does not parse gives 0.
                        return double.TryParse(m_String, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0;
                    default: return 0;
                }
            }
        }

        public float Float { get { return (float)Double; } }

        public int Int { get { return (int)Double; } }

        public long Long
        {
            get
            {
                long value;
                // A string is tried as a long first, because going through a double loses
                // precision: "9007199254740993" stays exact here, but a double would round it.
                if (Kind == JObjectKind.String && long.TryParse(m_String, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                {
                    return value;
                }
                return (long)Double;
            }
        }

        public bool Boolean
        {
            get
            {
                switch (Kind)
                {
                    case JObjectKind.Boolean: return m_Boolean;
                    case JObjectKind.Number: return m_Number != 0;
                    // Only "true" in any letter case, or "1", counts as true; "yes" or "0" give
                    // false.
                    case JObjectKind.String: return string.Equals(m_String, "true", StringComparison.OrdinalIgnoreCase) || m_String == "1";
                    default: return false;
                }
            }
        }

        /// <summary>The member of an object under this key, or null.</summary>
        public JsonObject this[string key]
        {
            get
            {
                JsonObject value = null;
                if (m_Object != null && key != null)
                {
                    // A missing key leaves value null. A member holding JSON null is a non-null
                    // node of kind Null, so it is still returned.
                    m_Object.TryGetValue(key, out value);
                }
                return value;
            }
        }

        /// <summary>The item of an array at this index, or the value of an object's member in order.</summary>
        public JsonObject this[int index]
        {
            get
            {
                if (m_Array != null) { return m_Array[index]; }
                // ElementAt walks the values from the start on each call. An index out of range
                // throws from the list or from ElementAt.
                if (m_Object != null) { return m_Object.Values.ElementAt(index); }
                throw new InvalidOperationException("A " + Kind + " value has no items.");
            }
        }
        #endregion

        #region Reading
        public bool Contains(string key)
        {
            return m_Object != null && key != null && m_Object.ContainsKey(key);
        }

        /// <summary>
        /// Runs the action with the member under the key, or under the first of the old keys that
        /// this object holds. Returns whether a member was found.
        /// </summary>
        public bool Try(string key, Action<JsonObject> action, params string[] oldKeys)
        {
            JsonObject value = this[key];
            if (value == null && oldKeys != null)
            {
                // Old keys are tried in the order given, and the first present one wins. A member
                // whose value is JSON null counts as found.
                value = oldKeys.Select(k => this[k]).FirstOrDefault(v => v != null);
            }
            if (value == null)
            {
                return false;
            }
            action(value);
            return true;
        }

        /// <summary>Reads an integer from a number or a string, or the default when it is neither.</summary>
        public int ParseInt(int defaultValue = 0)
        {
            int value;
            // Number nodes are truncated, so 3.9 gives 3. The string "3.9" fails the integer parse
            // and returns the default. Boolean nodes also return the default, unlike Int, which
            // gives 1 or 0.
            if (Kind == JObjectKind.Number) { return (int)m_Number; }
            if (Kind == JObjectKind.String && int.TryParse(m_String, NumberStyles.Integer, CultureInfo.InvariantCulture, out value)) { return value; }
            return defaultValue;
        }

        /// <summary>Reads a float from a number or a string, or the default when it is neither.</summary>
        public float ParseFloat(float defaultValue = 0)
        {
            float value;
            if (Kind == JObjectKind.Number) { return (float)m_Number; }
            if (Kind == JObjectKind.String && float.TryParse(m_String, NumberStyles.Float, CultureInfo.InvariantCulture, out value)) { return value; }
            return defaultValue;
        }

        /// <summary>
        /// Reads a date from a string (round-trip or invariant text) or from a number of seconds
        /// since 1970 (UTC).
        /// </summary>
        public DateTime ToDateTime()
        {
            if (Kind == JObjectKind.Number)
            {
                // The seconds are scaled to milliseconds and truncated, so 1.5 becomes 1500 ms
                // after 1970-01-01 UTC.
                return DateTimeOffset.FromUnixTimeMilliseconds((long)(m_Number * 1000)).UtcDateTime;
            }
            DateTime value;
            // Round-trip parsing keeps a trailing Z or offset as the DateTime's kind. For Null and
            // other non-string kinds m_String is null, both parses fail, and MinValue is returned.
            if (DateTime.TryParse(m_String, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out value)
                || DateTime.TryParse(m_String, CultureInfo.CurrentCulture, DateTimeStyles.None, out value))
            {
                return value;
            }
            return DateTime.MinValue;
        }

        public T To<T>() where T : IDeserialisable, new()
        {
            T value = new T();
            value.Deserialise(this);
            return value;
        }

        public List<T> ToList<T>() where T : IDeserialisable, new()
        {
            // Uses array items, or the values of an object's members; any other kind gives an
            // empty list.
            return Items().Select(item => item.To<T>()).ToList();
        }

        public List<string> ToListString()
        {
            return Items().Select(item => item.String).ToList();
        }

        public List<T> ToListEnum<T>() where T : struct
        {
            return Items().Select(item => item.ToEnum<T>()).ToList();
        }

        /// <summary>Reads an enum value from its name or its number.</summary>
        public T ToEnum<T>() where T : struct
        {
            if (Kind == JObjectKind.Number)
            {
                // A fractional number is truncated before it is matched to the enum, so 2.7 reads
                // as 2.
                return (T)Enum.ToObject(typeof(T), (int)m_Number);
            }
            // Name matching ignores case. Enum.Parse throws when the text names no value, and also
            // when the node has no string, as with Null.
            return (T)Enum.Parse(typeof(T), m_String, true);
        }

        /// <summary>Reads an object of enum names to integers.</summary>
        public Dictionary<T, int> ToEnumIntDict<T>() where T : struct
        {
            var dict = new Dictionary<T, int>();
            if (m_Object != null)
            {
                foreach (var pair in m_Object)
                {
                    // Assigning through the indexer means keys that differ only in case map to the
                    // same enum value; the later one overwrites the earlier. Values are read
                    // through Int, so "3" and true also convert.
                    dict[(T)Enum.Parse(typeof(T), pair.Key, true)] = pair.Value.Int;
                }
            }
            return dict;
        }

        private IEnumerable<JsonObject> Items()
        {
            if (m_Array != null) { return m_Array; }
            if (m_Object != null) { return m_Object.Values; }
            return Enumerable.Empty<JsonObject>();
        }
        #endregion

        #region Text
        /// <summary>Parses JSON text.</summary>
        public static JsonObject Parse(string text)
        {
            // Trailing commas and comments are accepted. Malformed text throws from
            // JsonDocument.Parse.
            using (JsonDocument document = JsonDocument.Parse(text, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
            {
                // The document is disposed when this block ends, so FromElement has to copy every
                // string and number out of it before returning.
                return FromElement(document.RootElement);
            }
        }

        private static JsonObject FromElement(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    var values = new Dictionary<string, JsonObject>();
                    foreach (JsonProperty property in element.EnumerateObject())
                    {
                        // Indexer assignment lets a repeated property name overwrite the earlier
                        // one instead of throwing.
                        values[property.Name] = FromElement(property.Value);
                    }
                    return new JsonObject(values);
                case JsonValueKind.Array:
                    return new JsonObject(element.EnumerateArray().Select(FromElement).ToList());
                case JsonValueKind.String:
                    return new JsonObject(element.GetString());
                case JsonValueKind.Number:
                    // Every number is read as a double, so integers beyond 2^53 lose precision
                    // here.
                    return new JsonObject(element.GetDouble());
                case JsonValueKind.True:
                    return new JsonObject(true);
                case JsonValueKind.False:
                    return new JsonObject(false);
                default:
                    // Reached for JSON null, which is stored as a Null node.
                    return new JsonObject();
            }
        }

        /// <summary>The value as JSON text.</summary>
        public override string ToString()
        {
            var builder = new StringBuilder();
            Write(builder);
            return builder.ToString();
        }

        private void Write(StringBuilder builder)
        {
            switch (Kind)
            {
                case JObjectKind.Object:
                    builder.Append('{');
                    bool first = true;
                    foreach (var pair in m_Object)
                    {
                        if (!first) { builder.Append(','); }
                        first = false;
                        // Keys are quoted and escaped by the serializer with the same relaxed
                        // options as string values.
                        builder.Append(JsonSerializer.Serialize(pair.Key, TextOptions)).Append(':');
                        (pair.Value ?? new JsonObject()).Write(builder);
                    }
                    builder.Append('}');
                    break;
                case JObjectKind.Array:
                    builder.Append('[');
                    for (int i = 0; i < m_Array.Count; i++)
                    {
                        if (i > 0) { builder.Append(','); }
                        (m_Array[i] ?? new JsonObject()).Write(builder);
                    }
                    builder.Append(']');
                    break;
                case JObjectKind.String:
                    builder.Append(JsonSerializer.Serialize(m_String, TextOptions));
                    break;
                case JObjectKind.Number:
                    // "R" gives text that reads back to the same double under invariant rules, for
                    // example 0.1 gives "0.1" and 1e21 gives "1E+21".
                    builder.Append(m_Number.ToString("R", CultureInfo.InvariantCulture));
                    break;
                case JObjectKind.Boolean:
                    builder.Append(m_Boolean ? "true" : "false");
                    break;
                default:
                    // Null nodes are written as null.
                    builder.Append("null");
                    break;
            }
        }
        #endregion
    }
}
