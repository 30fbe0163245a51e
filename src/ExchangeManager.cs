using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// Stages the exchanges of a turn. A side with no card in an exchange is shown by its
    /// fighter's avatar, the panel's child named "Avatar".
    /// </summary>
    public static class ExchangeManager
    {
        #region Constants
        public const string Avatar = "Avatar";
        #endregion

        #region Methods
        public static bool IsAvatar(GameObject obj)
        {
            return obj.name == Avatar;
        }
        #endregion
    }
}
