using System;
using System.Collections.Generic;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 A class for storing <see cref="BodyPart"/> sprites.
    /// </summary>
    [Serializable]
    public class BodyPartSprites
    {
        /// <summary>
        /// Body part visual.
        /// </summary>
        [SerializeField]
        private Sprite m_Head;

        /// <summary>
        /// Body part visual.
        /// </summary>
        [SerializeField]
        private Sprite m_Torso;

        /// <summary>
        /// Body part visual.
        /// </summary>
        [SerializeField]
        private Sprite m_Leg;

        /// <summary>
        /// Multi-body part visual.
        /// </summary>
        [SerializeField]
        private Sprite m_HeadTorso;

        /// <summary>
        /// Multi-body part visual.
        /// </summary>
        [SerializeField]
        private Sprite m_TorsoLeg;

        /// <summary>
        /// Multi-body part visual.
        /// </summary>
        [SerializeField]
        private Sprite m_HeadLeg;

        /// <summary>
        /// Multi-body part visual.
        /// </summary>
        [SerializeField]
        private Sprite m_HeadTorsoLeg;

        /// <summary>
        /// Gets the body image for some body parts.
        /// </summary>
        /// <returns>The image.</returns>
        /// <param name="part">Body part type.</param>
        public Sprite GetImage(List<BodyPart> part)
        {
            // An empty list falls through every check and gets the leg image.
            if (part.Count == 1)
            {
                // A single part uses the single-part sprites, not the combination sprites.
                return GetImage(part[0]);
            }

            // The checks go from most to fewest parts, so a bigger combination wins over the pairs
            // it contains.
            if (part.Contains(BodyPart.Head)
                && part.Contains(BodyPart.Torso)
                && part.Contains(BodyPart.Leg))
            {
                return m_HeadTorsoLeg;
            }

            if (part.Contains(BodyPart.Torso)
                && part.Contains(BodyPart.Leg))
            {
                return m_TorsoLeg;
            }

            if (part.Contains(BodyPart.Head)
                && part.Contains(BodyPart.Torso))
            {
                return m_HeadTorso;
            }

            if (part.Contains(BodyPart.Head)
                && part.Contains(BodyPart.Leg))
            {
                return m_HeadLeg;
            }

            // Any other combination falls back to the leg image.
            return m_Leg;
        }

        /// <summary>
        /// Gets the body image for a single body part.
        /// </summary>
        /// <returns>The image.</returns>
        /// <param name="part">Body part type.</param>
        public Sprite GetImage(BodyPart part)
        {
            switch (part)
            {
                case BodyPart.Head:
                    return m_Head;
                case BodyPart.Torso:
                    return m_Torso;
                case BodyPart.Leg:
                    return m_Leg;
            }

            // An unknown part gives the leg image, not null.
            return m_Leg;
        }
    }
}
