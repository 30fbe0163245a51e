/*
 * Tile panel specialised for LeaderboardTile rows, with no added behaviour.
 */
namespace LanbeTia.Unity.Mmaf
{
	public class LeaderboardTilePanel : TilePanel<LeaderboardTile>
	{
	}
}
