using System;
using System.Collections.Generic;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// Simple transaction state class
    /// </summary>
    public class TransactionState : ISerialisable, IDeserialisable
    {
        //============================================================================
        //	CONSTRUCTORS
        //============================================================================
        /// <summary>
        /// Initializes a new instance of the <see cref="TransactionState"/> class.
        /// </summary>
        public TransactionState()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TransactionState"/> class.
        /// </summary>
        /// <param name="index">The fighter index.</param>
        /// <param name="type">The currency type.</param>
        /// <param name="amount">The amount.</param>
        /// <param name="day">The day.</param>
        public TransactionState(int index, CurrencyType type, int amount, int day)
        {
            Type         = type;
            Value        = amount;
            FighterIndex = index;
            Day          = day;
        }

        //============================================================================
        //	PROPERTIES
        //============================================================================

        /// <summary>
        /// Gets the fighter index.
        /// </summary>
        /// <value>
        /// The fighter index.
        /// </value>
        public int FighterIndex { get; private set; }

        /// <summary>
        /// Gets the type.
        /// </summary>
        /// <value>The type.</value>
        public CurrencyType Type { get; private set; }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public int Value { get; private set; }

        /// <summary>
        /// Gets the day.
        /// </summary>
        /// <value>The day.</value>
        public int Day { get; private set; }

        //============================================================================
        //	PUBLIC METHODS
        //============================================================================

        /// <summary>
        /// Serialises the state into a json object.
        /// </summary>
        /// <returns></returns>
        public JsonObject Serialise()
        {
            // Packs the four fields into one colon-separated string, in the order index, type,
            // value, day, e.g. fighter 2, 150 coins on day 7 gives "2:<type>:150:7".
            return (FighterIndex + ":" + Type.ToString() + ":" + Value + ":" + Day).ToJson();
        }

        /// <summary>
        /// Deserialises the state from a json object.
        /// </summary>
        /// <returns></returns>
        public void Deserialise(JsonObject json)
        {
            // The field order here must match Serialise exactly.
            List<string> splitData = json.String.Split(':').ToList();
            // Any string that does not split into exactly four parts leaves the state at its
            // defaults rather than half filled.
            if (splitData.Count == 4)
            {
                // int.Parse throws on a non-numeric part, so a malformed saved entry fails here
                // instead of being skipped.
                FighterIndex  = int.Parse(splitData[0]);
                Type          = splitData[1].ParseEnum<CurrencyType>(false);
                Value         = int.Parse(splitData[2]);
                Day           = int.Parse(splitData[3]);
            }
        }
    }

    /// <summary>
    /// A store of local transaction states.
    /// </summary>
    public class TransactionStateCollection : UserSaveState
    {
        //============================================================================
        //	PRIVATE CONSTANTS
        //============================================================================
        /// <summary>
        /// Constant for max transactions
        /// </summary>
        private const int Max = 50;

        //============================================================================
        //	PRIVATE FIELDS
        //============================================================================

        /// <summary>
        /// All the states.
        /// </summary>
        private List<TransactionState> m_Transaction;

        //============================================================================
        //	CONSTRUCTORS
        //============================================================================

        /// <summary>
        /// Initializes a new instance of the <see cref="TransactionStateCollection"/> class.
        /// </summary>
        public TransactionStateCollection()
        {
            m_Transaction = new List<TransactionState>();
        }

        //============================================================================
        //	PUBLIC FUNCTIONS
        //============================================================================
        /// <summary>
        /// Adds transaction to transactions state.
        /// </summary>
        public void Add(CurrencyType type, int amount, int fighterIndex, int currentDay)
        {
            // Remove oldest value if there are too many in the list.
            if (m_Transaction.Count >= Max)
            {
                // The list behaves as a rolling log: once it holds 50 entries, the oldest is
                // dropped before the new one is added, so at most 50 are ever kept.
                m_Transaction.RemoveAt(0);
            }

            m_Transaction.Add(new TransactionState(fighterIndex, type, amount, currentDay));

            // Save data.
            Save();
        }

        /// <summary>
        /// Serialises the state.
        /// </summary>
        /// <returns>The json string.</returns>
        public override JsonObject SerialiseState()
        {
            return m_Transaction.ToJson();
        }

        /// <summary>
        /// Deserialises the state.
        /// </summary>
        /// <param name="json">The json.</param>
        public override void DeserialiseState(JsonObject json)
        {
            // When the JSON carries a "t" key it is not read as a transaction list, and the
            // current list is kept.
            if(!json.Contains("t")) { m_Transaction = json.ToList<TransactionState>(); }
        }
    }
}
