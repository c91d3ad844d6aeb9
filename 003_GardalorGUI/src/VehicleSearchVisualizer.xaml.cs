/*
 * Code-behind for the vehicle filter's settings control; it only loads its XAML.
 * VehicleSearchFilter gives it a new view model as DataContext on every reset.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Gardalor.Analysis;
using Gardalor.GUI.Common;
using Gardalor.Search;
using Rectangle = System.Windows.Shapes.Rectangle;

namespace Gardalor.GUI
{
    /// <summary>
    /// Interaction logic for VehicleSearchVisualizer.xaml
    /// </summary>
    public partial class VehicleSearchVisualizer : SearchFilterBaseUc
    {
        public VehicleSearchVisualizer()
        {
            InitializeComponent();
        }
    }
}
