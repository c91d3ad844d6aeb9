/*
 * Holds grid size and selection state as settable properties, with two checks built on them:
 * whether the selected cell is the right-bottom place, and whether a column and row index pair
 * hits the last column and row.
 */
namespace Gardalor.GUI.IssueNotification
{
    class GridInfoProvider
    {
        public GridInfoProvider()
        {
            // -1 stands for no place or no selection until a caller assigns real indexes.
            RightBottomPlaceIndex = -1;
            SelectedCellIndex = -1;
            LastSelectedCellIndex = -1;
        }

        public int ColumnCount { get; set; }
        public int RowCount { get; set; }
        public int RightBottomPlaceIndex { get; set; }
        public bool IsRightBottomCellSmall { get; set; }
        public bool IsArchiveGridMode { get; set; }
        public int SelectedCellIndex { get; set; }
        public int LastSelectedCellIndex { get; set; }
        public bool IsActiveCellInArchiveMode { get; set; }

        public bool IsRightBottomCellSelected()
        {
            return SelectedCellIndex == RightBottomPlaceIndex;
        }

        public void UpdateGridRowsAndColumnsCount(int columnCount, int rowCount)
        {
            // A zero count is raised to 1 so the grid always reports at least one column and one
            // row.
            ColumnCount = columnCount == 0 ? 1 : columnCount;
            RowCount = rowCount == 0 ? 1 : rowCount;
        }

        public bool IsViewerInRightBottomCell(int columnIndex, int rowIndex)
        {
            // Indexes are compared to counts directly, so they are 1-based: in a 3x2 grid only
            // column 3, row 2 matches.
            var isRightColumn = columnIndex == ColumnCount;
            var isBottomRow = rowIndex == RowCount;

            return isRightColumn && isBottomRow;
        }
    }
}
