/*
 * Code-behind that only loads the window's XAML-defined content.
 */
using System.Windows;

namespace Gardalor.GUI
{
    public partial class McStyledWindow : Window
    {
        public McStyledWindow()
        {
            InitializeComponent();
        }
    }
}
