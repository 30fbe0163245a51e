/*
 * Spawns named effect prefabs under this object's rect and keeps track of the live ones. Each
 * prefab name has at most one active instance at a time. Stopping an effect removes it from
 * tracking and destroys it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
   public class PrefabEffectsContainer : MonoBehaviour
   {
      [SerializeField]
      private List<GameObject> m_Prefabs;

      private Dictionary<string, GameObject> m_Effects;
      private RectTransform m_Parent;

      private List<UiEffect> m_ActiveEffects;

      void Awake()
      {
         m_Parent = transform.ToRect();

         m_Effects = new Dictionary<string, GameObject>();
         // Keys are the prefab names, so two prefabs with the same name make Dictionary.Add throw
         // an exception.
         m_Prefabs.ForEach( p => m_Effects.Add( p.name, p ) );

         m_ActiveEffects = new List<UiEffect>();
      }

      public UiEffect Spawn( string name )
      {
         // Returns null for an unknown name, and also when SpawnEffect refuses to spawn.
         return m_Effects.ContainsKey( name ) ? SpawnEffect( m_Effects[name] ) : null;
      }

      public void Play( string name, Action callback = null )
      {
         var fx = Spawn( name );
         if ( fx != null )
         {
            fx.Play( callback );
         }
         else
         {
            // When nothing is spawned, the callback is attempted right away, so callers still
            // continue.
            callback.AttemptInvoke();
         }
      }

      public void Stop( string name )
      {
         var fx = FindEffect( name );
         // Repeats until no active effect carries that name.
         while ( fx != null )
         {
            StopEffect( fx );
            fx = FindEffect( name );
         }
      }

      public void StopAllEffects()
      {
         // The active list is copied first because StopEffect removes entries from the original.
         new List<UiEffect>( m_ActiveEffects ).ForEach( fx => StopEffect( fx ) );
      }

      private UiEffect FindEffect( string name )
      {
         return m_ActiveEffects.Find( fx => fx.name == name );
      }

      private UiEffect SpawnEffect( GameObject prefab )
      {
         // An active effect with the prefab's name blocks a second spawn, and null is returned
         // instead.
         var fx = FindEffect( prefab.name );
         if ( fx == null )
         {
            var clone = Utilities.Clone<UiEffect>( prefab );

            var template = prefab.GetRect();
            var rect = clone.GetRect();
            rect.SetParent( m_Parent, false );
            // The clone takes the prefab's anchored position and size inside the new parent.
            rect.anchoredPosition = template.anchoredPosition;
            rect.sizeDelta = template.sizeDelta;

            m_ActiveEffects.Add( clone );

            return clone;
         }

         return null;
      }

      private void StopEffect( UiEffect fx )
      {
         if ( fx != null )
         {
            m_ActiveEffects.Remove( fx );

            // The object is only removed at the end of the frame, so Stop still runs on a live
            // instance.
            Destroy( fx.gameObject );

            fx.Stop();
         }
      }
   }
}
