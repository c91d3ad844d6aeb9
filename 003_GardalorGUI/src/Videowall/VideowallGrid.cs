using GUISDK.Themes;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Gardalor.GUI.Videowall
{
    internal class VideowallGrid : Grid
    {
        /// <summary>
        /// Defaults to true; when false, OnRender skips all line drawing and only the base
        /// rendering runs.
        /// </summary>
        public static readonly DependencyProperty ShowCustomGridLinesProperty =
            DependencyProperty.Register("ShowCustomGridLines", typeof(bool), typeof(VideowallGrid), new UIPropertyMetadata(true));

        public static readonly DependencyProperty GridLineBrushProperty = DependencyProperty.Register("GridLineBrush",
            typeof(Brush), typeof(VideowallGrid), new UIPropertyMetadata(StyleDictionary.DarkGrayBrush));

        /// <summary>
        /// Used as the width of a new Pen created for each line drawn.
        /// </summary>
        public static readonly DependencyProperty GridLineThicknessProperty = DependencyProperty.Register("GridLineThickness",
            typeof(double), typeof(VideowallGrid), new UIPropertyMetadata(0.3));

        static VideowallGrid()
        {
            // Makes implicit style lookup use this type's own key instead of the base Grid's.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(VideowallGrid), new FrameworkPropertyMetadata(typeof(VideowallGrid)));
        }

        public bool ShowCustomGridLines
        {
            get
            {
                return (bool)GetValue(ShowCustomGridLinesProperty);
            }
            set
            {
                SetValue(ShowCustomGridLinesProperty, value);
            }
        }

        public Brush GridLineBrush
        {
            get
            {
                return (Brush)GetValue(GridLineBrushProperty);
            }
            set
            {
                SetValue(GridLineBrushProperty, value);
            }
        }

        public double GridLineThickness
        {
            get
            {
                return (double)GetValue(GridLineThicknessProperty);
            }
            set
            {
                SetValue(GridLineThicknessProperty, value);
            }
        }

        /// <summary>
        /// For each cell, draws two vertical lines at column Offset ±3 and two horizontal lines at
        /// row Offset ±3, each spanning the cell minus 3 at both ends. For example, in the cell at
        /// column Offset 80 and row Offset 60 with height 60, the vertical lines sit at x=83 and
        /// x=77 and run from y=63 to y=117.
        /// </summary>
        protected override void OnRender(DrawingContext dc)
        {
            if (ShowCustomGridLines)
            {
                foreach (RowDefinition rowDefinition in RowDefinitions)
                {
                    foreach (ColumnDefinition colDefinition in ColumnDefinitions)
                    {
                        // рисуем левые сплошные линии
                        dc.DrawLine(new Pen(GridLineBrush, GridLineThickness), new Point(colDefinition.Offset + 3, rowDefinition.Offset + 3),
                            new Point(colDefinition.Offset + 3, rowDefinition.Offset + rowDefinition.ActualHeight - 3));

                        // The -3 line falls in the previous column's area. For the first column,
                        // whose Offset is 0, it lands at x=-3, left of the grid's origin.
                        dc.DrawLine(new Pen(GridLineBrush, GridLineThickness), new Point(colDefinition.Offset - 3, rowDefinition.Offset + 3),
                            new Point(colDefinition.Offset - 3, rowDefinition.Offset + rowDefinition.ActualHeight - 3));

                        // рисуем верхние сплошные линии
                        dc.DrawLine(new Pen(GridLineBrush, GridLineThickness), new Point(colDefinition.Offset + 3, rowDefinition.Offset + 3),
                            new Point(colDefinition.Offset + colDefinition.ActualWidth - 3, rowDefinition.Offset + 3));

                        dc.DrawLine(new Pen(GridLineBrush, GridLineThickness), new Point(colDefinition.Offset + 3, rowDefinition.Offset - 3),
                            new Point(colDefinition.Offset + colDefinition.ActualWidth - 3, rowDefinition.Offset - 3));
                    }
                }

                // рисуем правые линии
                foreach (RowDefinition rowDefinition in RowDefinitions)
                {
                    // The per-cell loop only draws lines near each cell's left and top edges, so a
                    // single right border is drawn here for every row, measured from the grid's
                    // own ActualWidth.
                    dc.DrawLine(new Pen(GridLineBrush, GridLineThickness), new Point(ActualWidth - 3, rowDefinition.Offset + 3),
                        new Point(ActualWidth - 3, rowDefinition.Offset + rowDefinition.ActualHeight - 3));
                }

                // рисуем нижние линии
                foreach (ColumnDefinition colDefinition in ColumnDefinitions)
                {
                    // This is the matching single bottom border for every column, placed 3 units
                    // above ActualHeight.
                    dc.DrawLine(new Pen(GridLineBrush, GridLineThickness), new Point(colDefinition.Offset + 3, ActualHeight - 3),
                        new Point(colDefinition.Offset + colDefinition.ActualWidth - 3, ActualHeight - 3));
                }
            }

            base.OnRender(dc);
        }

        /// <summary>
        /// Discards all existing definitions before adding new ones. With zero or negative counts
        /// the loops add nothing, and the line-drawing loops in OnRender then have nothing to
        /// iterate.
        /// </summary>
        public void SetGridsAndColumnsCounts(int columnsCount, int rowsCount)
        {
            ColumnDefinitions.Clear();
            RowDefinitions.Clear();

            for (int i = 0; i < columnsCount; i++)
            {
                var columnDefinition = new ColumnDefinition();

                // ReSharper disable once StringLiteralTypo
                columnDefinition.SharedSizeGroup = "CustomGridControlWidth";
                // With equal minimum and maximum, every column is pinned at 80 units, so 4 columns
                // take 320.
                columnDefinition.MinWidth = 80;
                columnDefinition.MaxWidth = 80;
                ColumnDefinitions.Add(columnDefinition);
            }

            for (int i = 0; i < rowsCount; i++)
            {
                var rowDefinition = new RowDefinition();

                // ReSharper disable once StringLiteralTypo
                rowDefinition.SharedSizeGroup = "CustomGridControlHeight";
                // Rows are pinned the same way, at 60 units each.
                rowDefinition.MinHeight = 60;
                rowDefinition.MaxHeight = 60;
                RowDefinitions.Add(rowDefinition);
            }
        }
    }
}
