/*
 * Turns plain values, collections and serialisable objects into JsonObjects, and text into a
 * JsonObject. Collections are built by passing each element through the single-value overloads.
 * Null serialisable objects and null JsonObjects become empty JsonObjects.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace LanbeTia.Unity.Json
{
    /// <summary>
    /// Turns values into <see cref="JsonObject"/>s, and text into a <see cref="JsonObject"/>.
    /// </summary>
    public static class JsonExtensions
    {
        /// <summary>
        /// Hands the text to JsonObject.Parse; Kimura's answer reader only calls this on non-empty
        /// text and uses an empty object otherwise.
        /// </summary>
        public static JsonObject ParseJson(this string text)
        {
            return JsonObject.Parse(text);
        }

        public static JsonObject ToJson(this string value) { return new JsonObject(value); }
        public static JsonObject ToJson(this int value) { return new JsonObject(value); }
        public static JsonObject ToJson(this long value) { return new JsonObject(value); }
        public static JsonObject ToJson(this float value) { return new JsonObject(value); }
        public static JsonObject ToJson(this double value) { return new JsonObject(value); }
        public static JsonObject ToJson(this bool value) { return new JsonObject(value); }

        /// <summary>A date as round-trip text, which <see cref="JsonObject.ToDateTime"/> reads back.</summary>
        public static JsonObject ToJson(this DateTime value)
        {
            // The "o" format with the invariant culture gives the same text on any device locale
            // and keeps the date's kind, so it can be read back unchanged.
            return new JsonObject(value.ToString("o", CultureInfo.InvariantCulture));
        }

        public static JsonObject ToJson(this ISerialisable value)
        {
            // A null value gives an empty object, since Serialise cannot be called on it.
            return value == null ? new JsonObject() : value.Serialise();
        }

        public static JsonObject ToJson(this JsonObject value) { return value ?? new JsonObject(); }

        public static JsonObject ToJson(this Dictionary<string, JsonObject> values)
        {
            return new JsonObject(values);
        }

        public static JsonObject ToJson(this List<JsonObject> values)
        {
            return new JsonObject(values);
        }

        public static JsonObject ToJson(this IEnumerable<string> values)
        {
            return new JsonObject(values.Select(v => v.ToJson()).ToList());
        }

        public static JsonObject ToJson(this IEnumerable<int> values)
        {
            return new JsonObject(values.Select(v => v.ToJson()).ToList());
        }

        public static JsonObject ToJson<T>(this IEnumerable<T> values) where T : ISerialisable
        {
            // Each element goes through the ISerialisable overload, so a null element becomes an
            // empty object in the list.
            return new JsonObject(values.Select(v => v.ToJson()).ToList());
        }

        /// <summary>A map of enum values to integers, keyed by the enum names.</summary>
        public static JsonObject ToJson<T>(this Dictionary<T, int> values) where T : struct, Enum
        {
            // Keys are the enum names from ToString, so a map of {Red: 3} becomes {"Red": 3}.
            return new JsonObject(values.ToDictionary(pair => pair.Key.ToString(), pair => pair.Value.ToJson()));
        }
    }
}
