/*
 * Counts elapsed time upward while enabled and not paused, and raises Complete once the duration
 * is reached. Callers drive it through Update(deltaTime) and must call Toggle(true) first, since
 * IsEnabled starts false. The format methods write remaining time as two-digit sections into one
 * reused char buffer. They return the caller's previous string when the text has not changed.
 */
using System;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    public class Timer
    {
        public event Action Complete = delegate { };

        private float m_CurrentTime;
        private char[] m_CharArray;
        private bool m_Paused;

        public Timer(float duration, Action callback) : this(callback)
        {
            Initialise(duration);
        }

        public Timer(Action callback)
        {
            Complete = callback;
        }

        public Timer(float duration)
        {
            Initialise(duration);
        }

        public bool IsEnabled { get; private set; }
        public float Duration { get; private set; }

        public void Initialise(float duration)
        {
            Duration = duration;

            Reset();
        }

        public virtual void Update(float deltaTime)
        {
            if (IsEnabled)
            {
                if (!m_Paused)
                {
                    // Once reached, Complete fires on every Update until Reset or Toggle(false);
                    // with duration 1 and steps of 0.6, the third Update fires it.
                    if (m_CurrentTime >= Duration)
                    {
                        Complete.AttemptInvoke();
                    }
                    else
                    {
                        m_CurrentTime += deltaTime;
                    }
                }
            }
        }
		
		public void Toggle(Boolean state)
		{
			IsEnabled = (state);
		}
        
        public void Pause()
        {
            m_Paused = true;
        }
        
        public void Resume()
        {
            m_Paused = false;
        }

        public void Reset()
        {
            m_CurrentTime = 0.0f;
        }
        
        public void ClearEvents()
        {
            Complete = delegate { };
        }

        public float GetTimeLeft()
        {
            if (m_CurrentTime >= Duration)
            {
                return 0.0f;
            }

            return Duration - m_CurrentTime;
        }

        public float GetCurrentTime()
        {
            return m_CurrentTime;
        }

        public String GetSecondMillisecondString(String original = null)
        {
            Single display = GetTimeLeft();

            Int32 seconds = (Int32)display;
            // Hundredths of a second: 2.5 seconds left gives 2 and 50, so "02:50".
            Int32 ms = (Int32)((display % 1.0f) * 100.0f);
            SetCharArray(seconds, ms);

            return GetStringOrOriginal(original);
        }

        public String GetMinuteSecondString(String original = null)
        {
            Single display = GetTimeLeft();

            Int32 minutes = (Int32)(display / 60.0f);
            Int32 seconds = (Int32)(display % 60.0f);
            SetCharArray(minutes, seconds);

            return GetStringOrOriginal(original);
        }

        public String GetHourMinuteSecondString(String original = null)
        {
            Single display = GetTimeLeft();

            Int32 hours = (Int32)(display / 3600.0f);
            // 3725 seconds gives 1, 2 and 5, so "01:02:05".
            Int32 minutes = (Int32)((display / 60.0f) % 60.0f);
            Int32 second = (Int32)(display % 60.0f);

            SetCharArray(hours, minutes, second);

            return GetStringOrOriginal(original);
        }

        private String GetStringOrOriginal(String original)
        {
            // Returning the same instance when the characters match lets callers skip reassigning
            // unchanged text.
            if (String.IsNullOrEmpty(original) || original.Length != m_CharArray.Length)
            {
                return GetCharArrayString();
            }

            for (Int32 i = 0; i < m_CharArray.Length; i++)
            {
                if (m_CharArray[i] != original[i])
                {
                    return GetCharArrayString();
                }
            }

            return original;
        }

        private String GetCharArrayString()
        {
            return new String(m_CharArray);
        }

        private void SetCharArray(Int32 first, Int32 second, Int32 third)
        {
            // The buffer is reallocated only when switching between the 5- and 8-character
            // formats, and the colons are placed once at that point.
            if (m_CharArray == null || m_CharArray.Length != 8)
            {
                m_CharArray = new char[8];
                m_CharArray[2] = ':';
                m_CharArray[5] = ':';
            }

            SetCharArraySection(first, 0);
            SetCharArraySection(second, 3);
            SetCharArraySection(third, 6);
        }

        private void SetCharArray(Int32 first, Int32 second)
        {
            if (m_CharArray == null || m_CharArray.Length != 5)
            {
                m_CharArray = new char[5];
                m_CharArray[2] = ':';
            }

            SetCharArraySection(first, 0);
            SetCharArraySection(second, 3);
        }

        private void SetCharArraySection(Int32 time, Int32 offset)
        {
            // Each section holds two digits, so values are expected in 0..99; for 47, the first
            // digit is 4 and the second is 7.
            Int32 firstDigit = (Int32)(0.1f * time);
            Int32 secondDigit = (time - (firstDigit * 10));

            Char first = ToChar(firstDigit);
            Char second = ToChar(secondDigit);

            m_CharArray[0 + offset] = first;
            m_CharArray[1 + offset] = second;
        }

        private static Char ToChar(Int32 num)
        {
            return (Char)(num + '0');
        }
    }
}
