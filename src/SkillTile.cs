using System;
using UnityEngine;
using UnityEngine.UI;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 A card of a skill at one of its levels: shows the skill, or the level itself when
    /// told to, and plays its effects by name.
    /// </summary>
    public class SkillTile : MonoBehaviour
    {
        #region Fields
        private Text m_TxtName;
        private Skill m_Skill;
        private int m_Index;
        private Action m_OnLoaded;
        #endregion

        #region Properties
        /// <summary>Whether the card is named after its level rather than its skill.</summary>
        public bool UseIndexAsName { get; set; }

        public RectTransform Root
        {
            get { return transform.ToRect(); }
        }
        #endregion

        #region Methods
        private void Awake()
        {
            m_TxtName = transform.FindComponent<Text>("Txt");
        }

        /// <summary>Runs each time the card has shown its skill.</summary>
        public void SetLoadingCompleteHandler(Action callback)
        {
            m_OnLoaded = callback;
        }

        public void Initialise(Skill skill, int index)
        {
            m_Skill = skill;
            m_Index = index;
            Refresh();
        }

        public void Refresh()
        {
            if (m_TxtName != null)
                m_TxtName.text = UseIndexAsName ? m_Index.ToString() : m_Skill.Id;

            m_OnLoaded.AttemptInvoke();
        }

        /// <summary>Plays the card's effect of that name, then calls back.</summary>
        public void PlayFx(string name, Action callback)
        {
            var animation = GetComponent<AnimationPlayer>();
            if (animation != null)
                animation.Play(name, callback);
            else
                callback.AttemptInvoke();
        }
        #endregion
    }
}
