/*
 * Top bar used during creation screens. It rebinds the back button, forwards breadcrumb selections
 * through its own event and shows a contextual hint built from a localisation key.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

namespace LanbeTia.Unity.Mmaf
{
   public class CreationTopBar : TopBar
   {
      List<CreationBreadcrumb> m_Crumbs;
      RectTransform m_Breadcrumbs;

      RectTransform m_Hint;
      Text m_TxtHint;

      /// <summary>
      /// Starts with an empty delegate, so raising it never needs a null check.
      /// </summary>
      public event Action<CreationBreadcrumb> CrumbSelected = delegate {};

      protected override void Awake()
      {
         base.Awake();

         // Re-assign controls
         m_BtnBackAlt = m_RectRoot.FindComponent<RectButton>("Left/BtnSettings");

         // List of controls
         m_Crumbs = m_RectRoot.FindComponents<CreationBreadcrumb>("Right/Breadcrumbs");
         // Each crumb's selection is re-raised as CrumbSelected, so listeners subscribe once here
         // instead of on every crumb.
         m_Crumbs.ForEach( c => c.Selected += OnCrumbSelected );

         // Contextual hint
         m_Hint = m_Transform.FindRect("Hint");
         m_TxtHint = m_Hint.FindComponent<Text>("Txt");
      }

      public override void UpdateFields()
      {
      }

      public void ToggleHint( bool state )
      {
         m_Hint.SetActive( state );
      }

      public void SetHintText( string localiseKey, params object[] args )
      {
         // For example, "name" becomes "fightercreationhud-name-hint". Setting the text also shows
         // the hint.
         var key = string.Format("fightercreationhud-{0}-hint", localiseKey);
         m_TxtHint.LocaliseText(key, args);
         ToggleHint( true );
      }

      public void UpdateCrumbs( int currentIndex )
      {
         // Only the crumb at currentIndex is selected. An out-of-range index such as -1 deselects
         // all of them.
         for ( int i = 0; i < m_Crumbs.Count; ++i )
         {
            m_Crumbs[i].ToggleSelected( i == currentIndex );
         }
      }

      void OnCrumbSelected( CreationBreadcrumb crumb )
      {
         CrumbSelected( crumb );
      }
   }
}
