using System;
using UnityEngine;
using UnityEngine.UI;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 A bar filling its child image "ImgFill" to a value out of a maximum, moving there
    /// over a time; each value it passes is reported through <see cref="UpdatedValue"/>.
    /// </summary>
    public class ProgressBar : MonoBehaviour
    {
        #region Fields
        private Image m_ImgFill;
        private float m_Max = 1f;
        private float m_Target;
        #endregion

        #region Properties
        public float Value { get; private set; }

        public float Max
        {
            get { return m_Max; }
        }
        #endregion

        #region Events
        public event Action<float> UpdatedValue = arg => { };
        #endregion

        #region Methods
        protected virtual void Awake()
        {
            m_ImgFill = transform.FindComponent<Image>("ImgFill");
        }

        public void SetMax(float max)
        {
            m_Max = max;
            SetValue(Value);
        }

        /// <summary>Moves the bar to the value over the duration (at once for none or while hidden), after the delay.</summary>
        public void IncreaseTo(float value, float duration = 1f, float delay = 0f, Action callback = null)
        {
            this.StopAllTweens();
            m_Target = value;

            if ((duration <= 0f && delay <= 0f) || !isActiveAndEnabled)
            {
                SetValue(value);
                callback.AttemptInvoke();
                return;
            }

            this.WaitFor(delay, () =>
            {
                var tween = this.Create<ValueTween>(duration, callback);
                tween.Initialise(Value, value, SetValue);
            });
        }

        /// <summary>Moves the bar on by the amount from where it is heading.</summary>
        public void IncreaseBy(float amount, float duration, float delay, Action callback)
        {
            IncreaseTo(m_Target + amount, duration, delay, callback);
        }

        private void SetValue(float value)
        {
            Value = value;
            if (m_ImgFill != null)
                m_ImgFill.fillAmount = m_Max > 0f ? Mathf.Clamp01(value / m_Max) : 0f;
            UpdatedValue(value);
        }
        #endregion
    }
}
