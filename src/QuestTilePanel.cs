namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 The quest dialog's list of quests.
    /// </summary>
    public class QuestTilePanel : TilePanel<QuestTile>
    {
    }
}
