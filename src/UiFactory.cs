/*
 * Creates a named Image child under a parent and assigns the sprite.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LanbeTia.Unity.Mmaf
{
    public static class UiFactory
    {
        public static Image CreateImage(Transform parent, string name, Sprite sprite)
        {
            Image image = UnityFactory.CreateChild<Image>(parent, name);

            image.sprite = sprite;

            if (sprite != null)
            {
                // A sprite with any non-zero border is drawn sliced so its border is not
                // stretched; null or borderless sprites keep the default type.
                if (sprite.border.sqrMagnitude != 0)
                {
                    image.type = Image.Type.Sliced;
                }
            }

            return image;
        }
    }
}
