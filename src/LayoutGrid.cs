using System.Collections.Generic;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 The cells an <see cref="ObjectLayout"/> gives for a number of objects: each cell's
    /// rectangle from the top left corner (y growing downward as negative values), the number of
    /// columns and rows, and the size that holds them all.
    /// </summary>
    public class LayoutGrid
    {
        #region Properties
        public List<Rect> Positions { get; private set; }

        /// <summary>Columns (x) and rows (y).</summary>
        public Vector2 GridSize { get; private set; }

        public Vector2 MaxSize { get; private set; }
        #endregion

        #region Methods
        public LayoutGrid(List<Rect> positions, Vector2 gridSize, Vector2 maxSize)
        {
            Positions = positions;
            GridSize = gridSize;
            MaxSize = maxSize;
        }
        #endregion
    }
}
