/*
 * Keeps a VideowallGrid found inside ListBox1 sized to the current layout. On load and on item
 * changes it gets one column per item in one row. When the DataContext is a VideowallGridVm, a
 * grid-type change resizes it to the selected type's columns and vertical cells.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Gardalor.ClientServer.Videowall;

namespace Gardalor.GUI.Videowall
{
  /// <summary>
  ///   Interaction logic for VideowallControllerBottom.xaml
  /// </summary>
  public partial class VideowallControllerBottom : IDisposable
  {
    public VideowallControllerBottom()
    {
      InitializeComponent();
      DataContextChanged += OnDataContextChanged;
      // The grid may not be in the visual tree yet, hence the null checks; three items give three
      // columns.
      Loaded += (sender, args) => GetCurrentGrid(ListBox1)?.SetGridsAndColumnsCounts(ListBox1.Items.Count, 1);
      ListBox1.ItemContainerGenerator.ItemsChanged += (sender, args) => GetCurrentGrid(ListBox1)?.SetGridsAndColumnsCounts(ListBox1.Items.Count, 1);
    }

    public void Dispose()
    {
    }

    /// <summary>
    /// Moves the subscription to the new view model so a replaced DataContext no longer drives this
    /// control.
    /// </summary>
    private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs eventArgs)
    {
      var oldVideowallGridVm = eventArgs.OldValue as VideowallGridVm;

      if (oldVideowallGridVm != null)
        oldVideowallGridVm.VideowallGridTypeChanged -= OnVideowallGridTypeChanged;

      var videowallGridVm = eventArgs.NewValue as VideowallGridVm;

      if (videowallGridVm != null)
        videowallGridVm.VideowallGridTypeChanged += OnVideowallGridTypeChanged;
    }

    private void OnVideowallGridTypeChanged(VideowallGridTypes videowallGridTypes)
    {
      // Uses the view model's SelectedGridType, not the value passed in.
      VideowallGridTypes selectedGridType = ((VideowallGridVm) DataContext).SelectedGridType;
      var currentGrid = GetCurrentGrid(ListBox1);
      var gridType = selectedGridType.ToVideowallGridTypeEx();

      currentGrid.SetGridsAndColumnsCounts(gridType.GetColumnCount(), gridType.GetVerticalCellsCount());
    }

    /// <summary>
    /// Depth-first search: a grid named Grid1 stops it. Otherwise each child overwrites the result,
    /// so the value from the last child, possibly null, is returned.
    /// </summary>
    private VideowallGrid GetCurrentGrid(DependencyObject parent)
    {
      VideowallGrid videowallGrid = null;
      var parentChildrenCount = System.Windows.Media.VisualTreeHelper.GetChildrenCount(parent);

      for (var i = 0; i < parentChildrenCount; i++)
      {
        var visual = (System.Windows.Media.Visual) System.Windows.Media.VisualTreeHelper.GetChild(parent, i);

        videowallGrid = visual as VideowallGrid ?? GetCurrentGrid(visual);

        if (videowallGrid != null)
        {
          if (videowallGrid.Name == "Grid1")
            break;

          videowallGrid = GetCurrentGrid(visual);
        }
      }

      return videowallGrid;
    }
  }
}
