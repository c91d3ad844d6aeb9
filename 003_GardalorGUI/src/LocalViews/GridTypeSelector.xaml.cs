/*
 * Code-behind for the grid layout selector control; it loads the XAML and exposes one bindable
 * flag for the horizontal scroll bar.
 */
using System.Windows;
using System.Windows.Controls;

namespace Gardalor.GUI.LocalViews
{
    /// <summary>
    /// Interaction logic for GridTypeSelector.xaml
    /// </summary>
    public partial class GridTypeSelector : UserControl
    {
        /// <summary>
        /// Registered as a dependency property so XAML can set or bind it; it is true when nothing
        /// sets it.
        /// </summary>
        public static readonly DependencyProperty UseHorizontalScrollBarProperty = 
            DependencyProperty.Register(nameof(UseHorizontalScrollBar), typeof(bool), typeof(GridTypeSelector), new PropertyMetadata(true));


        public bool UseHorizontalScrollBar
        {
            get { return (bool)GetValue(UseHorizontalScrollBarProperty); }
            set { SetValue(UseHorizontalScrollBarProperty, value); }
        }

        public GridTypeSelector()
        {
            InitializeComponent();
        }
    }
}
