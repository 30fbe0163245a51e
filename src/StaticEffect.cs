using System;

using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
   /// <summary>
   /// Placeholder effect with nothing to animate. It always reports that it is playing, completes
   /// Play and Transition immediately by invoking their callbacks, and ignores Loop and Stop.
   /// </summary>
   public class StaticEffect : UiEffect, ITransitionable
   {
      public override bool IsPlaying
      {
         get
         {
            return true;
         }
      }

      public void Transition(TransitionType type, TransitionDirection direction, Action callback)
      {
         callback.AttemptInvoke();
      }

      public override void Play(Action callback)
      {
         callback.AttemptInvoke();
      }

      public override void Loop()
      {
      }

      public override void Stop()
      {
      }
   }
}
