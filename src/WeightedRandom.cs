/*
 * Picks stored items at random with probability in proportion to their weights. Add appends an
 * entry and adds its weight to the running total. The same item may be added more than once as
 * separate entries.
 */
using System.Collections.Generic;

namespace LanbeTia.Unity.Mmaf
{
    public class WeightedRandom<T>
    {
        internal class WeightedRandomItem
        {
            public WeightedRandomItem(T item, double weight)
            {
                Item = item;
                Weight = weight;
            }

            public T Item { get; private set; }
            public double Weight { get; private set; }
        }

        private List<WeightedRandomItem> m_Items;
        private double m_TotalWeight;

        public WeightedRandom()
        {
            m_Items = new List<WeightedRandomItem>();
            m_TotalWeight = 0;
        }

        public int Count
        {
            get { return m_Items.Count; }
        }

        public void Add(T item, double weight)
        {
            m_Items.Add(new WeightedRandomItem(item, weight));
            m_TotalWeight += weight;
        }

        /// <summary>
        /// Weights 1 and 3 give a total of 4; a draw of 2.5 exceeds 1, drops to 1.5, and falls
        /// within 3, so the second item is returned. An empty list returns default(T).
        /// </summary>
        public T GetNext()
        {
            double random = Utilities.GetRandom(0.0d, m_TotalWeight);
            for (int i = 0; i < m_Items.Count; i++)
            {
                WeightedRandomItem item = m_Items[i];
                
                if (random <= item.Weight)
                {
                    return m_Items[i].Item;
                }

                random -= item.Weight;
            }
            return default(T);
        }
    }
}
