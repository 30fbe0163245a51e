/*
 * Shakes a transform's local position around a captured origin using Perlin noise, with the motion
 * fading out over the second half. The origin is read once, in Awake or on the first StartShake,
 * and reused, so a shake started mid-shake does not drift. Each StartShake overload sets the
 * magnitude (and optionally duration and speed) and then restarts the matching coroutine by name.
 * Each coroutine moves the object every frame and finishes back at the origin.
 */
using System;
using System.Collections;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    public class ObjectShake : MonoBehaviour
    {
        public enum Type
        {
            All,
            Vertical,
            Horizontal,
            Direction
        }

        private float m_Magnitude;
        private Vector3 m_OrignalPos;
        private float m_Duration;
        private float m_Speed;
        /// <summary>
        /// Becomes true once the origin is captured and is never reset, so later calls keep the
        /// first position.
        /// </summary>
        public bool OriginSet { get; private set; }

        void Awake()
        {
            // These defaults hold until the four-argument overload replaces them, and replaced
            // values persist into later shakes.
            m_Magnitude = 0.2F;
            m_Duration = 0.5F;
            m_Speed = 2F;
            SetOriginalPos();
        }

        public void SetOriginalPos()
        {
            if (!OriginSet)
            {
                OriginSet = true;
                m_OrignalPos = transform.localPosition;
            }
        }

        public void ResetPos()
        {
            transform.localPosition = m_OrignalPos;
        }

        public void StartShake(float magnitude, Type type)
        {
            SetOriginalPos();
            m_Magnitude = magnitude;
            Shake(type);
        }

        public void StartShake(float magnitude, Type type, Vector3 direction)
        {
            SetOriginalPos();
            m_Magnitude = magnitude;
            Shake(type);
        }

        public void StartShake(float magnitude, Type type, float duration, float speed)
        {
            SetOriginalPos();
            m_Magnitude = magnitude;
            m_Duration = duration;
            m_Speed = speed;
            Shake(type);
        }

        private void Shake(Type type)
        {
            switch (type)
            {
                case Type.All:
                    {
                        // Only the coroutine of the same type is stopped first, so restarting a
                        // type replaces it rather than stacking two copies.
                        StopCoroutine("AllDirectionShake");
                        StartCoroutine("AllDirectionShake");
                    } break;
                case Type.Horizontal:
                    {
                        StopCoroutine("HorizontalShake");
                        StartCoroutine("HorizontalShake");
                    } break;
                case Type.Vertical:
                    {
                        StopCoroutine("VerticalShake");
                        StartCoroutine("VerticalShake");
                    } break;
                case Type.Direction:
                    {
                        StopCoroutine("DirectionalShake");
                        StartCoroutine("DirectionalShake");
                    } break;
            }
        }

        private IEnumerator VerticalShake()
        {
            float elapsed = 0.0f;
            // The random start picks a different stretch of noise for each shake.
            float randomStart = Utilities.GetRandom(-1000, 1000);
            while (elapsed < m_Duration)
            {
                elapsed += Time.deltaTime;

                float percentComplete = elapsed / m_Duration;
                // The damper stays at 1 for the first half and then falls linearly: at 25%
                // complete it is 1, at 75% it is 0.5, and at the end it is 0.
                float damper = 1.0f - Mathf.Clamp01(2.0f * percentComplete - 1.0f);

                // Alpha advances by m_Speed over the whole shake, so speed 2 covers two units of
                // noise whatever the duration.
                float alpha = randomStart + m_Speed * percentComplete;

                // Noise of about 0..1 is mapped to about -1..1 so the offset swings both ways.
                float y = Mathf.PerlinNoise(0.0f, alpha) * 2.0f - 1.0f;

                y *= m_Magnitude * damper;

                transform.localPosition = new Vector3(m_OrignalPos.x, y + m_OrignalPos.y, m_OrignalPos.z);
                
                yield return null;
            }

            // Sets the exact origin after the loop so the object rests where it started.
            transform.localPosition = m_OrignalPos;
        }

        private IEnumerator HorizontalShake()
        {
            float elapsed = 0.0f;
            float randomStart = Utilities.GetRandom(-1000, 1000);
            while (elapsed < m_Duration)
            {
                elapsed += Time.deltaTime;

                float percentComplete = elapsed / m_Duration;
                float damper = 1.0f - Mathf.Clamp01(2.0f * percentComplete - 1.0f);

                float alpha = randomStart + m_Speed * percentComplete;

                float x = Mathf.PerlinNoise(0.0f, alpha) * 2.0f - 1.0f;

                x *= m_Magnitude * damper;

                transform.localPosition = new Vector3(x + m_OrignalPos.x, m_OrignalPos.y, m_OrignalPos.z);

                yield return null;
            }

            transform.localPosition = m_OrignalPos;
        }

        private IEnumerator DirectionalShake()
        {
            yield return null;

            transform.localPosition = m_OrignalPos;
        }

        private IEnumerator AllDirectionShake()
        {
            float elapsed = 0.0f;
            float randomStart = Utilities.GetRandom(-1000, 1000);
            while (elapsed < m_Duration)
            {
                elapsed += Time.deltaTime;

                float percentComplete = elapsed / m_Duration;
                float damper = 1.0f - Mathf.Clamp01(2.0f * percentComplete - 1.0f);

                float alpha = randomStart + m_Speed * percentComplete;

                // X and Y sample the noise along different axes so the two offsets vary
                // independently.
                float x = Mathf.PerlinNoise(alpha, 0.0f) * 2.0f - 1.0f;
                float y = Mathf.PerlinNoise(0.0f, alpha) * 2.0f - 1.0f;

                x *= m_Magnitude * damper;
                y *= m_Magnitude * damper;

                transform.localPosition = new Vector3(x + m_OrignalPos.x, y + m_OrignalPos.y, m_OrignalPos.z);

                yield return null;
            }

            transform.localPosition = m_OrignalPos;
        }

        private IEnumerator ScaleUp(Vector3 scale)
        {
            yield return new WaitForSeconds(0.5f);

            StartCoroutine(ScaleDown());
        }

        private IEnumerator ScaleDown()
        {
            yield return new WaitForSeconds(0.5f);
        }
    }
}
