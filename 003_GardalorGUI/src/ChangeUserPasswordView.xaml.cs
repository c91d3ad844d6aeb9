using System.Windows.Controls;

namespace Gardalor.GUI
{
    /// <summary>
    /// Логика взаимодействия для ChangeUserPasswordView.xaml
    /// </summary>
    public partial class ChangeUserPasswordView : UserControl
    {
        public ChangeUserPasswordView()
        {
            InitializeComponent();
        }
    }
}
