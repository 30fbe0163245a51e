/*
 * Drives a UI effect through the AnimationPlayer on the same object, mapping the UiEffect calls
 * onto named animations such as "Play", "Loop" and "Reset", and passing transitions straight
 * through. PlayCustom is the shared entry point: it switches the object on before starting the
 * named animation. Play and PlayLocalised share a completion step that removes the effect when
 * destroy-on-complete is set and then runs the caller's callback. Named trigger callbacks are
 * stored in a dictionary and fired when OnAnimationEvent receives their trigger name.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

namespace LanbeTia.Unity.Mmaf
{
   [RequireComponent(typeof(AnimationPlayer))]
   public class AnimationEffect : UiEffect, ITransitionable
   {
      [SerializeField]
      private List<Image> m_ImagesToReplace;

      private AnimationPlayer m_Animation;

      // Animation events
      Dictionary<string, Action> m_Events = new Dictionary<string, Action>();

      public override bool IsPlaying
      {
         get
         {
            return m_Animation.IsPlaying;
         }
      }

      protected override void Awake()
      {
         base.Awake();
         // The player is cached here, so any member that uses m_Animation relies on Awake having
         // run first.
         m_Animation = GetComponent<AnimationPlayer>();
      }

      void Start()
      {
         // Needs a Canvas on this object or on an ancestor. The effect copies that Canvas's layer
         // onto itself and its sorting order onto a Canvas of its own.
         var parent = GetComponentInParent<Canvas>();
         gameObject.layer = parent.gameObject.layer;
         var canvas = gameObject.ForceComponent<Canvas>();
         canvas.sortingOrder = parent.sortingOrder;
      }

      protected override void AutoPlay()
      {
         base.AutoPlay();

         // The base class runs the configured auto-play mode first. "Reset" plays only if nothing
         // was left running afterwards.
         if (m_ResetOnEnable && !m_Animation.IsPlaying)
         {
            PlayCustom("Reset");
         }
      }

      public void PlayCustom(string name, Action callback = null)
      {
         this.SetActive(true);

         m_Animation.Play(name, callback);
      }

      public override void Play(Action callback)
      {
         PlayCustom("Play", () =>
         {
            if (m_DestroyOnComplete)
            {
               // Destroy(gameObject) only takes effect at the end of the frame, so Stop and the
               // callback still run on a live object.
               Destroy();
               Stop();
            }

            callback.AttemptInvoke();
         });
      }

      public void PlayLocalised()
      {
         PlayLocalised(null);
      }

      public void PlayLocalised(Action callback)
      {
         var anim = "Play";

         // Brazilian Portuguese selects "PlayBR" and Spanish selects "PlayES". Every other
         // language falls back to "Play".
         if (Localiser.Instance.GetLanguage() == LanguageType.BrazilianPortuguese)
         {
            anim = "PlayBR";
         }
         else if (Localiser.Instance.GetLanguage() == LanguageType.Spanish)
         {
            anim = "PlayES";
         }

         PlayCustom(anim, () =>
         {
            if (m_DestroyOnComplete)
            {
               Destroy();
               Stop();
            }

            callback.AttemptInvoke();
         });
      }

      public override void Loop()
      {
         PlayCustom("Loop");
      }

      public void Transition(TransitionType type, TransitionDirection direction, Action callback)
      {
         // Unlike PlayCustom, this does not switch the object on before starting.
         m_Animation.Play(type, direction, callback);
      }

      public override void Stop()
      {
         // Does nothing when no animation is playing. Otherwise the object is switched on around
         // StopAnimations and left off afterwards.
         if (IsPlaying)
         {
            this.SetActive(true);
            m_Animation.StopAnimations();
            this.SetActive(false);
         }
      }

      // Jump to the end of the current animation skipping any skippable events
      public void SnapToEnd()
      {
         m_Animation.SnapToEnd();
      }

      // Replaces image references within this effect. Images will keep sprite properties such as pivot/anchor.
      public void ReplaceSprite(Sprite sprite)
      {
         // Every image in the serialized list receives the localised version of the same sprite.
         m_ImagesToReplace.ForEach( img => img.sprite = SpriteLocaliser.Localise( sprite ) );
      }

      // Localise the sprite currently shown by the image
      public void LocaliseSprite(Image img, Sprite sprite, GameObject go)
      {
         img.sprite = SpriteLocaliser.Localise(img.sprite);
      }

      // Add an animation event
      public void RegisterEvent(string triggerName, Action callback)
      {
         // The first registration adds the entry. Later ones are combined with +=, so a single
         // trigger fires every callback in the order they were registered.
         if (!m_Events.ContainsKey(triggerName))
         {
            m_Events.Add(triggerName, callback);
         }
         else
         {
            m_Events[triggerName] += callback;
         }
      }

      // Remove animation events on a trigger
      public void RemoveEvents(string triggerName)
      {
         if (m_Events.ContainsKey(triggerName))
         {
            m_Events.Remove(triggerName);
         }
      }

      // Check for and dispatch animation events
      public void OnAnimationEvent(string triggerName)
      {
         // Triggers with no registered callbacks are ignored.
         if (m_Events.ContainsKey(triggerName))
         {
            m_Events[triggerName].Invoke();
         }
      }
   }
}
