namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// What a friend tile shows; the game names it only as the argument of a fight handler.
    /// </summary>
    public class FriendTileInfo
    {
    }
}
