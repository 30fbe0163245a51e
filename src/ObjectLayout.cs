using System.Collections.Generic;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Lays objects out in a grid of cells from the top left corner: a vertical layout
    /// fills rows of a set number of columns, a horizontal one columns of a set number of rows;
    /// the last line is filled up with empty cells.
    /// </summary>
    public class ObjectLayout : MonoBehaviour
    {
        #region Fields
        [SerializeField] private Vector2 m_CellSize = new Vector2(100f, 100f);
        [SerializeField] private Vector2 m_Spacing;
        [SerializeField] private ScrollDirection m_Direction = ScrollDirection.Vertical;
        [SerializeField] private int m_Lines = 1;
        #endregion

        #region Properties
        /// <summary>A cell with the spacing after it.</summary>
        public Vector2 PaddedCell
        {
            get { return m_CellSize + m_Spacing; }
        }
        #endregion

        #region Methods
        /// <summary>The cells of the grid that holds that many objects: whole lines, at least one.</summary>
        public LayoutGrid GetLayout(int count)
        {
            int lines = Mathf.Max(1, m_Lines);
            int length = Mathf.Max(1, Mathf.CeilToInt(count / (float)lines));
            bool vertical = m_Direction == ScrollDirection.Vertical;
            var grid = vertical ? new Vector2(lines, length) : new Vector2(length, lines);
            var positions = new List<Rect>();
            Vector2 padded = PaddedCell;

            for (int i = 0; i < lines * length; i++)
            {
                int column = vertical ? i % lines : i / lines;
                int row = vertical ? i / lines : i % lines;
                positions.Add(new Rect(column * padded.x, -row * padded.y, m_CellSize.x, m_CellSize.y));
            }

            return new LayoutGrid(positions, grid, Vector2.Scale(grid, padded) - m_Spacing);
        }
        #endregion
    }
}
