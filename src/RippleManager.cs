/*
 * Keeps a pool of ripple effect objects cloned under this transform and plays one at the mouse
 * position on each FireRipple. Awake creates five clones. Each ripple moves from the pool to
 * m_Active while playing, and its Play callback moves it back when it finishes. If the pool is
 * empty, the oldest active ripple is reused.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
	public class RippleManager : MonoBehaviour
	{
		[SerializeField] private GameObject m_RipplePrefab;
		private List<RectTransform> m_Active;
		private List<RectTransform> m_Pool;
		private RectTransform m_Transform;

		private void Awake()
		{
			m_Transform = transform.ToRect();
			m_Active = new List<RectTransform>();
			SpawnPool(5);
		}

		public void FireRipple()
		{
			// No ripples while time is paused.
			if (Time.timeScale <= 0f)
				return;

			var rect = GetNextRipple();
			var ripple = rect.FindRect("FxRipple");
			var fxRipple = ripple.GetComponent<UiEffect>();

			// Input.mousePosition is in screen pixels and is written straight into the anchored
			// position.
			ripple.anchoredPosition = Input.mousePosition;
			fxRipple.Play(() => { m_Active.Remove(rect); ReturnToPool(rect); });
			m_Active.Add(rect);
		}

		public void KillRipples()
		{
			m_Active.ForEach(ReturnToPool);
			m_Active.Clear();
		}

		private void ReturnToPool(RectTransform rect)
		{
			rect.SetActive(false);
			m_Pool.Add(rect);
		}

		private RectTransform GetNextRipple()
		{
			// Index 0 of m_Active is the oldest ripple, because new ones are appended.
			var working = m_Pool;

			if (working.Count == 0) {
				working = m_Active;
			}

			var result = working[0];
			result.SetActive(true);
			working.RemoveAt(0);
			return result;
		}

		private void SpawnPool(int count)
		{
			m_Pool = new List<RectTransform>(count);

			for (var i = 0; i < count; ++i) {
				ReturnToPool(m_RipplePrefab.Clone<RectTransform>(m_Transform));
			}
		}
	}
}
