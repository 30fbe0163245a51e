namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Screen of the fighter's decks of moves.
    /// </summary>
    public class DeckHud : HudController
    {
    }
}
