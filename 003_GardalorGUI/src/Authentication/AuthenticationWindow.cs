using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Gardalor.ActiveDirectory;
using Gardalor.Network;
using Gardalor.Util;
using Localization;

namespace Gardalor.GUI.Authentication
{
    public class AuthenticationWindow : Window
    {
        private readonly ServerInfoVm _serverInfoVm;
        private readonly Func<UserCredentials, bool> _tryAuthorize;
        private readonly TextBox _userNameTextBox;
        private readonly PasswordBox _passwordBox;
        private readonly CheckBox _activeDirectoryCheckBox;

        public AuthenticationWindow(ServerInfoVm serverInfoVm, string title, Func<UserCredentials, bool> tryAuthorize)
        {
            _serverInfoVm = serverInfoVm ?? throw new ArgumentNullException(nameof(serverInfoVm));
            _tryAuthorize = tryAuthorize ?? throw new ArgumentNullException(nameof(tryAuthorize));

            Title = string.IsNullOrEmpty(title) ? Strings.GUI.AuthenticateWnd.Title : title;
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            MinWidth = 420;
            DataContext = serverInfoVm;

            var serverInfoView = new ServerInfoView { DataContext = serverInfoVm, Height = 180 };
            ConfigureServersList(serverInfoView.ListViewHistoryServers, nameof(ServerInfoVm.HistoryServers));
            ConfigureServersList(serverInfoView.ListViewSearchedServers, nameof(ServerInfoVm.SearchedServers));

            var serverUrlTextBox = new TextBox { Margin = new Thickness(0, 4, 0, 0) };
            serverUrlTextBox.SetBinding(TextBox.TextProperty,
                new Binding(nameof(ServerInfoVm.ServerUrlText)) { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

            var secureCheckBox = new CheckBox { Content = Strings.GUI.AuthenticateWnd.SecureConnection, Margin = new Thickness(0, 4, 0, 0) };
            secureCheckBox.SetBinding(CheckBox.IsCheckedProperty, new Binding(nameof(ServerInfoVm.UseSafeConnection)));

            _userNameTextBox = new TextBox { Margin = new Thickness(0, 2, 0, 0) };
            _passwordBox = new PasswordBox { Margin = new Thickness(0, 2, 0, 0) };
            _activeDirectoryCheckBox = new CheckBox { Content = Strings.GUI.AuthenticateWnd.ActiveDirectoryUser, Margin = new Thickness(0, 6, 0, 0) };

            var signInButton = new Button { Content = Strings.GUI.AuthenticateWnd.SignIn, MinWidth = 90, IsDefault = true };
            signInButton.SetBinding(IsEnabledProperty, new Binding(nameof(ServerInfoVm.IsServerUrlValid)));
            signInButton.Click += OnSignInClick;
            var cancelButton = new Button { Content = Strings.GUI.AuthenticateWnd.Cancel, MinWidth = 90, IsCancel = true, Margin = new Thickness(8, 0, 0, 0) };

            var buttons = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Right,
                Margin = new Thickness(0, 12, 0, 0)
            };
            buttons.Children.Add(signInButton);
            buttons.Children.Add(cancelButton);

            var panel = new StackPanel { Margin = new Thickness(12) };
            panel.Children.Add(serverInfoView);
            panel.Children.Add(serverUrlTextBox);
            panel.Children.Add(secureCheckBox);
            panel.Children.Add(new TextBlock { Text = Strings.GUI.AuthenticateWnd.UserName, Margin = new Thickness(0, 10, 0, 0) });
            panel.Children.Add(_userNameTextBox);
            panel.Children.Add(new TextBlock { Text = Strings.GUI.AuthenticateWnd.Password, Margin = new Thickness(0, 6, 0, 0) });
            panel.Children.Add(_passwordBox);
            panel.Children.Add(_activeDirectoryCheckBox);
            panel.Children.Add(buttons);
            Content = panel;

            Loaded += (sender, args) => _userNameTextBox.Focus();
        }

        public UserCredentials Credentials { get; private set; }

        public string UserName
        {
            get => _userNameTextBox.Text;
            set => _userNameTextBox.Text = value ?? string.Empty;
        }

        private static void ConfigureServersList(ListView listView, string itemsPath)
        {
            listView.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(itemsPath));
            listView.DisplayMemberPath = nameof(ComboboxServerItem.DisplayText);
            var itemStyle = new Style(typeof(ListViewItem));
            itemStyle.Setters.Add(new Setter(VisibilityProperty, new Binding(nameof(ComboboxServerItem.Visibility))));
            listView.ItemContainerStyle = itemStyle;
            listView.MouseDoubleClick += (sender, args) => SelectServer(listView);
            listView.KeyDown += (sender, args) =>
            {
                if (args.Key == Key.Delete && listView.SelectedItem is ComboboxServerItem item && item.RemoveCommand != null)
                    item.RemoveCommand.Execute(item);
            };
            listView.SelectionChanged += (sender, args) => SelectServer(listView);
        }

        private static void SelectServer(ListView listView)
        {
            if (listView.SelectedItem is ComboboxServerItem item && !item.IsHeader && item.SelectCommand != null)
                item.SelectCommand.Execute(item);
        }

        private void OnSignInClick(object sender, RoutedEventArgs e)
        {
            var isActiveDirectoryUser = _activeDirectoryCheckBox.IsChecked == true;
            var password = isActiveDirectoryUser
                ? ActiveDirectoryUser.GetEncryptedPassword(_passwordBox.Password)
                : MD5Helper.MD5HashWithCheckEmpty(_passwordBox.Password);
            var connectionProtocol = _serverInfoVm.UseSafeConnection ? NetworkProtocol.Encrypted : NetworkProtocol.Unencrypted;

            var credentials = new UserCredentials(
                _serverInfoVm.ServerHost,
                _serverInfoVm.ServerPort,
                connectionProtocol,
                _userNameTextBox.Text.Trim(),
                password,
                isActiveDirectoryUser ? UserType.ActiveDirectoryUser : UserType.ServerUser,
                AuthenticationMode.LocalServer);

            IsEnabled = false;
            try
            {
                if (!_tryAuthorize(credentials))
                    return;
            }
            finally
            {
                IsEnabled = true;
            }

            Credentials = credentials;
            DialogResult = true;
        }
    }
}
