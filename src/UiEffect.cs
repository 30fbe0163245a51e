using System;

using Object = UnityEngine.Object;

using UnityEngine;
using UnityEngine.UI;

namespace LanbeTia.Unity.Mmaf
{
   /// <summary>
   /// Base class for UI effects. Each time the object is enabled, it waits for the end of the frame
   /// and then starts the effect according to m_AutoPlay. Subclasses supply Play, Loop, Stop and
   /// IsPlaying.
   /// </summary>
   public abstract class UiEffect : MonoBehaviour
   {
      [SerializeField]
      private float m_CycleMin = 4f;

      [SerializeField]
      private float m_CycleMax = 20f;

      [SerializeField]
      private float m_Delay = 30f;

      [SerializeField]
      protected bool m_DestroyOnComplete;

      [SerializeField]
      protected bool m_ResetOnEnable;

      [SerializeField]
      protected AutoPlayMode m_AutoPlay;


      public enum AutoPlayMode
      {
         None,
         Play,
         Loop,
         Cycle,
         Delay,
         DelayLoop
      }

      public abstract bool IsPlaying {
         get;
      }

      protected virtual void Awake()
      {
      }

      protected virtual void OnEnable()
      {
         // Waiting until the end of the frame lets the rest of the frame's setup finish before
         // auto-play begins.
         this.WaitForEndOfFrame(AutoPlay);
      }

      public void Play()
      {
         Play(null);
      }

      public abstract void Play(Action callback);

      public abstract void Loop();

      public void Cycle()
      {
         // Waits a random time between m_CycleMin and m_CycleMax (4 to 20 seconds by default),
         // then plays with Cycle as the callback. This repeats while the subclass keeps invoking
         // Play callbacks.
         this.WaitFor(Utilities.GetRandom(m_CycleMin, m_CycleMax), () =>
         {
            Play(Cycle);
         });
      }

      public void Destroy()
      {
         Destroy(gameObject);
      }

      public abstract void Stop();

      protected virtual void AutoPlay()
      {
         switch(m_AutoPlay)
         {
            // The None mode matches no case and starts nothing.
            case AutoPlayMode.Play:
               Play();
               break;
            case AutoPlayMode.Loop:
               Loop();
               break;
            case AutoPlayMode.Cycle:
               Cycle();
               break;
            case AutoPlayMode.Delay:
               // The Delay modes wait m_Delay seconds (30 by default) before playing or looping.
               this.WaitFor(m_Delay, Play);
               break;
            case AutoPlayMode.DelayLoop:
               this.WaitFor(m_Delay, Loop);
               break;
         }
      }
   }
}
