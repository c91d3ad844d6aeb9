/*
 * Code-behind for the analytics filter user control; its constructor only loads the control's
 * markup through InitializeComponent.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using static Localization.Strings.GUI.Archive;

namespace Gardalor.GUI
{
    /// <summary>
    /// Interaction logic for AnalyticFilters.xaml
    /// </summary>
    public partial class AnalyticFilters : UserControl
    {
        public AnalyticFilters()
        {
            InitializeComponent();
        }
    }
}
