using System.Windows;
using System.Windows.Input;
using Gardalor.Network;

namespace Gardalor.GUI.Authentication
{
    public class ComboboxServerItem
    {
        public ComboboxServerItem(ComboboxType type, string headerText)
        {
            Type = type;
            HeaderText = headerText;
        }

        public ComboboxServerItem(ComboboxType type, string serverUrl, NetworkProtocol connectionProtocol, ICommand selectCommand)
        {
            Type = type;
            ServerUrl = serverUrl;
            ConnectionProtocol = connectionProtocol;
            SelectCommand = selectCommand;
        }

        public ComboboxServerItem(ComboboxType type, string serverUrl, NetworkProtocol connectionProtocol, ICommand selectCommand,
            string productTypeVersion, string osType)
            : this(type, serverUrl, connectionProtocol, selectCommand)
        {
            ProductTypeVersion = productTypeVersion;
            OsType = osType;
        }

        public ComboboxServerItem(ComboboxType type, string serverUrl, NetworkProtocol connectionProtocol, ICommand selectCommand,
            ICommand removeCommand, string serverName)
            : this(type, serverUrl, connectionProtocol, selectCommand)
        {
            RemoveCommand = removeCommand;
            ServerName = serverName;
        }

        public ComboboxType Type { get; }

        public string HeaderText { get; }

        public string ServerUrl { get; }

        public string ServerName { get; }

        public NetworkProtocol ConnectionProtocol { get; }

        public string ProductTypeVersion { get; }

        public string OsType { get; }

        public ICommand SelectCommand { get; }

        public ICommand RemoveCommand { get; }

        public Visibility Visibility { get; set; } = Visibility.Visible;

        public bool IsHeader => Type == ComboboxType.HistoryHeader
            || Type == ComboboxType.AutoSearchServersHeader
            || Type == ComboboxType.AdaptersHeader;

        public string DisplayText => IsHeader
            ? HeaderText
            : string.IsNullOrEmpty(ServerName) ? ServerUrl : $"{ServerUrl} ({ServerName})";
    }
}
