using System;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// A fighter's model in a scene: its animator, its look, and the bones things attach to,
    /// found by the location's name below it.
    /// </summary>
    public class FighterController : MonoBehaviour
    {
        #region Constants
        private const string ControllerPath = "Animations/Controllers/";
        #endregion

        #region Fields
        protected Animator m_Animator;
        #endregion

        #region Properties
        public CustomiseState Look { get; private set; }
        #endregion

        #region Unity
        protected virtual void Awake()
        {
            m_Animator = GetComponentInChildren<Animator>(true);
        }
        #endregion

        #region Methods
        /// <summary>Loads the animator controller of the type and hands it, or null, to the callback.</summary>
        public static void LoadAnimatorController(AnimatorType type, Action<RuntimeAnimatorController> callback)
        {
            callback.AttemptInvoke(Resources.Load<RuntimeAnimatorController>(ControllerPath + type));
        }

        /// <summary>Dresses the fighter in the look, then calls back.</summary>
        public void SetEquipment(CustomiseState look, Action callback)
        {
            Look = look;
            callback.AttemptInvoke();
        }

        /// <summary>The bone of the location, or the fighter's root when it has none.</summary>
        public Transform GetAttachPoint(Locations location)
        {
            Transform bone;
            return transform.SearchChildren().TryGetValue(location.ToString(), out bone) ? bone : transform;
        }
        #endregion
    }
}
