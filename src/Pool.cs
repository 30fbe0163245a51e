using System;
using System.Collections.Generic;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 A pool of copies of one prefab, at most a set number of them (0 for no limit):
    /// taken out for an item of some data type and returned under it, so an object goes back out
    /// for data of the type it showed before when it can.
    /// </summary>
    public class Pool : MonoBehaviour
    {
        #region Fields
        [SerializeField] private GameObject m_Prefab;
        [SerializeField] private int m_Size;

        private readonly List<GameObject> m_All = new List<GameObject>();
        private readonly List<KeyValuePair<Type, GameObject>> m_Free = new List<KeyValuePair<Type, GameObject>>();
        #endregion

        #region Methods
        /// <summary>A free object, preferably one last used for that data type; null when all are out.</summary>
        public GameObject GetNext(Type type)
        {
            int index = m_Free.FindIndex(f => f.Key == type);
            if (index < 0)
                index = m_Free.Count - 1;

            if (index >= 0)
            {
                GameObject go = m_Free[index].Value;
                m_Free.RemoveAt(index);
                return go;
            }

            if (m_Size > 0 && m_All.Count >= m_Size)
                return null;

            GameObject clone = Utilities.Clone(m_Prefab, transform);
            m_All.Add(clone);
            return clone;
        }

        /// <summary>Takes the object back, hidden under the pool.</summary>
        public void Return(GameObject go, Type type)
        {
            if (go == null || m_Free.Exists(f => f.Value == go))
                return;

            go.SetActive(false);
            go.transform.SetParent(transform, false);
            m_Free.Add(new KeyValuePair<Type, GameObject>(type, go));
        }

        /// <summary>Every object the pool has made, in or out.</summary>
        public List<GameObject> GetAll()
        {
            m_All.RemoveAll(go => go == null);
            return new List<GameObject>(m_All);
        }
        #endregion
    }
}
