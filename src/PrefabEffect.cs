using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
   [System.Serializable]
   public class PrefabEffect
   {
      [SerializeField]
      private GameObject m_Prefab;

      private RectTransform m_Transform;
      private GameObject m_FxActive;

      public void SetParent( RectTransform transform )
      {
         m_Transform = transform;
      }

      public void Toggle( bool state )
      {
         if ( state )
         {
            if ( m_FxActive == null && m_Prefab != null )
            {
               // Spawns at most one instance, and only if a prefab is set.
               m_FxActive = Utilities.Clone( m_Prefab, m_Transform );
            }
         }
         else if ( m_FxActive != null )
         {
            // Destroy only takes effect at the end of the frame, so the reference is dropped
            // here and a Toggle on in the same frame spawns a new clone.
            Object.Destroy( m_FxActive );
            m_FxActive = null;
         }
      }
   }
}
