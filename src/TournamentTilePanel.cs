/*
 * Tile panel fixed to tournament tiles, adding nothing to the base panel.
 */
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
	public class TournamentTilePanel : TilePanel<TournamentTile> {

	}
}
