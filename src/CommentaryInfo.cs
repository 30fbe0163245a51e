/*
 * Holds one commentary line read from JSON and decides whether it fits a match state. Deserialise
 * fills the type, combat flag, file, commentators and conditions. CheckConditions then reads each
 * condition's named member from the given state object through reflection and compares it with
 * Check.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// A commentary line: the event it is for, in or out of combat, its audio file, the
    /// commentators who recorded it and the conditions the match state must meet.
    /// A condition compares the state object's member of the condition's name (DamageDone...)
    /// with a value, as numbers when both read as numbers, else as text.
    /// </summary>
    public class CommentaryInfo : GameData, IDeserialisable
    {
        #region Fields
        /// <summary>
        /// Each entry holds the member to read, the comparison and the expected value as text;
        /// Deserialise replaces the whole list when "conditions" is present.
        /// </summary>
        private List<Tuple<CommCondition, CommCompare, string>> m_Conditions = new List<Tuple<CommCondition, CommCompare, string>>();
        #endregion

        #region Properties
        public CommType Type { get; private set; }
        /// <summary>
        /// Stays true when the JSON has no "combat" key.
        /// </summary>
        public bool Combat { get; private set; } = true;
        public string FileName { get; private set; }
        public List<Commentator> Commentator { get; private set; } = new List<Commentator>();
        #endregion

        #region Methods
        public bool CheckConditions(object obj)
        {
            // Every condition must pass, so an empty list passes, and a None condition is skipped;
            // a null state or a missing member reads as null and fails.
            return m_Conditions.TrueForAll(c => c.A == CommCondition.None || Check(Read(obj, c.A.ToString()), c.B, c.C));
        }

        private static object Read(object obj, string member)
        {
            if (obj == null)
                return null;
            // Only public instance members are looked up, and a property wins over a field of the
            // same name.
            var flags = BindingFlags.Public | BindingFlags.Instance;
            PropertyInfo property = obj.GetType().GetProperty(member, flags);
            if (property != null)
                return property.GetValue(obj);
            FieldInfo field = obj.GetType().GetField(member, flags);
            return field == null ? null : field.GetValue(obj);
        }

        private static bool Check(object value, CommCompare compare, string expected)
        {
            if (value == null)
                return false;
            string text = System.Convert.ToString(value, CultureInfo.InvariantCulture);
            double a, b;
            // For example, a value of 12 against "10" parses both, so order is 12.CompareTo(10) =
            // 1 and GreaterThan holds; "Kick" against "kick" falls back to case-insensitive
            // ordinal text and gives 0.
            int order = double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out a) && double.TryParse(expected, NumberStyles.Float, CultureInfo.InvariantCulture, out b)
                ? a.CompareTo(b)
                : string.Compare(text, expected, System.StringComparison.OrdinalIgnoreCase);
            switch (compare)
            {
                case CommCompare.GreaterThan: return order > 0;
                case CommCompare.LessThan: return order < 0;
                case CommCompare.NotEqual: return order != 0;
                // Any other comparison tests for equality.
                default: return order == 0;
            }
        }

        public void Deserialise(JsonObject json)
        {
            json.Try("id", obj => m_Id = obj.String);
            json.Try("type", obj => Type = obj.ToEnum<CommType>());
            json.Try("combat", obj => Combat = obj.Boolean);
            json.Try("file", obj => FileName = obj.String);
            json.Try("commentators", obj => Commentator = obj.ToListEnum<Commentator>());
            json.Try("conditions", obj => m_Conditions = obj.Array.Extract(c => Tuple.Create(c["condition"].ToEnum<CommCondition>(), c["compare"].ToEnum<CommCompare>(), c["value"].String)));
        }
        #endregion
    }
}
