using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Gardalor.ClientServer.Messenger;
using Gardalor.GUI.Messenger;
using GUISDK;
using GUISDK.Helpers;
using Localization;

namespace Gardalor.GUI
{
    internal class MessengerButton : ToolPanelButton, IMessenger
    {
        private readonly IToolPanelExternalData _externalData;
        private readonly IMonitorConfigProvider _monitorConfigProvider;
        private readonly List<Message> _messages = new List<Message>();
        private readonly Dictionary<Guid, HashSet<Guid>> _confirmations = new Dictionary<Guid, HashSet<Guid>>();
        private readonly ObservableCollection<string> _lines = new ObservableCollection<string>();
        private McStyledWindow _window;

        public MessengerButton(IToolPanelExternalData externalData, IMonitorConfigProvider monitorConfigProvider)
            : base(Strings.GUI.ToolPanel.Messenger, "Messenger")
        {
            _externalData = externalData ?? throw new ArgumentNullException(nameof(externalData));
            _monitorConfigProvider = monitorConfigProvider;
            SelectedByUser += ShowMessengerWindow;
        }

        public void AddNewMessageToMessenger(Message message)
        {
            if (message == null || _messages.Any(m => m.Id == message.Id))
                return;

            _messages.Add(message);
            UpdateLines();
            ShowMessengerWindow();
        }

        public void ConfirmMessageInMessenger(Guid messageId, Guid receiverId)
        {
            var message = _messages.FirstOrDefault(m => m.Id == messageId);
            if (message == null || !message.ReceiverIds.Contains(receiverId))
                return;

            if (!_confirmations.TryGetValue(messageId, out var receivers))
                _confirmations[messageId] = receivers = new HashSet<Guid>();
            receivers.Add(receiverId);
            UpdateLines();
        }

        public void ShowMessengerWindow()
        {
            if (_window != null)
            {
                _window.Activate();
                return;
            }

            var messengerClient = _externalData.MessengerClient;
            var receivers = new ListBox
            {
                SelectionMode = SelectionMode.Multiple,
                DisplayMemberPath = nameof(ConnectedClientInfo.UserName),
                Height = 80,
                ItemsSource = messengerClient.ConnectedClientsManager.GetConnectedClinetsInfos()
            };
            var text = new TextBox();
            var send = new Button { Content = Strings.GUI.ToolPanel.MessengerSend };
            send.Click += (sender, args) =>
            {
                var receiverIds = receivers.SelectedItems.Cast<ConnectedClientInfo>().Select(c => c.ClientId).ToList();
                if (receiverIds.Count == 0 || string.IsNullOrWhiteSpace(text.Text))
                    return;
                messengerClient.SendMessage(text.Text, receiverIds);
                text.Clear();
            };
            Action<List<ConnectedClientInfo>> updateReceivers = clients => receivers.Dispatcher.BeginInvoke(new Action(() => receivers.ItemsSource = clients));
            messengerClient.ConnectedClientsManager.UpdateConnectedClients += updateReceivers;

            var input = new DockPanel();
            DockPanel.SetDock(send, Dock.Right);
            input.Children.Add(send);
            input.Children.Add(text);
            var layout = new DockPanel();
            DockPanel.SetDock(receivers, Dock.Top);
            DockPanel.SetDock(input, Dock.Bottom);
            layout.Children.Add(receivers);
            layout.Children.Add(input);
            layout.Children.Add(new ListBox { ItemsSource = _lines });

            _window = new McStyledWindow
            {
                Title = Strings.GUI.ToolPanel.Messenger,
                Width = 480,
                Height = 360,
                Content = layout,
                Owner = AncestorHelper.FindActiveWindow()
            };
            _window.Closed += (sender, args) =>
            {
                messengerClient.ConnectedClientsManager.UpdateConnectedClients -= updateReceivers;
                _window = null;
            };
            _window.Show();
        }

        public override void Dispose()
        {
            _window?.Close();
            _window = null;
            base.Dispose();
        }

        private void UpdateLines()
        {
            _lines.Clear();
            foreach (var message in _messages.OrderBy(m => m.SentTimeUtc))
            {
                _confirmations.TryGetValue(message.Id, out var receivers);
                _lines.Add(string.Format("{0:g} {1}: {2} ({3}/{4})", message.SentTimeUtc.ToLocalTime(), message.SenderName,
                    message.Text, receivers?.Count ?? 0, message.ReceiverIds.Count));
            }
        }
    }
}
