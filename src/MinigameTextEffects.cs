/*
 * Plays a random feedback sprite for a minigame type and result. When Utilities.GetRandomBool(100)
 * is true, it swaps a sprite from m_SpriteMap into the message effect and plays it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    public class MinigameTextEffects : MonoBehaviour
    {
        [SerializeField]
        MinigameTextSprites m_SpriteMap;

        [SerializeField]
        AnimationEffect m_FxMessage;

        public void PlayFx(MinigameType type, MinigameSuccess success)
        {
            if (!Utilities.GetRandomBool(100))
            {
                return;
            }

            List<Sprite> sprites = m_SpriteMap.GetImages(type, success);

            var img = sprites.GetRandom();
            m_FxMessage.ReplaceSprite(img);

            m_FxMessage.Play();
        }
    }
}
