namespace Gardalor.GUI.Videowall
{
    internal class VideowallGridTypeEx
    {
        private readonly int _rows;
        private readonly int _columns;

        public VideowallGridTypeEx(int rows, int columns)
        {
            _rows = rows;
            _columns = columns;
        }

        public int GetVerticalCellsCount()
        {
            return _rows;
        }

        public int GetColumnCount()
        {
            return _columns;
        }
    }
}
