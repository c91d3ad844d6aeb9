/*
 * Code-behind of the table view; it only loads the XAML with the grid and loading indicator.
 */
using System.Windows.Controls;

namespace Gardalor.GUI.Archive.Report.TablePresentation
{
    public partial class TablePresentationView : UserControl
    {
        public TablePresentationView()
        {
            InitializeComponent();
        }
    }
}
