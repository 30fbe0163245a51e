using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// Swaps a sprite that holds text for its version in the chosen language.
    /// </summary>
    public static class SpriteLocaliser
    {
        /// <summary>
        /// The sprite named like this one with the language's suffix ("_pt", "_es") from the
        /// resources' Localised folder; the sprite itself in English or when there is none.
        /// </summary>
        public static Sprite Localise(Sprite sprite)
        {
            if (sprite == null)
            {
                return null;
            }
            string suffix;
            switch (Localiser.Instance.GetLanguage())
            {
                case LanguageType.BrazilianPortuguese: suffix = "_pt"; break;
                case LanguageType.Spanish: suffix = "_es"; break;
                default: return sprite;
            }
            Sprite localised = Resources.Load<Sprite>("Localised/" + sprite.name + suffix);
            return localised != null ? localised : sprite;
        }
    }
}
