/*
 * A tile panel for MessageTile, adding no members of its own.
 */
namespace LanbeTia.Unity.Mmaf
{
	public class MessageTilePanel : TilePanel<MessageTile>
	{
	}
}
