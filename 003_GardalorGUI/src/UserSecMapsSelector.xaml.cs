/*
 * Code-behind for a user control whose layout is a single ListBox named ListViewProfiles; it only
 * loads that layout.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Gardalor.Config;
using Gardalor.GUI;

namespace Gardalor.GUI
{
    /// <summary>
    /// Логика взаимодействия для UserSecMapsSelector.xaml
    /// </summary>
    public partial class UserSecMapsSelector : UserControl
    {
        public UserSecMapsSelector()
        {
            this.InitializeComponent();
        }
    }
}
