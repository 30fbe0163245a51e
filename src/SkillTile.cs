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
            get { return this.transform.ToRect(); }
        }
        #endregion

        #region Methods
        private void Awake()
        {
            this.m_TxtName = this.transform.FindComponent<Text>("Txt");
        }

        /// <summary>Runs each time the card has shown its skill.</summary>
        public void SetLoadingCompleteHandler(Action callback)
        {
            this.m_OnLoaded = callback;
        }

        public void Initialise(Skill skill, int index)
        {
            this.m_Skill = skill;
            this.m_Index = index;
            this.Refresh();
        }

        public void Refresh()
        {
            if (this.m_TxtName != null)
                this.m_TxtName.text = this.UseIndexAsName ? this.m_Index.ToString() : this.m_Skill.Id;

            this.m_OnLoaded.AttemptInvoke();
        }

        /// <summary>Plays the card's effect of that name, then calls back.</summary>
        public void PlayFx(string name, Action callback)
        {
            var animation = this.GetComponent<AnimationPlayer>();
            if (animation != null)
                animation.Play(name, callback);
            else
                callback.AttemptInvoke();
        }
        #endregion
    }
}
