/*
 * Plays a set of particle systems together as one UI effect. It treats the longest system duration
 * as the effect's length for its completion callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
   public class ParticleEffect : UiEffect
   {
      [SerializeField]
      private List<ParticleSystem> m_Particles;

      private float m_Duration;

      public override bool IsPlaying
      {
         get
         {
            // True only when every system is playing. An empty list also counts as playing.
            return !m_Particles.Exists( p => !p.isPlaying );
         }
      }

      protected override void Awake()
      {
         base.Awake();
         // Enumerable.Max throws an exception on an empty list, so at least one particle system
         // must be assigned.
         m_Duration = m_Particles.Max(p => p.duration);
      }

      public override void Play(Action callback = null)
      {
         m_Particles.ForEach(p => p.SetActive(true));
         m_Particles.ForEach(p => p.Play());

         StopAllCoroutines();

         this.WaitFor(m_Duration, callback);
      }

      public override void Loop()
      {
         // Passing Loop as the completion callback restarts the effect after each duration until
         // it is stopped.
         Play(Loop);
      }

      public override void Stop()
      {
         StopAllCoroutines();

         m_Particles.ForEach(p => p.Stop());
         m_Particles.ForEach(p => p.SetActive(false));
      }
   }
}
