
/*
 * Tile panel for QuestionTile, adding no behaviour of its own.
 */
namespace LanbeTia.Unity.Mmaf
{
	public class QuestionTilePanel : TilePanel<QuestionTile>
	{
	}
}
