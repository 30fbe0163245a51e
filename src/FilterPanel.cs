/*
 * Lets the player step through a list of GameData entries with previous and next buttons, showing
 * the current entry's name and raising Selected on each step. Initialise must run before the
 * buttons are used, because it sets both the list and the current entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace LanbeTia.Unity.Mmaf {
    [RequireComponent(typeof(CanvasGroup))]
    public class FilterPanel : HudPanel {

        #region Callbacks/Delegates
        /// <summary>
        /// Raised only by the previous and next buttons; Initialise sets the starting entry without
        /// raising it.
        /// </summary>
        public event Action<GameData> Selected = arg => {};
        #endregion
        #region Vars/Private
        private List<GameData> m_Filters;
        private GameData m_Current;
        #endregion
        #region Components
        private Text m_TxtTitle;
        #endregion

        #region Unity
        protected override void Awake() {
            base.Awake();
            m_TxtTitle = m_Transform.FindComponent<Text>("TxtTitle");
        }
        #endregion

        #region Methods/Public
        public void Initialise<T>(List<T> data, string startingId = null) where T : GameData {
            // An empty list throws here, so m_Current can never end up without an entry.
            if (data.Count == 0) {
                throw new ArgumentException("No data provided for filter box");
            }
            m_Filters = data.To<GameData>();
            m_Current = data.FindById(startingId);
            // Falls back to the first entry when no starting id is given or when no entry matches
            // it.
            if (m_Current == null || startingId == null) {
                m_Current = data[0];
            }
            m_TxtTitle.text = m_Current.Name;
        }
        #endregion
        #region Methods/Callbacks
        private void OnChangeFilter(int deltaIndex) {
            // The entry is moved by deltaIndex from the current one, then the title and the event
            // both use the new entry.
            m_Current = m_Filters.GetNext(m_Current, deltaIndex);
            m_TxtTitle.text = m_Current.Name;
            Selected(m_Current);
        }

        public void OnBtnPrev(Interaction eventData) {
            OnChangeFilter(-1);
        }

        public void OnBtnNext(Interaction eventData) {
            OnChangeFilter(1);
        }
        #endregion
    }
}
