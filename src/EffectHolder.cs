/*
 * Pairs an effect prefab with the RectTransform it belongs under, serialized for the Unity
 * inspector.
 */
namespace LanbeTia.Unity.Mmaf
{
    using UnityEngine;

    [System.Serializable]
    public class EffectHolder
    {
        [SerializeField]
        private GameObject m_Prefab;

        [SerializeField]
        private RectTransform m_Parent;
    }
}
