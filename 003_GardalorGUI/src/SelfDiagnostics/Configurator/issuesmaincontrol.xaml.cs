/*
 * Code-behind for the issues user control; construction only loads its XAML content.
 */
using System.Windows.Controls;

namespace Gardalor.GUI.SelfDiagnostics.Configurator
{
    public partial class IssuesMainControl : UserControl
    {
        public IssuesMainControl()
        {
            InitializeComponent();
        }
    }
}
