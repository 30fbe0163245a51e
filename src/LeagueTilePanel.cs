/*
 * Tile panel specialised for LeagueTile entries, with no added behaviour.
 */
namespace LanbeTia.Unity.Mmaf
{
	public class LeagueTilePanel : TilePanel<LeagueTile>
	{
	}
}
