using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// The panel of one fighter in the combat hud; its child "Exchange" holds the numbered slots
    /// the cards move to for an exchange.
    /// </summary>
    public class FighterPanel : MonoBehaviour
    {
    }
}
