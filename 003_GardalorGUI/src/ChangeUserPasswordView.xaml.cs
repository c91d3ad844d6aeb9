/*
 * Code-behind for the password dialog. PasswordBox.Password is not a bindable dependency property,
 * so each change handler copies the box's plain text into the matching property of the
 * ChangeUserPasswordVm, which must be the DataContext or the cast throws.
 */
using System.Windows;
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

        private void OnOldPasswordChanged(object sender, RoutedEventArgs e) => ((ChangeUserPasswordVm)DataContext).OldPasswordNoHash = ((PasswordBox)sender).Password;

        private void OnNewPasswordChanged(object sender, RoutedEventArgs e) => ((ChangeUserPasswordVm)DataContext).UserPasswordNoHash = ((PasswordBox)sender).Password;

        private void OnConfirmPasswordChanged(object sender, RoutedEventArgs e) => ((ChangeUserPasswordVm)DataContext).UserPasswordConfirmNoHash = ((PasswordBox)sender).Password;
    }
}
