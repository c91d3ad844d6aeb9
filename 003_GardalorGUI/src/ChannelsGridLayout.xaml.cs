/*
 * Lays out a fixed pool of bordered channel slots in a WPF Grid according to a chosen layout kind,
 * and shows separator lines for it. InitBorders fills two parallel lists, one Border per slot and
 * the ContentControl inside it, and SetPanel and the lookup methods address slots by that shared
 * index. Assigning Type calls Clear, which detaches the borders, resets their spans and drops all
 * row and column definitions. One builder method then defines star-sized rows and columns, adds
 * the first ChannelsCount borders as children, places them and makes the needed named Line
 * elements visible. Because the same Border and ContentControl objects are reused, content put
 * into slot i stays with slot i across layout changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using GUISDK.Themes;
using System.Windows.Shapes;

namespace Gardalor.GUI
{
    public partial class ChannelsGridLayout : Grid, IViewersGrid
    {
        /// <summary>
        /// Current layout kind. It starts at the enum's default value and is replaced only through
        /// the Type setter, which compares against it to decide whether to rebuild.
        /// </summary>
        Config.GridTypes _type;

        /// <summary>
        /// Dependency property behind StrokeThickness, registered on this class with a default of 1
        /// so it can be set from XAML, styles or bindings.
        /// </summary>
        public static readonly DependencyProperty StrokeThicknessProperty =
            DependencyProperty.Register("StrokeThickness", typeof(int), typeof(ChannelsGridLayout),
                new PropertyMetadata(1));

        /// <summary>
        /// Dependency property behind StrokeBrush. Its default is the shared
        /// StyleDictionary.GrayBrush instance, the same brush InitBorders gives each channel
        /// border.
        /// </summary>
        public static readonly DependencyProperty StrokeBrushProperty =
            DependencyProperty.Register("StrokeBrush", typeof(Brush), typeof(ChannelsGridLayout),
                new PropertyMetadata(StyleDictionary.GrayBrush));

        /// <summary>
        /// Number of borders the last builder added as children. Slots with an index at or above it
        /// keep their content but are not in the visual tree until a layout with more cells is
        /// chosen.
        /// </summary>
        public int ChannelsCount { get; private set; }

        /// <summary>
        /// CLR wrapper that reads and writes through the dependency property, so values set here
        /// and values set in markup share one stored value.
        /// </summary>
        public new int StrokeThickness
        {
            get { return (int)GetValue(StrokeThicknessProperty); }
            set { SetValue(StrokeThicknessProperty, value); }
        }

        /// <summary>
        /// CLR wrapper over StrokeBrushProperty; the registration declares the type as Brush, so
        /// the property system only accepts brushes.
        /// </summary>
        public Brush StrokeBrush
        {
            get { return (Brush)GetValue(StrokeBrushProperty); }
            set { SetValue(StrokeBrushProperty, value); }
        }

        /// <summary>
        /// Pool of channel borders in slot order. Each builder places a prefix of this list, slots
        /// 0 to ChannelsCount - 1, so the list must hold at least that many borders before a layout
        /// is built.
        /// </summary>
        private readonly List<Border> _borders = new List<Border>();
        /// <summary>
        /// ContentControl inside each border, so _places[i] is the child of _borders[i]. The two
        /// lists grow together in InitBorders and share indices.
        /// </summary>
        private readonly List<ContentControl> _places = new List<ContentControl>();


        /// <summary>
        /// InitializeComponent loads the markup for this partial class. No channel borders exist at
        /// this point, so InitBorders has to run before Type selects any layout.
        /// </summary>
        public ChannelsGridLayout()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Selects the layout. Setting a new value rebuilds the grid from scratch: definitions,
        /// children and visible lines all come from the chosen builder.
        /// </summary>
        public Config.GridTypes Type
        {
            get { return _type; }
            set
            {
                // An unchanged value returns before Clear, so the current children, definitions
                // and lines stay exactly as they are.
                if (value == _type) return;

                // Stored before building, so the field already reports the new kind even if a
                // builder throws partway through, for example when the pool holds too few borders.
                _type = value;

                // Clear must come first. The builders add borders to Children again, and WPF
                // refuses to add an element that already has a parent, so leftover children or
                // definitions would mix two layouts or throw.
                Clear();

                // Each enum value maps to one builder. The builder, not the enum name, decides the
                // row and column counts and ChannelsCount, so read the builder when changing a
                // case.
                switch (_type)
                {
                    case Config.GridTypes.Grid2X1:
                        ConstructGridType2();
                        break;
                    case Config.GridTypes.Grid3X3:
                        ConstructGridType3();
                        break;
                    case Config.GridTypes.Grid4X2:
                        ConstructGridType4();
                        break;
                    case Config.GridTypes.Grid5X5WithoutCenterS:
                        ConstructGridType5();
                        break;
                    case Config.GridTypes.Grid1X4:
                        ConstructGridType1X4();
                        break;
                    case Config.GridTypes.Grid5X1:
                        ConstructGridType5X1();
                        break;
                    case Config.GridTypes.Grid3X2:
                        ConstructGridType3X2();
                        break;
                    case Config.GridTypes.Grid6:
                        ConstructGridType6();
                        break;
                    case Config.GridTypes.Grid1PlusS2PlusHo3:
                        ConstructGridType7();
                        break;
                    case Config.GridTypes.Grid8X2:
                        ConstructGridType4X2();
                        break;
                    case Config.GridTypes.Grid8X3WithoutCenterS:
                        ConstructGridType8();
                        break;
                    case Config.GridTypes.Grid3X3WithoutCenterS:
                        ConstructGridType9();
                        break;
                    case Config.GridTypes.Grid2S4V4:
                        ConstructGridType10();
                        break;
                    case Config.GridTypes.Grid4X4WithoutCenterS:
                        ConstructGridType12();
                        break;
                    case Config.GridTypes.Grid4X4WithoutCenterS2:
                        ConstructGridType13();
                        break;
                    case Config.GridTypes.Grid4X4:
                        ConstructGridType16();
                        break;
                    case Config.GridTypes.Grid4X5:
                        ConstructGridType20();
                        break;
                    case Config.GridTypes.Grid4X6:
                        ConstructGridType24();
                        break;
                    case Config.GridTypes.Grid5X5:
                        ConstructGridType25();
                        break;
                    case Config.GridTypes.Grid5X6:
                        ConstructGridType30();
                        break;
                    case Config.GridTypes.Grid6X6:
                        ConstructGridType36();
                        break;
                    case Config.GridTypes.Grid6X7:
                        ConstructGridType42();
                        break;
                    case Config.GridTypes.Grid7X7:
                        ConstructGridType49();
                        break;
                    case Config.GridTypes.Grid7X8:
                        ConstructGridType56();
                        break;
                    case Config.GridTypes.Grid8X8:
                        ConstructGridType64();
                        break;
                    case Config.GridTypes.Grid9X9:
                        ConstructGridType81();
                        break;
                    case Config.GridTypes.Grid10X10:
                        ConstructGridType100();
                        break;
                    case Config.GridTypes.Grid10X11:
                        ConstructGridType110();
                        break;
                    case Config.GridTypes.Grid10X15:
                        ConstructGridType150();
                        break;
                    case Config.GridTypes.Grid12X14:
                        ConstructGridType168();
                        break;
                    case Config.GridTypes.Grid13X14:
                        ConstructGridType182();
                        break;
                    case Config.GridTypes.Grid14X16Strip5:
                        ConstructGridType204();
                        break;
                    case Config.GridTypes.Grid14X16:
                        ConstructGridType224();
                        break;
                    case Config.GridTypes.Grid15X16:
                        ConstructGridType240();
                        break;
                    case Config.GridTypes.Grid16X16:
                        ConstructGridType256();
                        break;
                    case Config.GridTypes.Grid16X22WithoutCenterS4:
                        ConstructGridType262();
                        break;
                    case Config.GridTypes.Grid2x4:
                        ConstructGridType2x4();
                        break;
                    case Config.GridTypes.Grid12X11:
                        ConstructGridType12X11();
                        break;
                    case Config.GridTypes.Grid17:
                        ConstructGridType17();
                        break;
                    // Any value not listed falls back to a single cell holding slot 0.
                    default:
                        ConstructGridType1();
                        break;
                }
 
                // Forces a synchronous measure and arrange so the new positions take effect at
                // once.
                try
                {
                    this.UpdateLayout();
                }
                catch (Exception ex)
                {
                    // A layout failure is passed to the LogError extension with a message and is
                    // not rethrown, so the setter itself returns normally.
                    ex.LogError("error while update layout");
                }

            }
        }

        /// <summary>
        /// Plain grid of 12 rows by 11 columns, 132 equal cells, built with the shared helpers.
        /// </summary>
        void ConstructGridType12X11()
        {
            // Set before InitializeMainGrid, which takes it as the number of borders to add.
            ChannelsCount = 12*11;

            InitializeMainGrid(12, 11, ChannelsCount);
            for (int i = 0; i < 12; i++)
            {
                for (int j = 0; j < 11; j++)
                {
                    // Row-major slot index with 11 columns per row: row 2, column 3 is slot 11 * 2
                    // + 3 = 25.
                    var board = _borders[11 * i + j];
                    SetRow(board, i);
                    SetColumn(board, j);
                }
            }

            // Shows separator lines sized to span all 12 rows and all 11 columns.
            ShowMainGridLines(12, 11);
        }

        /// <summary>
        /// Seventeen slots on a 5 by 5 equal grid: sixteen single cells form the outer ring, and
        /// the last slot is one cell covering the inner 3 by 3 block. No separator lines are shown.
        /// </summary>
        void ConstructGridType17()
        {
            for (int i = 0; i < 5; i++)
            {
                var rowDefinition = new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star)
                };
                RowDefinitions.Add(rowDefinition);
            }

            for (int i = 0; i < 5; i++)
            {
                var colDefinition = new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star)
                };
                ColumnDefinitions.Add(colDefinition);
            }

            // Borders 0 to 16 are added in one pass before positioning; the fill order of the
            // loops below ties each slot index to a ring position.
            ChannelsCount = 17;

            for (int i = 0; i < ChannelsCount; i++)
            {
                Children.Add(_borders[i]);
            }

            // Running slot index shared by the loops; each loop continues where the previous one
            // stopped.
            int children = 0;

            // Top row, columns 0 to 4: slots 0 to 4.
            for (int c = 0; c < 5; c++)
            {
                SetRow(_borders[children], 0);
                SetColumn(_borders[children], c);
                children++;
            }

            // Left column, rows 1 to 4: slots 5 to 8, the last being the bottom-left corner.
            for (int r = 1; r < 5; r++)
            {
                SetRow(_borders[children], r);
                SetColumn(_borders[children], 0);
                children++;
            }

            // Right column, rows 1 to 4: slots 9 to 12, ending at the bottom-right corner.
            for (int r = 1; r < 5; r++)
            {
                SetRow(_borders[children], r);
                SetColumn(_borders[children], 4);
                children++;
            }

            // Bottom row between the two corners, columns 1 to 3: slots 13 to 15, since both
            // corners are already taken.
            for (int c = 1; c < 4; c++)
            {
                SetRow(_borders[children], 4);
                SetColumn(_borders[children], c);
                children++;
            }

            // children is now 16, the last slot. It starts at row 1, column 1 and spans three rows
            // and three columns, filling the interior: 5 + 4 + 4 + 3 + 1 = 17 slots.
            var centerBoard = _borders[children];
            SetRow(centerBoard, 1);
            SetColumn(centerBoard, 1);
            SetRowSpan(centerBoard, 3);
            SetColumnSpan(centerBoard, 3);
        }

        /// <summary>
        /// Six slots on 4 rows by 5 equal columns: two tall cells of two columns each side by side,
        /// then a strip of four single cells down the last column.
        /// </summary>
        void ConstructGridType2x4()
        {
            for (int i = 0; i < 4; i++)
            {
                var rowDefinition = new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star)
                };
                RowDefinitions.Add(rowDefinition);
            }

            for (int i = 0; i < 5; i++)
            {
                var colDefinition = new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star)
                };
                ColumnDefinitions.Add(colDefinition);
            }

            // Only 6 borders cover the 20 grid cells; the two spans take up the other 14 cells.
            ChannelsCount = 6;

            for (int i = 0; i < ChannelsCount; i++)
            {
                Children.Add(_borders[i]);
            }

            // Slot 0 covers columns 0 and 1 over all four rows, two fifths of the width.
            var centerBoard = _borders[0];
            SetRow(centerBoard, 0);
            SetColumn(centerBoard, 0);
            SetRowSpan(centerBoard, 4);
            SetColumnSpan(centerBoard, 2);

            // Slot 1 covers columns 2 and 3 over all four rows, so the two large cells are the
            // same size.
            var centerBoard2 = _borders[1];
            SetRow(centerBoard2, 0);
            SetColumn(centerBoard2, 2);
            SetRowSpan(centerBoard2, 4);
            SetColumnSpan(centerBoard2, 2);

            // Slots 2 to 5 stack in column 4, one per row.
            SetRow(_borders[2], 0);
            SetColumn(_borders[2], 4);

            SetRow(_borders[3], 1);
            SetColumn(_borders[3], 4);

            SetRow(_borders[4], 2);
            SetColumn(_borders[4], 4);

            SetRow(_borders[5], 3);
            SetColumn(_borders[5], 4);

            // Only the row span of vertLine1 and vertLine3 is set. Clear hides lines without
            // resetting their attached row and column values, so any position not set here keeps
            // the value from the markup or from an earlier layout.
            vertLine1.Visibility = Visibility.Visible;
            SetRowSpan(vertLine1, 4);

            vertLine3.Visibility = Visibility.Visible;
            SetRowSpan(vertLine3, 4);

            // The four horizontal lines are moved into column 4, so they divide only the stacked
            // small cells; their rows and spans are not set here.
            horizLine0.Visibility = Visibility.Visible;
            SetColumn(horizLine0, 4);

            horizLine1.Visibility = Visibility.Visible;
            SetColumn(horizLine1, 4);

            horizLine2.Visibility = Visibility.Visible;
            SetColumn(horizLine2, 4);

            horizLine3.Visibility = Visibility.Visible;
            SetColumn(horizLine3, 4);
        }

        /// <summary>
        /// Tears down the current layout so a builder can start from an empty grid. Borders leave
        /// Children but stay in the pool with their content. Their row and column values are left
        /// as they were, and each builder sets both for every border it places.
        /// </summary>
        public void Clear()
        {
            // Goes over the whole pool, not just the first ChannelsCount borders, so it does not
            // depend on which layout was active.
            foreach (var border in _borders)
            {
                this.Children.Remove(border);
                // Spans go back to 1, so builders only set spans on cells meant to be larger. A
                // span left from a previous layout would otherwise stretch a cell that should be
                // single.
                SetRowSpan(border, 1);
                SetColumnSpan(border, 1);
            }

            // With no definitions left, the Grid has one implicit row and column, which is what
            // the one-cell layout relies on.
            RowDefinitions.Clear();
            ColumnDefinitions.Clear();

            // Separator lines are the Line children of this Grid, picked by name. A name
            // containing vertLine or horizLine is hidden, and any other Line is left alone.
            // ToArray takes a snapshot of the children before the loops run.
            var lines = Children.Cast<UIElement>().Where(x => x is Line).Cast<Line>().ToArray();
            foreach (var vertLine in lines.Where(x => x.Name.Contains("vertLine")))
            {
                // Hidden, not Collapsed: the line is still measured and arranged but not drawn.
                vertLine.Visibility = Visibility.Hidden;
            }
            foreach (var horizLine in lines.Where(x => x.Name.Contains("horizLine")))
            {
                horizLine.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Creates maxChannelPanels new slots, each a Border holding an empty ContentControl, and
        /// appends them to both lists in step. A second call appends more slots after the existing
        /// ones rather than replacing them. The pool size limits which layouts can be built,
        /// because builders index the list up to ChannelsCount - 1 and a shorter list throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void InitBorders(int maxChannelPanels, int tleft, int ttop)
        {
            for (int i = 0; i < maxChannelPanels; i++)
            {
                // Only the left and top edges get a thickness, tleft and ttop. With right and
                // bottom at 0, two neighbouring cells do not draw a double line where they meet.
                var channelBorder = new Border()
                {
                    BorderBrush = StyleDictionary.GrayBrush,
                    BorderThickness = new Thickness(tleft, ttop, 0, 0),
                };

                // Border and place are appended together so their indices stay equal.
                _borders.Add(channelBorder);

                ContentControl pl = new ContentControl();

                _places.Add(pl);

                // The ContentControl becomes the border's child, so content set later through
                // SetPanel appears inside this border wherever the layout places it.
                channelBorder.Child = pl;
            }
        }

        /// <summary>
        /// Puts a panel into a slot by replacing the place's content; whatever the slot held before
        /// is removed from it. An index outside 0 to _places.Count - 1 throws. The slot does not
        /// have to be part of the current layout.
        /// </summary>
        public void SetPanel(int index, FrameworkElement panel)
        {
            _places[index].Content = panel;
        }

        /// <summary>
        /// Recomputes the thickness of the first maxChannelPanels borders from their current grid
        /// position. The left edge is dropped in column 0 and the top edge in row 0, so the outer
        /// edge of the grid gets no line.
        /// </summary>
        public void SetBordersThickness(int maxChannelPanels, Thickness thickness)
        {
            for (int i = 0; i < maxChannelPanels; i++)
            {
                // Indices past the pool size are skipped, so maxChannelPanels may be larger than
                // the pool.
                if (_borders.Count > i)
                {
                    // Reads the attached Column and Row, which stay set after Clear, so borders
                    // outside the current layout are judged by their last position. A cell
                    // spanning from column 0 counts as first in its row.
                    var firstPanelInRow = GetColumn(_borders[i]) == 0;
                    var firstPanelInColumn = GetRow(_borders[i]) == 0;

                    // Example: thickness (1,1,0,0) on a border at row 2, column 0 becomes
                    // (0,1,0,0); at row 0, column 0 it becomes (0,0,0,0). Right and bottom pass
                    // through unchanged.
                    _borders[i].BorderThickness = new Thickness(
                        firstPanelInRow ? 0 : thickness.Left,
                        firstPanelInColumn ? 0 : thickness.Top,

                        thickness.Right, thickness.Bottom);
                }
            }
        }

        /// <summary>
        /// Returns the slot's ContentControl itself; an index out of range throws.
        /// </summary>
        internal ContentControl GetPlace(int index)
        {
            return _places[index];
        }

        /// <summary>
        /// Reverse of GetPlace through List.IndexOf; returns -1 when the control is not one of the
        /// slots.
        /// </summary>
        internal int IndexOfPlace(ContentControl target)
        {
            return _places.IndexOf(target);
        }

        /// <summary>
        /// Bounds-checked: returns null for an index out of range, for an empty slot, or when the
        /// slot holds something other than a VideoViewer.
        /// </summary>
        public VideoViewer FindVideoViewer(int index)
        {
            return index >= 0 && index < _places.Count ? _places[index].Content as VideoViewer : null;
        }

        /// <summary>
        /// Collects each VideoViewer in slot order, including those in slots outside the current
        /// layout; empty slots and other content types are skipped.
        /// </summary>
        public List<VideoViewer> GetViewers()
        {
            return _places.Select(place => place.Content).OfType<VideoViewer>().ToList();
        }

        /// <summary>
        /// Finds the slot holding this exact viewer instance by reference and returns -1 when none
        /// does. A null argument matches the first empty slot.
        /// </summary>
        public int FindVideoViewerIndex(VideoViewer viewer)
        {
            return _places.FindIndex(place => ReferenceEquals(place.Content, viewer));
        }

        /// <summary>
        /// Same reference search as FindVideoViewerIndex, for a GridCellStub; -1 when absent, and a
        /// null argument matches the first empty slot.
        /// </summary>
        public int FindGridCellStubIndex(GridCellStub gridCellStub)
        {
            return _places.FindIndex(place => ReferenceEquals(place.Content, gridCellStub));
        }

        /// <summary>
        /// Shared setup for the uniform layouts: rowCount equal star rows, colCount equal star
        /// columns, and borders 0 to channelCount - 1 added as children. Placing the borders is
        /// left to the caller.
        /// </summary>
        void InitializeMainGrid(int rowCount, int colCount, int channelCount)
        {
            for (int i = 0; i < rowCount; i++)
            {
                var rowDefinition = new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star)
                };
                RowDefinitions.Add(rowDefinition);
            }

            for (int i = 0; i < colCount; i++)
            {
                var colDefinition = new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star)
                };
                ColumnDefinitions.Add(colDefinition);
            }

            // A channelCount larger than the pool throws when the list is indexed.
            for (int i = 0; i < channelCount; i++)
            {
                Children.Add(_borders[i]);
            }
        }
        /// <summary>
        /// Shows and stretches separator lines for a uniform grid. It takes up to colCount vertical
        /// and rowCount horizontal lines in the order they appear among the children. Each vertical
        /// line gets its row start and row span, each horizontal line its column start and column
        /// span; the other axis keeps its earlier value.
        /// </summary>
        void ShowMainGridLines(int rowCount, int colCount)
        {
            var lines = Children.Cast<UIElement>().Where(x => x is Line).Cast<Line>().ToArray();

            // Each chosen vertical line starts at row 0 and spans all rowCount rows. If fewer such
            // lines exist, Take returns only those.
            foreach (var vertLine in lines.Where(x => x.Name.Contains("vertLine")).Take(colCount))
            {
                vertLine.Visibility = Visibility.Visible;
                SetRow(vertLine, 0);
                SetRowSpan(vertLine, rowCount);
            }

            // Each chosen horizontal line starts at column 0 and spans all colCount columns.
            foreach (var horizLine in lines.Where(x => x.Name.Contains("horizLine")).Take(rowCount))
            {
                horizLine.Visibility = Visibility.Visible;
                SetColumn(horizLine, 0);
                SetColumnSpan(horizLine, colCount);
            }
        }

        /// <summary>
        /// Two equal cells side by side in one row.
        /// </summary>
        void ConstructGridType2()
        {
            for (int i = 0; i < 1; i++)
            {
                var rowDefinition = new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star)
                };
                RowDefinitions.Add(rowDefinition);
            }

            for (int i = 0; i < 2; i++)
            {
                var colDefinition = new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star)
                };
                ColumnDefinitions.Add(colDefinition);
            }

            this.ChannelsCount = 2;

            for (int i = 0; i < ChannelsCount; i++)
            {
                Children.Add(_borders[i]);
            }

            // Row-major with 2 columns per row; with one row this gives slot 0 to column 0 and
            // slot 1 to column 1.
            for (int row = 0; row < 1; row++)
            {
                for (int col = 0; col < 2; col++)
                {
                    SetRow(_borders[2 * row + col], row);
                    SetColumn(_borders[2 * row + col], col);
                }
            }

            // One vertical line over the single row divides the two cells.
            vertLine0.Visibility = Visibility.Visible;
            SetRow(vertLine0, 0);
            SetRowSpan(vertLine0, 1);
        }

        /// <summary>
        /// Three slots on a 2 by 2 grid: one wide cell across the top and two cells below it.
        /// </summary>
        void ConstructGridType3()
        {
            for (int i = 0; i < 2; i++)
            {
                var rowDefinition = new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star)
                };
                RowDefinitions.Add(rowDefinition);
            }

            for (int i = 0; i < 2; i++)
            {
                var colDefinition = new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star)
                };
                ColumnDefinitions.Add(colDefinition);
            }

            ChannelsCount = 3;

            for (int i = 0; i < ChannelsCount; i++)
            {
                Children.Add(_borders[i]);
            }

            // Slot 0 spans both columns of row 0.
            SetRow(_borders[0], 0);
            SetColumn(_borders[0], 0);
            SetColumnSpan(_borders[0], 2);

            SetRow(_borders[1], 1);
            SetColumn(_borders[1], 0);

            SetRow(_borders[2], 1);
            SetColumn(_borders[2], 1);

            // vertLine0 is limited to row 1, so the vertical divider shows only between the two
            // lower cells and not through the wide top cell.
            vertLine0.Visibility = Visibility.Visible;
            SetRow(vertLine0, 1);
            SetRowSpan(vertLine0, 1);

            // horizLine0 spans both columns, under the wide top cell.
            horizLine0.Visibility = Visibility.Visible;
            SetColumn(horizLine0, 0);
            SetColumnSpan(horizLine0, 2);
        }

        /// <summary>
        /// Four equal cells, 2 by 2, filled row by row, so slot 2 is bottom-left.
        /// </summary>
        void ConstructGridType4()
        {
            for (int i = 0; i < 2; i++)
            {
                var rowDefinition = new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star)
                };
                RowDefinitions.Add(rowDefinition);
            }

            for (int i = 0; i < 2; i++)
            {
                var colDefinition = new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star)
                };
                ColumnDefinitions.Add(colDefinition);
            }

            ChannelsCount = 4;

            for (int i = 0; i < ChannelsCount; i++)
            {
                Children.Add(_borders[i]);
            }

            for (int row = 0; row < 2; row++)
            {
                for (int col = 0; col < 2; col++)
                {
                    SetRow(_borders[2 * row + col], row);
                    SetColumn(_borders[2 * row + col], col);
                }
            }

            // One full-height vertical line and one full-width horizontal line form the cross
            // between the four cells.
            vertLine0.Visibility = Visibility.Visible;
            SetRow(vertLine0, 0);
            SetRowSpan(vertLine0, 2);

            horizLine0.Visibility = Visibility.Visible;
            SetColumn(horizLine0, 0);
            SetColumnSpan(horizLine0, 2);
        }

        /// <summary>
        /// Five slots on an 8 by 8 grid of equal tracks: a tall cell on the left and a 2 by 2 block
        /// of larger cells to its right. No separator lines are shown.
        /// </summary>
        void ConstructGridType5()
        {
            for (int i = 0; i < 8; i++)
            {
                var rowDefinition = new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star)
                };
                RowDefinitions.Add(rowDefinition);
            }

            for (int i = 0; i < 8; i++)
            {
                var colDefinition = new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star)
                };
                ColumnDefinitions.Add(colDefinition);
            }

            ChannelsCount = 5;

            for (int i = 0; i < ChannelsCount; i++)
            {
                Children.Add(_borders[i]);
            }

            // Slot 0 spans all 8 rows and columns 0 and 1, a quarter of the width.
            var children = 0;
            var centerBoard = _borders[children];

            SetRow(centerBoard, 0);
            SetColumn(centerBoard, 0);
            SetRowSpan(centerBoard, 8);
            SetColumnSpan(centerBoard, 2);

            // Rows 0 and 4, columns 2 and 5: slots 1 to 4 each span 4 rows and 3 columns, covering
            // columns 2-4 and 5-7 in the upper and lower halves. children is incremented before
            // use because slot 0 is already placed.
            for (int row = 0; row < 5; row += 4)
            {
                for (int col = 2; col < 6; col += 3)
                {
                    children++;
                    SetRow(_borders[children], row);
                    SetColumn(_borders[children], col);
                    SetRowSpan(_borders[children], 4);
                    SetColumnSpan(_borders[children], 3);
                }
            }
        }

        /// <summary>
        /// Eight equal cells in 2 rows of 4 columns; slot index is 4 * row + col, so row 1, column
        /// 2 is slot 6.
        /// </summary>
        void ConstructGridType4X2()
        {
            for (int i = 0; i < 2; i++)
            {
                var rowDefinition = new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star)
                };
                RowDefinitions.Add(rowDefinition);
            }

            for (int i = 0; i < 4; i++)
            {
                var colDefinition = new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star)
                };
                ColumnDefinitions.Add(colDefinition);
            }

            ChannelsCount = 8;

            for (int i = 0; i < ChannelsCount; i++)
            {
                Children.Add(_borders[i]);
            }

            for (int row = 0; row < 2; row++)
            {
                for (int col = 0; col < 4; col++)
                {
                    SetRow(_borders[4 * row + col], row);
                    SetColumn(_borders[4 * row + col], col);
                }
            }

            // Three full-height vertical lines and one full-width horizontal line separate the
            // cells.
            vertLine0.Visibility = Visibility.Visible;
            SetRow(vertLine0, 0);
            SetRowSpan(vertLine0, 2);

            vertLine1.Visibility = Visibility.Visible;
            SetRow(vertLine1, 0);
            SetRowSpan(vertLine1, 2);

            vertLine2.Visibility = Visibility.Visible;
            SetRow(vertLine2, 0);
            SetRowSpan(vertLine2, 2);

            horizLine0.Visibility = Visibility.Visible;
            SetColumn(horizLine0, 0);
            SetColumnSpan(horizLine0, 4);
        }

        /// <summary>
        /// Eight slots on a 4 by 4 grid: slot 0 covers the top-left 3 by 3, slots 1 to 3 stack in
        /// column 3 beside it, and slots 4 to 7 fill the bottom row.
        /// </summary>
        void ConstructGridType8()
        {
            for (int i = 0; i < 4; i++)
            {
                var rowDefinition = new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star)
                };
                RowDefinitions.Add(rowDefinition);
            }

            for (int i = 0; i < 4; i++)
            {
                var colDefinition = new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star)
                };
                ColumnDefinitions.Add(colDefinition);
            }

            ChannelsCount = 8;

            for (int i = 0; i < ChannelsCount; i++)
            {
                Children.Add(_borders[i]);
            }

            SetRow(_borders[0], 0);
            SetColumn(_borders[0], 0);
            SetRowSpan(_borders[0], 3);
            SetColumnSpan(_borders[0], 3);

            // Slots 1 to 3 take rows 0, 1 and 2 of column 3.
            SetRow(_borders[1], 0);
            SetColumn(_borders[1], 3);

            SetRow(_borders[2], 1);
            SetColumn(_borders[2], 3);

            SetRow(_borders[3], 2);
            SetColumn(_borders[3], 3);

            // Slots 4 to 7 take columns 0 to 3 of row 3; slot 7 is the bottom-right corner.
            SetRow(_borders[4], 3);
            SetColumn(_borders[4], 0);

            SetRow(_borders[5], 3);
            SetColumn(_borders[5], 1);

            SetRow(_borders[6], 3);
            SetColumn(_borders[6], 2);

            SetRow(_borders[7], 3);
            SetColumn(_borders[7], 3);

            // vertLine0 and vertLine1 are limited to row 3, the only row where columns 0 to 2 hold
            // separate cells, while vertLine2 runs the full height.
            vertLine0.Visibility = Visibility.Visible;
            SetRow(vertLine0, 3);
            SetRowSpan(vertLine0, 1);

            vertLine1.Visibility = Visibility.Visible;
            SetRow(vertLine1, 3);
            SetRowSpan(vertLine1, 1);

            vertLine2.Visibility = Visibility.Visible;
            SetRow(vertLine2, 0);
            SetRowSpan(vertLine2, 4);

            // horizLine0 and horizLine1 cover only column 3, between the stacked small cells,
            // while horizLine2 spans all four columns.
            horizLine0.Visibility = Visibility.Visible;
            SetColumn(horizLine0, 3);
            SetColumnSpan(horizLine0, 1);

            horizLine1.Visibility = Visibility.Visible;
            SetColumn(horizLine1, 3);
            SetColumnSpan(horizLine1, 1);

            horizLine2.Visibility = Visibility.Visible;
            SetColumn(horizLine2, 0);
            SetColumnSpan(horizLine2, 4);
        }

        /// <summary>
        /// Nine equal cells in a 3 by 3 grid, filled row by row; the centre cell is slot 4.
        /// </summary>
        void ConstructGridType9()
        {
            for (int i = 0; i < 3; i++)
            {
                var rowDefinition = new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star)
                };
                RowDefinitions.Add(rowDefinition);
            }

            for (int i = 0; i < 3; i++)
            {
                var colDefinition = new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star)
                };
                ColumnDefinitions.Add(colDefinition);
            }

            ChannelsCount = 9;

            for (int i = 0; i < ChannelsCount; i++)
            {
                Children.Add(_borders[i]);
            }

            for (int row = 0; row < 3; row++)
            {
                for (int col = 0; col < 3; col++)
                {
                    SetRow(_borders[3 * row + col], row);
                    SetColumn(_borders[3 * row + col], col);
                }
            }

            // Two vertical and two horizontal lines, each spanning the whole grid.
            vertLine0.Visibility = Visibility.Visible;
            SetRow(vertLine0, 0);
            SetRowSpan(vertLine0, 3);

            vertLine1.Visibility = Visibility.Visible;
            SetRow(vertLine1, 0);
            SetRowSpan(vertLine1, 3);

            horizLine0.Visibility = Visibility.Visible;
            SetColumn(horizLine0, 0);
            SetColumnSpan(horizLine0, 3);

            horizLine1.Visibility = Visibility.Visible;
            SetColumn(horizLine1, 0);
            SetColumnSpan(horizLine1, 3);
        }

        /// <summary>
        /// Twelve equal cells in 3 rows of 4 columns; slot index is 4 * row + col.
        /// </summary>
        void ConstructGridType12()
        {
            for (int i = 0; i < 3; i++)
            {
                var rowDefinition = new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star)
                };
                RowDefinitions.Add(rowDefinition);
            }

            for (int i = 0; i < 4; i++)
            {
                var colDefinition = new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star)
                };
                ColumnDefinitions.Add(colDefinition);
            }

            ChannelsCount = 12;

            for (int i = 0; i < ChannelsCount; i++)
            {
                Children.Add(_borders[i]);
            }

            for (int row = 0; row < 3; row++)
            {
                for (int col = 0; col < 4; col++)
                {
                    SetRow(_borders[4 * row + col], row);
                    SetColumn(_borders[4 * row + col], col);
                }
            }

            // Three full-height vertical lines and two full-width horizontal lines.
            vertLine0.Visibility = Visibility.Visible;
            SetRow(vertLine0, 0);
            SetRowSpan(vertLine0, 3);

            vertLine1.Visibility = Visibility.Visible;
            SetRow(vertLine1, 0);
            SetRowSpan(vertLine1, 3);

            vertLine2.Visibility = Visibility.Visible;
            SetRow(vertLine2, 0);
            SetRowSpan(vertLine2, 3);

            horizLine0.Visibility = Visibility.Visible;
            SetColumn(horizLine0, 0);
            SetColumnSpan(horizLine0, 4);

            horizLine1.Visibility = Visibility.Visible;
            SetColumn(horizLine1, 0);
            SetColumnSpan(horizLine1, 4);
        }

        /// <summary>
        /// Thirteen slots on a 4 by 4 grid: slot 0 covers the top-left 2 by 2, slots 1 to 4 fill
        /// the top-right 2 by 2, and slots 5 to 12 fill the bottom two rows.
        /// </summary>
        void ConstructGridType13()
        {
            for (int i = 0; i < 4; i++)
            {
                var rowDefinition = new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star)
                };
                RowDefinitions.Add(rowDefinition);
            }

            for (int i = 0; i < 4; i++)
            {
                var colDefinition = new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star)
                };
                ColumnDefinitions.Add(colDefinition);
            }

            ChannelsCount = 13;

            for (int i = 0; i < ChannelsCount; i++)
            {
                Children.Add(_borders[i]);
            }

            SetRow(_borders[0], 0);
            SetColumn(_borders[0], 0);
            SetRowSpan(_borders[0], 2);
            SetColumnSpan(_borders[0], 2);

            // Slots 1 to 4 fill rows 0 and 1 of columns 2 and 3, row by row.
            SetRow(_borders[1], 0);
            SetColumn(_borders[1], 2);

            SetRow(_borders[2], 0);
            SetColumn(_borders[2], 3);

            SetRow(_borders[3], 1);
            SetColumn(_borders[3], 2);

            SetRow(_borders[4], 1);
            SetColumn(_borders[4], 3);

            // Slots 5 to 12 fill rows 2 and 3 across all four columns.
            SetRow(_borders[5], 2);
            SetColumn(_borders[5], 0);

            SetRow(_borders[6], 2);
            SetColumn(_borders[6], 1);

            SetRow(_borders[7], 2);
            SetColumn(_borders[7], 2);

            SetRow(_borders[8], 2);
            SetColumn(_borders[8], 3);

            SetRow(_borders[9], 3);
            SetColumn(_borders[9], 0);

            SetRow(_borders[10], 3);
            SetColumn(_borders[10], 1);

            SetRow(_borders[11], 3);
            SetColumn(_borders[11], 2);

            SetRow(_borders[12], 3);
            SetColumn(_borders[12], 3);

            // vertLine0 is limited to rows 2 and 3, below the large cell, while vertLine1 and
            // vertLine2 run the full height.
            vertLine0.Visibility = Visibility.Visible;
            SetRow(vertLine0, 2);
            SetRowSpan(vertLine0, 2);

            vertLine1.Visibility = Visibility.Visible;
            SetRow(vertLine1, 0);
            SetRowSpan(vertLine1, 4);

            vertLine2.Visibility = Visibility.Visible;
            SetRow(vertLine2, 0);
            SetRowSpan(vertLine2, 4);

            // horizLine0 covers only columns 2 and 3, between the small top-right cells;
            // horizLine1 and horizLine2 span the full width.
            horizLine0.Visibility = Visibility.Visible;
            SetColumn(horizLine0, 2);
            SetColumnSpan(horizLine0, 2);

            horizLine1.Visibility = Visibility.Visible;
            SetColumn(horizLine1, 0);
            SetColumnSpan(horizLine1, 4);

            horizLine2.Visibility = Visibility.Visible;
            SetColumn(horizLine2, 0);
            SetColumnSpan(horizLine2, 4);
        }

        /// <summary>
        /// Sixteen equal cells, 4 by 4, filled row by row; slot index is 4 * row + col.
        /// </summary>
        void ConstructGridType16()
        {
            for (int i = 0; i < 4; i++)
            {
                var rowDefinition = new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star)
                };
                RowDefinitions.Add(rowDefinition);
            }

            for (int i = 0; i < 4; i++)
            {
                var colDefinition = new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star)
                };
                ColumnDefinitions.Add(colDefinition);
            }

            ChannelsCount = 16;

            for (int i = 0; i < ChannelsCount; i++)
            {
                Children.Add(_borders[i]);
            }

            for (int row = 0; row < 4; row++)
            {
                for (int col = 0; col < 4; col++)
                {
                    SetRow(_borders[4 * row + col], row);
                    SetColumn(_borders[4 * row + col], col);
                }
            }

            // Three vertical and three horizontal lines, all spanning the whole grid.
            vertLine0.Visibility = Visibility.Visible;
            SetRow(vertLine0, 0);
            SetRowSpan(vertLine0, 4);

            vertLine1.Visibility = Visibility.Visible;
            SetRow(vertLine1, 0);
            SetRowSpan(vertLine1, 4);

            vertLine2.Visibility = Visibility.Visible;
            SetRow(vertLine2, 0);
            SetRowSpan(vertLine2, 4);

            horizLine0.Visibility = Visibility.Visible;
            SetColumn(horizLine0, 0);
            SetColumnSpan(horizLine0, 4);

            horizLine1.Visibility = Visibility.Visible;
            SetColumn(horizLine1, 0);
            SetColumnSpan(horizLine1, 4);

            horizLine2.Visibility = Visibility.Visible;
            SetColumn(horizLine2, 0);
            SetColumnSpan(horizLine2, 4);
        }

        /// <summary>
        /// Twenty equal cells in 4 rows of 5 columns; slot index is 5 * row + col, so row 3, column
        /// 4 is slot 19.
        /// </summary>
        void ConstructGridType20()
        {
            for (int i = 0; i < 4; i++)
            {
                var rowDefinition = new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star)
                };
                RowDefinitions.Add(rowDefinition);
            }

            for (int i = 0; i < 5; i++)
            {
                var colDefinition = new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star)
                };
                ColumnDefinitions.Add(colDefinition);
            }

            ChannelsCount = 20;

            for (int i = 0; i < ChannelsCount; i++)
            {
                Children.Add(_borders[i]);
            }

            for (int row = 0; row < 4; row++)
            {
                for (int col = 0; col < 5; col++)
                {
                    SetRow(_borders[5 * row + col], row);
                    SetColumn(_borders[5 * row + col], col);
                }
            }

            // Four full-height vertical lines and three full-width horizontal lines.
            vertLine0.Visibility = Visibility.Visible;
            SetRow(vertLine0, 0);
            SetRowSpan(vertLine0, 4);

            vertLine1.Visibility = Visibility.Visible;
            SetRow(vertLine1, 0);
            SetRowSpan(vertLine1, 4);

            vertLine2.Visibility = Visibility.Visible;
            SetRow(vertLine2, 0);
            SetRowSpan(vertLine2, 4);

            vertLine3.Visibility = Visibility.Visible;
            SetRow(vertLine3, 0);
            SetRowSpan(vertLine3, 4);

            horizLine0.Visibility = Visibility.Visible;
            SetColumn(horizLine0, 0);
            SetColumnSpan(horizLine0, 5);

            horizLine1.Visibility = Visibility.Visible;
            SetColumn(horizLine1, 0);
            SetColumnSpan(horizLine1, 5);

            horizLine2.Visibility = Visibility.Visible;
            SetColumn(horizLine2, 0);
            SetColumnSpan(horizLine2, 5);
        }

        /// <summary>
        /// Twenty-four equal cells in 4 rows of 6 columns; slot index is 6 * row + col.
        /// </summary>
        void ConstructGridType24()
        {
            for (int i = 0; i < 4; i++)
            {
                var rowDefinition = new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star)
                };
                RowDefinitions.Add(rowDefinition);
            }

            for (int i = 0; i < 6; i++)
            {
                var colDefinition = new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star)
                };
                ColumnDefinitions.Add(colDefinition);
            }

            ChannelsCount = 24;

            for (int i = 0; i < ChannelsCount; i++)
            {
                Children.Add(_borders[i]);
            }

            for (int row = 0; row < 4; row++)
            {
                for (int col = 0; col < 6; col++)
                {
                    SetRow(_borders[6 * row + col], row);
                    SetColumn(_borders[6 * row + col], col);
                }
            }

            // Five vertical lines over the 4 rows and three horizontal lines over the 6 columns.
            vertLine0.Visibility = Visibility.Visible;
            SetRow(vertLine0, 0);
            SetRowSpan(vertLine0, 4);

            vertLine1.Visibility = Visibility.Visible;
            SetRow(vertLine1, 0);
            SetRowSpan(vertLine1, 4);

            vertLine2.Visibility = Visibility.Visible;
            SetRow(vertLine2, 0);
            SetRowSpan(vertLine2, 4);

            vertLine3.Visibility = Visibility.Visible;
            SetRow(vertLine3, 0);
            SetRowSpan(vertLine3, 4);

            vertLine4.Visibility = Visibility.Visible;
            SetRow(vertLine4, 0);
            SetRowSpan(vertLine4, 4);

            horizLine0.Visibility = Visibility.Visible;
            SetColumn(horizLine0, 0);
            SetColumnSpan(horizLine0, 6);

            horizLine1.Visibility = Visibility.Visible;
            SetColumn(horizLine1, 0);
            SetColumnSpan(horizLine1, 6);

            horizLine2.Visibility = Visibility.Visible;
            SetColumn(horizLine2, 0);
            SetColumnSpan(horizLine2, 6);
        }

        /// <summary>
        /// Twenty-five equal cells, 5 by 5; slot index is 5 * row + col, so the centre cell is slot
        /// 12.
        /// </summary>
        void ConstructGridType25()
        {
            for (int i = 0; i < 5; i++)
            {
                var rowDefinition = new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star)
                };
                RowDefinitions.Add(rowDefinition);
            }

            for (int i = 0; i < 5; i++)
            {
                var colDefinition = new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star)
                };
                ColumnDefinitions.Add(colDefinition);
            }

            ChannelsCount = 25;

            for (int i = 0; i < ChannelsCount; i++)
            {
                Children.Add(_borders[i]);
            }

            for (int row = 0; row < 5; row++)
            {
                for (int col = 0; col < 5; col++)
                {
                    SetRow(_borders[5 * row + col], row);
                    SetColumn(_borders[5 * row + col], col);
                }
            }

            // Four vertical and four horizontal lines, each spanning the whole grid.
            vertLine0.Visibility = Visibility.Visible;
            SetRow(vertLine0, 0);
            SetRowSpan(vertLine0, 5);

            vertLine1.Visibility = Visibility.Visible;
            SetRow(vertLine1, 0);
            SetRowSpan(vertLine1, 5);

            vertLine2.Visibility = Visibility.Visible;
            SetRow(vertLine2, 0);
            SetRowSpan(vertLine2, 5);

            vertLine3.Visibility = Visibility.Visible;
            SetRow(vertLine3, 0);
            SetRowSpan(vertLine3, 5);

            horizLine0.Visibility = Visibility.Visible;
            SetColumn(horizLine0, 0);
            SetColumnSpan(horizLine0, 5);

            horizLine1.Visibility = Visibility.Visible;
            SetColumn(horizLine1, 0);
            SetColumnSpan(horizLine1, 5);

            horizLine2.Visibility = Visibility.Visible;
            SetColumn(horizLine2, 0);
            SetColumnSpan(horizLine2, 5);

            horizLine3.Visibility = Visibility.Visible;
            SetColumn(horizLine3, 0);
            SetColumnSpan(horizLine3, 5);
        }

        /// <summary>
        /// Thirty equal cells in 5 rows of 6 columns; slot index is 6 * row + col.
        /// </summary>
        void ConstructGridType30()
        {
            for (int i = 0; i < 5; i++)
            {
                var rowDefinition = new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star)
                };
                RowDefinitions.Add(rowDefinition);
            }

            for (int i = 0; i < 6; i++)
            {
                var colDefinition = new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star)
                };
                ColumnDefinitions.Add(colDefinition);
            }

            ChannelsCount = 30;

            for (int i = 0; i < ChannelsCount; i++)
            {
                Children.Add(_borders[i]);
            }

            for (int row = 0; row < 5; row++)
            {
                for (int col = 0; col < 6; col++)
                {
                    SetRow(_borders[6 * row + col], row);
                    SetColumn(_borders[6 * row + col], col);
                }
            }

            // Five vertical lines over 5 rows and four horizontal lines over 6 columns.
            vertLine0.Visibility = Visibility.Visible;
            SetRow(vertLine0, 0);
            SetRowSpan(vertLine0, 5);

            vertLine1.Visibility = Visibility.Visible;
            SetRow(vertLine1, 0);
            SetRowSpan(vertLine1, 5);

            vertLine2.Visibility = Visibility.Visible;
            SetRow(vertLine2, 0);
            SetRowSpan(vertLine2, 5);

            vertLine3.Visibility = Visibility.Visible;
            SetRow(vertLine3, 0);
            SetRowSpan(vertLine3, 5);

            vertLine4.Visibility = Visibility.Visible;
            SetRow(vertLine4, 0);
            SetRowSpan(vertLine4, 5);

            horizLine0.Visibility = Visibility.Visible;
            SetColumn(horizLine0, 0);
            SetColumnSpan(horizLine0, 6);

            horizLine1.Visibility = Visibility.Visible;
            SetColumn(horizLine1, 0);
            SetColumnSpan(horizLine1, 6);

            horizLine2.Visibility = Visibility.Visible;
            SetColumn(horizLine2, 0);
            SetColumnSpan(horizLine2, 6);

            horizLine3.Visibility = Visibility.Visible;
            SetColumn(horizLine3, 0);
            SetColumnSpan(horizLine3, 6);
        }

        /// <summary>
        /// Thirty-six equal cells, 6 by 6; slot index is 6 * row + col.
        /// </summary>
        void ConstructGridType36()
        {
            for (int i = 0; i < 6; i++)
            {
                var rowDefinition = new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star)
                };
                RowDefinitions.Add(rowDefinition);
            }

            for (int i = 0; i < 6; i++)
            {
                var colDefinition = new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star)
                };
                ColumnDefinitions.Add(colDefinition);
            }

            ChannelsCount = 36;

            for (int i = 0; i < ChannelsCount; i++)
            {
                Children.Add(_borders[i]);
            }

            for (int row = 0; row < 6; row++)
            {
                for (int col = 0; col < 6; col++)
                {
                    SetRow(_borders[6 * row + col], row);
                    SetColumn(_borders[6 * row + col], col);
                }
            }

            // Five vertical and five horizontal lines across the whole grid.
            vertLine0.Visibility = Visibility.Visible;
            SetRow(vertLine0, 0);
            SetRowSpan(vertLine0, 6);

            vertLine1.Visibility = Visibility.Visible;
            SetRow(vertLine1, 0);
            SetRowSpan(vertLine1, 6);

            vertLine2.Visibility = Visibility.Visible;
            SetRow(vertLine2, 0);
            SetRowSpan(vertLine2, 6);

            vertLine3.Visibility = Visibility.Visible;
            SetRow(vertLine3, 0);
            SetRowSpan(vertLine3, 6);

            vertLine4.Visibility = Visibility.Visible;
            SetRow(vertLine4, 0);
            SetRowSpan(vertLine4, 6);

            horizLine0.Visibility = Visibility.Visible;
            SetColumn(horizLine0, 0);
            SetColumnSpan(horizLine0, 6);

            horizLine1.Visibility = Visibility.Visible;
            SetColumn(horizLine1, 0);
            SetColumnSpan(horizLine1, 6);

            horizLine2.Visibility = Visibility.Visible;
            SetColumn(horizLine2, 0);
            SetColumnSpan(horizLine2, 6);

            horizLine3.Visibility = Visibility.Visible;
            SetColumn(horizLine3, 0);
            SetColumnSpan(horizLine3, 6);

            horizLine4.Visibility = Visibility.Visible;
            SetColumn(horizLine4, 0);
            SetColumnSpan(horizLine4, 6);
        }

        /// <summary>
        /// Forty-two equal cells in 6 rows of 7 columns; slot index is 7 * row + col, so row 5,
        /// column 6 is slot 41.
        /// </summary>
        void ConstructGridType42()
        {
            for (int i = 0; i < 6; i++)
            {
                var rowDefinition = new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star)
                };
                RowDefinitions.Add(rowDefinition);
            }

            for (int i = 0; i < 7; i++)
            {
                var colDefinition = new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star)
                };
                ColumnDefinitions.Add(colDefinition);
            }

            ChannelsCount = 42;

            for (int i = 0; i < ChannelsCount; i++)
            {
                Children.Add(_borders[i]);
            }

            for (int row = 0; row < 6; row++)
            {
                for (int col = 0; col < 7; col++)
                {
                    SetRow(_borders[7 * row + col], row);
                    SetColumn(_borders[7 * row + col], col);
                }
            }

            // Six vertical lines over the 6 rows, the sixth being vertLine5 at the end, and five
            // horizontal lines over the 7 columns.
            vertLine0.Visibility = Visibility.Visible;
            SetRow(vertLine0, 0);
            SetRowSpan(vertLine0, 6);

            vertLine1.Visibility = Visibility.Visible;
            SetRow(vertLine1, 0);
            SetRowSpan(vertLine1, 6);

            vertLine2.Visibility = Visibility.Visible;
            SetRow(vertLine2, 0);
            SetRowSpan(vertLine2, 6);

            vertLine3.Visibility = Visibility.Visible;
            SetRow(vertLine3, 0);
            SetRowSpan(vertLine3, 6);

            vertLine4.Visibility = Visibility.Visible;
            SetRow(vertLine4, 0);
            SetRowSpan(vertLine4, 6);

            horizLine0.Visibility = Visibility.Visible;
            SetColumn(horizLine0, 0);
            SetColumnSpan(horizLine0, 7);

            horizLine1.Visibility = Visibility.Visible;
            SetColumn(horizLine1, 0);
            SetColumnSpan(horizLine1, 7);

            horizLine2.Visibility = Visibility.Visible;
            SetColumn(horizLine2, 0);
            SetColumnSpan(horizLine2, 7);

            horizLine3.Visibility = Visibility.Visible;
            SetColumn(horizLine3, 0);
            SetColumnSpan(horizLine3, 7);

            horizLine4.Visibility = Visibility.Visible;
            SetColumn(horizLine4, 0);
            SetColumnSpan(horizLine4, 7);

            vertLine5.Visibility = Visibility.Visible;
            SetRow(vertLine5, 0);
            SetRowSpan(vertLine5, 6);
        }

        /// <summary>
        /// Forty-nine equal cells, 7 by 7; slot index is 7 * row + col.
        /// </summary>
        void ConstructGridType49()
        {
            for (int i = 0; i < 7; i++)
            {
                var rowDefinition = new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star)
                };
                RowDefinitions.Add(rowDefinition);
            }

            for (int i = 0; i < 7; i++)
            {
                var colDefinition = new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star)
                };
                ColumnDefinitions.Add(colDefinition);
            }

            ChannelsCount = 49;

            for (int i = 0; i < ChannelsCount; i++)
            {
                Children.Add(_borders[i]);
            }

            for (int row = 0; row < 7; row++)
            {
                for (int col = 0; col < 7; col++)
                {
                    SetRow(_borders[7 * row + col], row);
                    SetColumn(_borders[7 * row + col], col);
                }
            }

            // Six vertical and six horizontal lines across the whole grid.
            vertLine0.Visibility = Visibility.Visible;
            SetRow(vertLine0, 0);
            SetRowSpan(vertLine0, 7);

            vertLine1.Visibility = Visibility.Visible;
            SetRow(vertLine1, 0);
            SetRowSpan(vertLine1, 7);

            vertLine2.Visibility = Visibility.Visible;
            SetRow(vertLine2, 0);
            SetRowSpan(vertLine2, 7);

            vertLine3.Visibility = Visibility.Visible;
            SetRow(vertLine3, 0);
            SetRowSpan(vertLine3, 7);

            vertLine4.Visibility = Visibility.Visible;
            SetRow(vertLine4, 0);
            SetRowSpan(vertLine4, 7);

            vertLine5.Visibility = Visibility.Visible;
            SetRow(vertLine5, 0);
            SetRowSpan(vertLine5, 7);

            horizLine0.Visibility = Visibility.Visible;
            SetColumn(horizLine0, 0);
            SetColumnSpan(horizLine0, 7);

            horizLine1.Visibility = Visibility.Visible;
            SetColumn(horizLine1, 0);
            SetColumnSpan(horizLine1, 7);

            horizLine2.Visibility = Visibility.Visible;
            SetColumn(horizLine2, 0);
            SetColumnSpan(horizLine2, 7);

            horizLine3.Visibility = Visibility.Visible;
            SetColumn(horizLine3, 0);
            SetColumnSpan(horizLine3, 7);

            horizLine4.Visibility = Visibility.Visible;
            SetColumn(horizLine4, 0);
            SetColumnSpan(horizLine4, 7);

            horizLine5.Visibility = Visibility.Visible;
            SetColumn(horizLine5, 0);
            SetColumnSpan(horizLine5, 7);
        }

        /// <summary>
        /// Fifty-six equal cells in 7 rows of 8 columns; slot index is 8 * row + col.
        /// </summary>
        void ConstructGridType56()
        {
            for (int i = 0; i < 7; i++)
            {
                var rowDefinition = new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star)
                };
                RowDefinitions.Add(rowDefinition);
            }

            for (int i = 0; i < 8; i++)
            {
                var colDefinition = new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star)
                };
                ColumnDefinitions.Add(colDefinition);
            }

            ChannelsCount = 56;

            for (int i = 0; i < ChannelsCount; i++)
            {
                Children.Add(_borders[i]);
            }

            for (int row = 0; row < 7; row++)
            {
                for (int col = 0; col < 8; col++)
                {
                    SetRow(_borders[8 * row + col], row);
                    SetColumn(_borders[8 * row + col], col);
                }
            }

            // Seven vertical lines over 7 rows and six horizontal lines over 8 columns.
            vertLine0.Visibility = Visibility.Visible;
            SetRow(vertLine0, 0);
            SetRowSpan(vertLine0, 7);

            vertLine1.Visibility = Visibility.Visible;
            SetRow(vertLine1, 0);
            SetRowSpan(vertLine1, 7);

            vertLine2.Visibility = Visibility.Visible;
            SetRow(vertLine2, 0);
            SetRowSpan(vertLine2, 7);

            vertLine3.Visibility = Visibility.Visible;
            SetRow(vertLine3, 0);
            SetRowSpan(vertLine3, 7);

            vertLine4.Visibility = Visibility.Visible;
            SetRow(vertLine4, 0);
            SetRowSpan(vertLine4, 7);

            vertLine5.Visibility = Visibility.Visible;
            SetRow(vertLine5, 0);
            SetRowSpan(vertLine5, 7);

            vertLine6.Visibility = Visibility.Visible;
            SetRow(vertLine6, 0);
            SetRowSpan(vertLine6, 7);

            horizLine0.Visibility = Visibility.Visible;
            SetColumn(horizLine0, 0);
            SetColumnSpan(horizLine0, 8);

            horizLine1.Visibility = Visibility.Visible;
            SetColumn(horizLine1, 0);
            SetColumnSpan(horizLine1, 8);

            horizLine2.Visibility = Visibility.Visible;
            SetColumn(horizLine2, 0);
            SetColumnSpan(horizLine2, 8);

            horizLine3.Visibility = Visibility.Visible;
            SetColumn(horizLine3, 0);
            SetColumnSpan(horizLine3, 8);

            horizLine4.Visibility = Visibility.Visible;
            SetColumn(horizLine4, 0);
            SetColumnSpan(horizLine4, 8);

            horizLine5.Visibility = Visibility.Visible;
            SetColumn(horizLine5, 0);
            SetColumnSpan(horizLine5, 8);
        }

        /// <summary>
        /// Sixty-four equal cells, 8 by 8; slot index is 8 * row + col.
        /// </summary>
        void ConstructGridType64()
        {
            for (int i = 0; i < 8; i++)
            {
                var rowDefinition = new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star)
                };
                RowDefinitions.Add(rowDefinition);
            }

            for (int i = 0; i < 8; i++)
            {
                var colDefinition = new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star)
                };
                ColumnDefinitions.Add(colDefinition);
            }

            ChannelsCount = 64;

            for (int i = 0; i < ChannelsCount; i++)
            {
                Children.Add(_borders[i]);
            }

            for (int row = 0; row < 8; row++)
            {
                for (int col = 0; col < 8; col++)
                {
                    SetRow(_borders[8 * row + col], row);
                    SetColumn(_borders[8 * row + col], col);
                }
            }

            // Seven vertical and seven horizontal lines across the whole grid.
            vertLine0.Visibility = Visibility.Visible;
            SetRow(vertLine0, 0);
            SetRowSpan(vertLine0, 8);

            vertLine1.Visibility = Visibility.Visible;
            SetRow(vertLine1, 0);
            SetRowSpan(vertLine1, 8);

            vertLine2.Visibility = Visibility.Visible;
            SetRow(vertLine2, 0);
            SetRowSpan(vertLine2, 8);

            vertLine3.Visibility = Visibility.Visible;
            SetRow(vertLine3, 0);
            SetRowSpan(vertLine3, 8);

            vertLine4.Visibility = Visibility.Visible;
            SetRow(vertLine4, 0);
            SetRowSpan(vertLine4, 8);

            vertLine5.Visibility = Visibility.Visible;
            SetRow(vertLine5, 0);
            SetRowSpan(vertLine5, 8);

            vertLine6.Visibility = Visibility.Visible;
            SetRow(vertLine6, 0);
            SetRowSpan(vertLine6, 8);

            horizLine0.Visibility = Visibility.Visible;
            SetColumn(horizLine0, 0);
            SetColumnSpan(horizLine0, 8);

            horizLine1.Visibility = Visibility.Visible;
            SetColumn(horizLine1, 0);
            SetColumnSpan(horizLine1, 8);

            horizLine2.Visibility = Visibility.Visible;
            SetColumn(horizLine2, 0);
            SetColumnSpan(horizLine2, 8);

            horizLine3.Visibility = Visibility.Visible;
            SetColumn(horizLine3, 0);
            SetColumnSpan(horizLine3, 8);

            horizLine4.Visibility = Visibility.Visible;
            SetColumn(horizLine4, 0);
            SetColumnSpan(horizLine4, 8);

            horizLine5.Visibility = Visibility.Visible;
            SetColumn(horizLine5, 0);
            SetColumnSpan(horizLine5, 8);

            horizLine6.Visibility = Visibility.Visible;
            SetColumn(horizLine6, 0);
            SetColumnSpan(horizLine6, 8);
        }

        /// <summary>
        /// Eighty-one equal cells, 9 by 9, slot index 9 * row + col. No separator lines are made
        /// visible here, so only the borders' own edges separate the cells.
        /// </summary>
        void ConstructGridType81()
        {
            for (int i = 0; i < 9; i++)
            {
                var rowDefinition = new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star)
                };
                RowDefinitions.Add(rowDefinition);
            }

            for (int i = 0; i < 9; i++)
            {
                var colDefinition = new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star)
                };
                ColumnDefinitions.Add(colDefinition);
            }

            ChannelsCount = 81;

            for (int i = 0; i < ChannelsCount; i++)
            {
                Children.Add(_borders[i]);
            }

            for (int row = 0; row < 9; row++)
            {
                for (int col = 0; col < 9; col++)
                {
                    SetRow(_borders[9 * row + col], row);
                    SetColumn(_borders[9 * row + col], col);
                }
            }
        }

        /// <summary>
        /// One hundred equal cells, 10 by 10; slot index is 10 * row + col, so slot 99 is
        /// bottom-right.
        /// </summary>
        void ConstructGridType100()
        {
            for (int i = 0; i < 10; i++)
            {
                var rowDefinition = new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star)
                };
                RowDefinitions.Add(rowDefinition);
            }
            for (int i = 0; i < 10; i++)
            {
                var colDefinition = new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star)
                };
                ColumnDefinitions.Add(colDefinition);
            }

            ChannelsCount = 100;

            for (int i = 0; i < ChannelsCount; i++)
            {
                Children.Add(_borders[i]);
            }

            for (int row = 0; row < 10; row++)
            {
                for (int col = 0; col < 10; col++)
                {
                    SetRow(_borders[10 * row + col], row);
                    SetColumn(_borders[10 * row + col], col);
                }
            }

            #region Lines

            // Nine vertical and nine horizontal lines, each across the whole grid.
            vertLine0.Visibility = Visibility.Visible;
            SetRow(vertLine0, 0);
            SetRowSpan(vertLine0, 10);

            vertLine1.Visibility = Visibility.Visible;
            SetRow(vertLine1, 0);
            SetRowSpan(vertLine1, 10);

            vertLine2.Visibility = Visibility.Visible;
            SetRow(vertLine2, 0);
            SetRowSpan(vertLine2, 10);

            vertLine3.Visibility = Visibility.Visible;
            SetRow(vertLine3, 0);
            SetRowSpan(vertLine3, 10);

            vertLine4.Visibility = Visibility.Visible;
            SetRow(vertLine4, 0);
            SetRowSpan(vertLine4, 10);

            vertLine5.Visibility = Visibility.Visible;
            SetRow(vertLine5, 0);
            SetRowSpan(vertLine5, 10);

            vertLine6.Visibility = Visibility.Visible;
            SetRow(vertLine6, 0);
            SetRowSpan(vertLine6, 10);

            vertLine7.Visibility = Visibility.Visible;
            SetRow(vertLine7, 0);
            SetRowSpan(vertLine7, 10);

            vertLine8.Visibility = Visibility.Visible;
            SetRow(vertLine8, 0);
            SetRowSpan(vertLine8, 10);


            horizLine0.Visibility = Visibility.Visible;
            SetColumn(horizLine0, 0);
            SetColumnSpan(horizLine0, 10);

            horizLine1.Visibility = Visibility.Visible;
            SetColumn(horizLine1, 0);
            SetColumnSpan(horizLine1, 10);

            horizLine2.Visibility = Visibility.Visible;
            SetColumn(horizLine2, 0);
            SetColumnSpan(horizLine2, 10);

            horizLine3.Visibility = Visibility.Visible;
            SetColumn(horizLine3, 0);
            SetColumnSpan(horizLine3, 10);

            horizLine4.Visibility = Visibility.Visible;
            SetColumn(horizLine4, 0);
            SetColumnSpan(horizLine4, 10);

            horizLine5.Visibility = Visibility.Visible;
            SetColumn(horizLine5, 0);
            SetColumnSpan(horizLine5, 10);

            horizLine6.Visibility = Visibility.Visible;
            SetColumn(horizLine6, 0);
            SetColumnSpan(horizLine6, 10);

            horizLine7.Visibility = Visibility.Visible;
            SetColumn(horizLine7, 0);
            SetColumnSpan(horizLine7, 10);

            horizLine8.Visibility = Visibility.Visible;
            SetColumn(horizLine8, 0);
            SetColumnSpan(horizLine8, 10);

            #endregion Lines
        }

        /// <summary>
        /// One hundred ten equal cells in 11 rows of 10 columns; slot index is 10 * row + col, so
        /// the last row holds slots 100 to 109.
        /// </summary>
        void ConstructGridType110()
        {
            for (int i = 0; i < 11; i++)
            {
                var rowDefinition = new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star)
                };
                RowDefinitions.Add(rowDefinition);
            }
            for (int i = 0; i < 10; i++)
            {
                var colDefinition = new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star)
                };
                ColumnDefinitions.Add(colDefinition);
            }

            ChannelsCount = 110;

            for (int i = 0; i < ChannelsCount; i++)
            {
                Children.Add(_borders[i]);
            }

            for (int row = 0; row < 11; row++)
            {
                for (int col = 0; col < 10; col++)
                {
                    SetRow(_borders[10 * row + col], row);
                    SetColumn(_borders[10 * row + col], col);
                }
            }

            #region Lines

            // Nine full-height vertical lines over the 11 rows, and further down ten horizontal
            // lines over the 10 columns.
            vertLine0.Visibility = Visibility.Visible;
            SetRow(vertLine0, 0);
            SetRowSpan(vertLine0, 11);

            vertLine1.Visibility = Visibility.Visible;
            SetRow(vertLine1, 0);
            SetRowSpan(vertLine1, 11);

            vertLine2.Visibility = Visibility.Visible;
            SetRow(vertLine2, 0);
            SetRowSpan(vertLine2, 11);

            vertLine3.Visibility = Visibility.Visible;
            SetRow(vertLine3, 0);
            SetRowSpan(vertLine3, 11);

            vertLine4.Visibility = Visibility.Visible;
            SetRow(vertLine4, 0);
            SetRowSpan(vertLine4, 11);

            vertLine5.Visibility = Visibility.Visible;
            SetRow(vertLine5, 0);
            SetRowSpan(vertLine5, 11);

            vertLine6.Visibility = Visibility.Visible;
            SetRow(vertLine6, 0);
            SetRowSpan(vertLine6, 11);

            vertLine7.Visibility = Visibility.Visible;
            SetRow(vertLine7, 0);
            SetRowSpan(vertLine7, 11);

            vertLine8.Visibility = Visibility.Visible;
            SetRow(vertLine8, 0);
            SetRowSpan(vertLine8, 11);

            SetRow(vertLine9, 0);
            SetRowSpan(vertLine9, 11);


            horizLine0.Visibility = Visibility.Visible;
            SetColumn(horizLine0, 0);
            SetColumnSpan(horizLine0, 10);

            horizLine1.Visibility = Visibility.Visible;
            SetColumn(horizLine1, 0);
            SetColumnSpan(horizLine1, 10);

            horizLine2.Visibility = Visibility.Visible;
            SetColumn(horizLine2, 0);
            SetColumnSpan(horizLine2, 10);

            horizLine3.Visibility = Visibility.Visible;
            SetColumn(horizLine3, 0);
            SetColumnSpan(horizLine3, 10);

            horizLine4.Visibility = Visibility.Visible;
            SetColumn(horizLine4, 0);
            SetColumnSpan(horizLine4, 10);

            horizLine5.Visibility = Visibility.Visible;
            SetColumn(horizLine5, 0);
            SetColumnSpan(horizLine5, 10);

            horizLine6.Visibility = Visibility.Visible;
            SetColumn(horizLine6, 0);
            SetColumnSpan(horizLine6, 10);

            horizLine7.Visibility = Visibility.Visible;
            SetColumn(horizLine7, 0);
            SetColumnSpan(horizLine7, 10);

            horizLine8.Visibility = Visibility.Visible;
            SetColumn(horizLine8, 0);
            SetColumnSpan(horizLine8, 10);

            horizLine9.Visibility = Visibility.Visible;
            SetColumn(horizLine9, 0);
            SetColumnSpan(horizLine9, 10);

            #endregion Lines
        }

        /// <summary>
        /// One hundred fifty slots on 14 rows by 12 columns: slots 0 to 5 are double-size cells
        /// along the top two rows, then 144 single cells fill rows 2 to 13. No separator lines are
        /// shown.
        /// </summary>
        void ConstructGridType150()
        {
            for (int i = 0; i < 14; i++)
            {
                var rowDefinition = new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star)
                };
                RowDefinitions.Add(rowDefinition);
            }

            for (int i = 0; i < 12; i++)
            {
                var colDefinition = new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star)
                };
                ColumnDefinitions.Add(colDefinition);
            }

            ChannelsCount = 150;

            for (int i = 0; i < ChannelsCount; i++)
            {
                Children.Add(_borders[i]);
            }

            // Running slot index across both loops.
            int children = 0;

            // Slot i starts at column 2 * i and spans 2 rows and 2 columns, so slots 0 to 5 cover
            // columns 0-1, 2-3 and so on up to 10-11 of rows 0 and 1.
            for (int i = 0; i < 6; i++)
            {
                SetRow(_borders[children], 0);
                SetColumn(_borders[children], i * 2);
                SetRowSpan(_borders[children], 2);
                SetColumnSpan(_borders[children], 2);

                children++;
            }

            // Rows 2 to 13 by 12 columns give 144 cells, slots 6 to 149: 6 + 144 = 150 =
            // ChannelsCount.
            for (int row = 2; row < 14; row++)
            {
                for (int col = 0; col < 12; col++)
                {
                    SetRow(_borders[children], row);
                    SetColumn(_borders[children], col);
                    children++;
                }
            }
        }

        /// <summary>
        /// One hundred sixty-eight equal cells in 14 rows of 12 columns, slot index 12 * row + col;
        /// no lines are shown.
        /// </summary>
        void ConstructGridType168()
        {
            for (int i = 0; i < 14; i++)
            {
                var rowDefinition = new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star)
                };
                RowDefinitions.Add(rowDefinition);
            }

            for (int i = 0; i < 12; i++)
            {
                var colDefinition = new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star)
                };
                ColumnDefinitions.Add(colDefinition);
            }

            ChannelsCount = 168;

            for (int i = 0; i < ChannelsCount; i++)
            {
                Children.Add(_borders[i]);
            }

            for (int row = 0; row < 14; row++)
            {
                for (int col = 0; col < 12; col++)
                {
                    SetRow(_borders[12 * row + col], row);
                    SetColumn(_borders[12 * row + col], col);
                }
            }
        }

        /// <summary>
        /// One hundred eighty-two equal cells in 14 rows of 13 columns, slot index 13 * row + col;
        /// no lines are shown.
        /// </summary>
        void ConstructGridType182()
        {
            for (int i = 0; i < 14; i++)
            {
                var rowDefinition = new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star)
                };
                RowDefinitions.Add(rowDefinition);
            }

            for (int i = 0; i < 13; i++)
            {
                var colDefinition = new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star)
                };
                ColumnDefinitions.Add(colDefinition);
            }

            ChannelsCount = 182;

            for (int i = 0; i < ChannelsCount; i++)
            {
                Children.Add(_borders[i]);
            }

            for (int row = 0; row < 14; row++)
            {
                for (int col = 0; col < 13; col++)
                {
                    SetRow(_borders[13 * row + col], row);
                    SetColumn(_borders[13 * row + col], col);
                }
            }
        }

        /// <summary>
        /// Two hundred four slots on 16 rows by 14 columns: single cells everywhere except a block
        /// of 6 rows by 4 columns at rows 5-10, columns 5-8, which holds four larger cells. No
        /// lines are shown.
        /// </summary>
        void ConstructGridType204()
        {
            for (int i = 0; i < 16; i++)
            {
                var rowDefinition = new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star)
                };
                RowDefinitions.Add(rowDefinition);
            }

            for (int i = 0; i < 14; i++)
            {
                var colDefinition = new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star)
                };
                ColumnDefinitions.Add(colDefinition);
            }

            ChannelsCount = 204;

            for (int i = 0; i < ChannelsCount; i++)
            {
                Children.Add(_borders[i]);
            }

            // Running slot index; the order of the loops fixes which slot lands where.
            int count = 0;

            // Top band: rows 0 to 4, all 14 columns, 70 cells, slots 0 to 69.
            for (int r = 0; r < 5; r++)
            {
                for (int c = 0; c < 14; c++)
                {
                    SetRow(_borders[count], r);
                    SetColumn(_borders[count], c);
                    count++;
                }
            }

            // Left band below it: rows 5 to 15, columns 0 to 4, 55 cells, slots 70 to 124.
            for (int r = 5; r < 16; r++)
            {
                for (int c = 0; c < 5; c++)
                {
                    SetRow(_borders[count], r);
                    SetColumn(_borders[count], c);
                    count++;
                }
            }

            // Right band: rows 5 to 15, columns 9 to 13, 55 cells, slots 125 to 179.
            for (int r = 5; r < 16; r++)
            {
                for (int c = 9; c < 14; c++)
                {
                    SetRow(_borders[count], r);
                    SetColumn(_borders[count], c);
                    count++;
                }
            }

            // Bottom middle: rows 11 to 15, columns 5 to 8, 20 cells, slots 180 to 199.
            for (int r = 11; r < 16; r++)
            {
                for (int c = 5; c < 9; c++)
                {
                    SetRow(_borders[count], r);
                    SetColumn(_borders[count], c);
                    count++;
                }
            }

            // Large cells: r is 5 then 8 and c is 5 then 7, each spanning 3 rows and 2 columns, so
            // together they cover rows 5-10 and columns 5-8 with slots 200 to 203. Total 70 + 55 +
            // 55 + 20 + 4 = 204.
            for (int r = 5; r < 9; r = r + 3)
            {
                for (int c = 5; c < 8; c = c + 2)
                {
                    var border = _borders[count];
                    SetRow(border, r);
                    SetColumn(border, c);
                    SetRowSpan(border, 3);
                    SetColumnSpan(border, 2);
                    count++;
                }
            }
        }

        /// <summary>
        /// Two hundred twenty-four equal cells in 16 rows of 14 columns, slot index 14 * row + col;
        /// no lines are shown.
        /// </summary>
        void ConstructGridType224()
        {
            for (int i = 0; i < 16; i++)
            {
                var rowDefinition = new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star)
                };
                RowDefinitions.Add(rowDefinition);
            }

            for (int i = 0; i < 14; i++)
            {
                var colDefinition = new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star)
                };
                ColumnDefinitions.Add(colDefinition);
            }

            ChannelsCount = 224;

            for (int i = 0; i < ChannelsCount; i++)
            {
                Children.Add(_borders[i]);
            }

            for (int row = 0; row < 16; row++)
            {
                for (int col = 0; col < 14; col++)
                {
                    SetRow(_borders[14 * row + col], row);
                    SetColumn(_borders[14 * row + col], col);
                }
            }
        }

        /// <summary>
        /// Two hundred forty equal cells in 16 rows of 15 columns, slot index 15 * row + col; no
        /// lines are shown.
        /// </summary>
        void ConstructGridType240()
        {
            for (int i = 0; i < 16; i++)
            {
                var rowDefinition = new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star)
                };
                RowDefinitions.Add(rowDefinition);
            }

            for (int i = 0; i < 15; i++)
            {
                var colDefinition = new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star)
                };
                ColumnDefinitions.Add(colDefinition);
            }

            ChannelsCount = 240;

            for (int i = 0; i < ChannelsCount; i++)
            {
                Children.Add(_borders[i]);
            }

            for (int row = 0; row < 16; row++)
            {
                for (int col = 0; col < 15; col++)
                {
                    SetRow(_borders[15 * row + col], row);
                    SetColumn(_borders[15 * row + col], col);
                }
            }
        }

        /// <summary>
        /// Two hundred fifty-six equal cells, 16 by 16, built with the shared helpers; slot index
        /// is 16 * i + j.
        /// </summary>
        void ConstructGridType256()
        {
            ChannelsCount = 256;

            InitializeMainGrid(16, 16, ChannelsCount);
            for (int i = 0; i < 16; i++)
            {
                for (int j = 0; j < 16; j++)
                {
                    var board = _borders[16 * i + j];
                    SetRow(board, i);
                    SetColumn(board, j);
                }
            }

            // Shows up to 16 vertical and 16 horizontal lines, each spanning the whole grid.
            ShowMainGridLines(16, 16);
        }

        /// <summary>
        /// Two hundred sixty-two slots on 16 rows by 22 columns: single cells everywhere except
        /// rows 3-12, columns 5-16, where each 2 by 2 square is one cell. Slots are numbered in one
        /// row-major pass over the cells actually placed.
        /// </summary>
        void ConstructGridType262()
        {
            ChannelsCount = 262;

            InitializeMainGrid(16, 22, ChannelsCount);
            // Next free slot; advanced only when a border is placed.
            int count = 0;

            for (int r = 0; r < 16; r++)
            {
                for (int c = 0; c < 22; c++)
                {
                    bool span = false;
                    // The centre region is rows 3 to 12 and columns 5 to 16, 10 by 12 = 120 grid
                    // cells.
                    if (r >= 3 && r < 13 && c >= 5 && c < 17)
                    {
                        // Even rows in the region, 4 to 12, are covered by spans started one row
                        // above, so nothing is placed there.
                        if (r % 2 == 0) continue;
                        span = true;
                    }

                    // count++ hands out slots strictly in the order cells are placed.
                    var cell = _borders[count++];

                    SetRow(cell, r);
                    SetColumn(cell, c);

                    // A large cell covers its own row and the next, and its own column and the
                    // next.
                    if (span)
                    {
                        SetColumnSpan(cell, 2);
                        SetRowSpan(cell, 2);
                        // Skips the column the span already covers. With the loop's own increment,
                        // c runs 5, 7, ..., 15, six large cells per odd row; five odd rows give 30
                        // large cells, and 352 - 120 = 232 single cells plus 30 gives 262.
                        c++;
                    }
                }
            }

            // Lines span the full 16 by 22 grid, including across the large centre cells.
            ShowMainGridLines(16, 22);
        }

        /// <summary>
        /// Five slots on a 4 by 4 grid: slot 0 covers columns 0-2 over all four rows, and slots 1
        /// to 4 stack in column 3.
        /// </summary>
        void ConstructGridType1X4()
        {
            for (int i = 0; i < 4; i++)
            {
                var rowDefinition = new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star)
                };
                RowDefinitions.Add(rowDefinition);
            }

            for (int i = 0; i < 4; i++)
            {
                var colDefinition = new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star)
                };
                ColumnDefinitions.Add(colDefinition);
            }

            ChannelsCount = 5;

            for (int i = 0; i < ChannelsCount; i++)
            {
                Children.Add(_borders[i]);
            }

            // Slot 0 takes three quarters of the width and the full height.
            SetRow(_borders[0], 0);
            SetColumn(_borders[0], 0);
            SetRowSpan(_borders[0], 4);
            SetColumnSpan(_borders[0], 3);

            // Slots 1 to 4 take rows 0 to 3 of column 3.
            SetRow(_borders[1], 0);
            SetColumn(_borders[1], 3);

            SetRow(_borders[2], 1);
            SetColumn(_borders[2], 3);

            SetRow(_borders[3], 2);
            SetColumn(_borders[3], 3);

            SetRow(_borders[4], 3);
            SetColumn(_borders[4], 3);

            // vertLine2 is given a 4-row span to run beside the large cell; its row start is not
            // set here.
            vertLine2.Visibility = Visibility.Visible;
            SetRowSpan(vertLine2, 4);

            // horizLine0 to horizLine3 are moved into column 3 to divide the stacked cells; their
            // rows and spans keep earlier values.
            horizLine0.Visibility = Visibility.Visible;
            SetColumn(horizLine0, 3);

            horizLine1.Visibility = Visibility.Visible;
            SetColumn(horizLine1, 3);

            horizLine2.Visibility = Visibility.Visible;
            SetColumn(horizLine2, 3);

            horizLine3.Visibility = Visibility.Visible;
            SetColumn(horizLine3, 3);
        }

        /// <summary>
        /// Six slots on 4 rows by 3 columns: a 2 by 2 cell at top left, four single cells below it,
        /// and one tall cell covering column 2 over all four rows. No separator lines are shown.
        /// </summary>
        void ConstructGridType5X1()
        {
            for (int i = 0; i < 4; i++)
            {
                var rowDefinition = new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star)
                };
                RowDefinitions.Add(rowDefinition);
            }

            for (int i = 0; i < 3; i++)
            {
                var colDefinition = new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star)
                };
                ColumnDefinitions.Add(colDefinition);
            }

            ChannelsCount = 6;

            for (int i = 0; i < ChannelsCount; i++)
            {
                Children.Add(_borders[i]);
            }

            // Running slot index; slot 0 is the top-left 2 by 2 cell.
            var children = 0;

            var board = _borders[children];

            SetRow(board, 0);
            SetColumn(board, 0);
            SetRowSpan(board, 2);
            SetColumnSpan(board, 2);

            children++;

            //Горизонтальные ячейки
            for (int row = 2; row < 4; row++)
            {
                // Slots 1 to 4 fill rows 2 and 3, columns 0 and 1, row by row.
                for (int col = 0; col < 2; col++)
                {
                    SetRow(_borders[children], row);
                    SetColumn(_borders[children], col);
                    children++;
                }
            }

            //Вертикальные ячейки
            var vertBorder = _borders[children];

            // Slot 5, the last, covers column 2 over all four rows; its column span stays 1 from
            // Clear.
            SetRow(vertBorder, 0);
            SetColumn(vertBorder, 2);
            SetRowSpan(vertBorder, 4);
        }

        /// <summary>
        /// Six equal cells in 2 rows of 3 columns; slot index is 3 * row + col.
        /// </summary>
        void ConstructGridType3X2()
        {
            for (int i = 0; i < 2; i++)
            {
                var rowDefinition = new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star)
                };
                RowDefinitions.Add(rowDefinition);
            }

            for (int i = 0; i < 3; i++)
            {
                var colDefinition = new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star)
                };
                ColumnDefinitions.Add(colDefinition);
            }

            ChannelsCount = 6;

            for (int i = 0; i < ChannelsCount; i++)
            {
                Children.Add(_borders[i]);
            }

            for (int row = 0; row < 2; row++)
            {
                for (int col = 0; col < 3; col++)
                {
                    SetRow(_borders[3 * row + col], row);
                    SetColumn(_borders[3 * row + col], col);
                }
            }

            // Two full-height vertical lines and one full-width horizontal line.
            vertLine0.Visibility = Visibility.Visible;

            SetRow(vertLine0, 0);
            SetRowSpan(vertLine0, 2);

            vertLine1.Visibility = Visibility.Visible;
            SetRow(vertLine1, 0);
            SetRowSpan(vertLine1, 2);

            horizLine0.Visibility = Visibility.Visible;
            SetColumn(horizLine0, 0);
            SetColumnSpan(horizLine0, 3);
        }

        /// <summary>
        /// Six slots on a 3 by 3 grid: slot 0 covers the top-left 2 by 2, slots 1 and 2 stack in
        /// column 2, and slots 3 to 5 fill the bottom row.
        /// </summary>
        void ConstructGridType6()
        {
            for (int i = 0; i < 3; i++)
            {
                var rowDefinition = new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star)
                };
                RowDefinitions.Add(rowDefinition);
            }

            for (int i = 0; i < 3; i++)
            {
                var colDefinition = new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star)
                };
                ColumnDefinitions.Add(colDefinition);
            }

            ChannelsCount = 6;

            for (int i = 0; i < ChannelsCount; i++)
            {
                Children.Add(_borders[i]);
            }

            SetRow(_borders[0], 0);
            SetColumn(_borders[0], 0);
            SetRowSpan(_borders[0], 2);
            SetColumnSpan(_borders[0], 2);

            SetRow(_borders[1], 0);
            SetColumn(_borders[1], 2);

            SetRow(_borders[2], 1);
            SetColumn(_borders[2], 2);

            SetRow(_borders[3], 2);
            SetColumn(_borders[3], 0);

            SetRow(_borders[4], 2);
            SetColumn(_borders[4], 1);

            SetRow(_borders[5], 2);
            SetColumn(_borders[5], 2);

            // vertLine0 crosses only row 2, where columns 0 and 1 hold separate cells; vertLine1
            // runs the full height beside the large cell.
            vertLine0.Visibility = Visibility.Visible;
            SetRow(vertLine0, 2);
            SetRowSpan(vertLine0, 1);

            vertLine1.Visibility = Visibility.Visible;
            SetRow(vertLine1, 0);
            SetRowSpan(vertLine1, 3);

            // horizLine0 covers only column 2, between slots 1 and 2; horizLine1 spans the full
            // width above the bottom row.
            horizLine0.Visibility = Visibility.Visible;
            SetColumn(horizLine0, 2);
            SetColumnSpan(horizLine0, 1);

            horizLine1.Visibility = Visibility.Visible;
            SetColumn(horizLine1, 0);
            SetColumnSpan(horizLine1, 3);
        }

        /// <summary>
        /// Single slot filling the grid; with no definitions after Clear, row 0 and column 0 cover
        /// the whole area.
        /// </summary>
        void ConstructGridType1()
        {
            ChannelsCount = 1;

            Children.Add(_borders[0]);

            SetRow(_borders[0], 0);
            SetColumn(_borders[0], 0);
        }

        /// <summary>
        /// Seven slots on 3 rows and 3 columns weighted 2:1:1, so row 0 and column 0 each take half
        /// the grid. Slot 0 is the top-left quarter, slot 1 the top-right quarter, slot 2 the
        /// bottom-left quarter, and slots 3 to 6 split the bottom-right quarter into four.
        /// </summary>
        void ConstructGridType7()
        {
            // Row heights are weighted 2, 1, 1: of 400 pixels, row 0 gets 200 and the other two
            // get 100 each.
            var rowDefinition = new RowDefinition
            {
                Height = new GridLength(2, GridUnitType.Star)
            };
            RowDefinitions.Add(rowDefinition);
            rowDefinition = new RowDefinition
            {
                Height = new GridLength(1, GridUnitType.Star)
            };
            RowDefinitions.Add(rowDefinition);
            rowDefinition = new RowDefinition
            {
                Height = new GridLength(1, GridUnitType.Star)
            };
            RowDefinitions.Add(rowDefinition);

            // Column widths use the same 2, 1, 1 weights.
            var colDefinition = new ColumnDefinition
            {
                Width = new GridLength(2, GridUnitType.Star)
            };
            ColumnDefinitions.Add(colDefinition);
            colDefinition = new ColumnDefinition
            {
                Width = new GridLength(1, GridUnitType.Star)
            };
            ColumnDefinitions.Add(colDefinition);
            colDefinition = new ColumnDefinition
            {
                Width = new GridLength(1, GridUnitType.Star)
            };
            ColumnDefinitions.Add(colDefinition);

            ChannelsCount = 7;

            for (int i = 0; i < ChannelsCount; i++)
            {
                Children.Add(_borders[i]);
            }

            // Slot 0 occupies the single weighted cell at row 0, column 0.
            SetRow(_borders[0], 0);
            SetColumn(_borders[0], 0);

            // Slot 1 spans columns 1 and 2 of row 0.
            SetRow(_borders[1], 0);
            SetColumn(_borders[1], 1);
            SetColumnSpan(_borders[1], 2);

            // Slot 2 spans rows 1 and 2 of column 0.
            SetRow(_borders[2], 1);
            SetColumn(_borders[2], 0);
            SetRowSpan(_borders[2], 2);

            // Slots 3 to 6 fill the 2 by 2 block of small cells, row by row.
            SetRow(_borders[3], 1);
            SetColumn(_borders[3], 1);

            SetRow(_borders[4], 1);
            SetColumn(_borders[4], 2);

            SetRow(_borders[5], 2);
            SetColumn(_borders[5], 1);

            SetRow(_borders[6], 2);
            SetColumn(_borders[6], 2);

            // vertLine0 spans all three rows; vertLine1 only rows 1 and 2, where the small cells
            // sit.
            vertLine0.Visibility = Visibility.Visible;
            SetRow(vertLine0, 0);
            SetRowSpan(vertLine0, 3);

            vertLine1.Visibility = Visibility.Visible;
            SetRow(vertLine1, 1);
            SetRowSpan(vertLine1, 2);

            // horizLine0 spans all columns; horizLine1 only columns 1 and 2, between the small
            // cells.
            horizLine0.Visibility = Visibility.Visible;
            SetColumn(horizLine0, 0);
            SetColumnSpan(horizLine0, 3);

            horizLine1.Visibility = Visibility.Visible;
            SetColumn(horizLine1, 1);
            SetColumnSpan(horizLine1, 2);
        }

        /// <summary>
        /// Ten slots: row 0 holds two wide cells of two columns each, and rows 1 and 2 hold four
        /// single cells each.
        /// </summary>
        void ConstructGridType10()
        {
            // Weights 2, 1, 1 make row 0 as tall as rows 1 and 2 together.
            var rowDefinition = new RowDefinition
            {
                Height = new GridLength(2, GridUnitType.Star)
            };
            RowDefinitions.Add(rowDefinition);
            rowDefinition = new RowDefinition
            {
                Height = new GridLength(1, GridUnitType.Star)
            };
            RowDefinitions.Add(rowDefinition);
            rowDefinition = new RowDefinition
            {
                Height = new GridLength(1, GridUnitType.Star)
            };
            RowDefinitions.Add(rowDefinition);

            for (int i = 0; i < 4; i++)
            {
                var colDefinition = new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star)
                };
                ColumnDefinitions.Add(colDefinition);
            }

            ChannelsCount = 10;

            for (int i = 0; i < ChannelsCount; i++)
            {
                Children.Add(_borders[i]);
            }

            // Slots 0 and 1 each span two of the four columns.
            SetRow(_borders[0], 0);
            SetColumn(_borders[0], 0);
            SetColumnSpan(_borders[0], 2);

            SetRow(_borders[1], 0);
            SetColumn(_borders[1], 2);
            SetColumnSpan(_borders[1], 2);

            // Slots 2 to 5 fill row 1 and slots 6 to 9 fill row 2, left to right.
            SetRow(_borders[2], 1);
            SetColumn(_borders[2], 0);

            SetRow(_borders[3], 1);
            SetColumn(_borders[3], 1);

            SetRow(_borders[4], 1);
            SetColumn(_borders[4], 2);

            SetRow(_borders[5], 1);
            SetColumn(_borders[5], 3);

            SetRow(_borders[6], 2);
            SetColumn(_borders[6], 0);

            SetRow(_borders[7], 2);
            SetColumn(_borders[7], 1);

            SetRow(_borders[8], 2);
            SetColumn(_borders[8], 2);

            SetRow(_borders[9], 2);
            SetColumn(_borders[9], 3);

            // vertLine1 runs the full height, between the two wide cells; vertLine0 and vertLine2
            // cross only rows 1 and 2.
            vertLine0.Visibility = Visibility.Visible;
            SetRow(vertLine0, 1);
            SetRowSpan(vertLine0, 2);

            vertLine1.Visibility = Visibility.Visible;
            SetRow(vertLine1, 0);
            SetRowSpan(vertLine1, 3);

            vertLine2.Visibility = Visibility.Visible;
            SetRow(vertLine2, 1);
            SetRowSpan(vertLine2, 2);

            // Both horizontal lines span all four columns.
            horizLine0.Visibility = Visibility.Visible;
            SetColumn(horizLine0, 0);
            SetColumnSpan(horizLine0, 4);

            horizLine1.Visibility = Visibility.Visible;
            SetColumn(horizLine1, 0);
            SetColumnSpan(horizLine1, 4);
        }
    }
}
