using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Gardalor.Config;
using GUISDK;
using Localization;

namespace Gardalor.GUI
{
    internal sealed class GuardSettingsControl : UserControl, ICloseableContent, IDisposable
    {
        private readonly GuardController _guardController;
        private readonly IToolPanelExternalData _externalData;
        private readonly TimeZoneSettingsProvider _timeZoneSettingsProvider;
        private readonly StackPanel _channelsPanel = new StackPanel();
        private readonly Dictionary<Guid, CheckBox> _channelBoxes = new Dictionary<Guid, CheckBox>();

        public event Action Closed;

        public GuardSettingsControl(GuardController guardController, IToolPanelExternalData externalData, TimeZoneSettingsProvider timeZoneSettingsProvider)
        {
            _guardController = guardController ?? throw new ArgumentNullException(nameof(guardController));
            _externalData = externalData;
            _timeZoneSettingsProvider = timeZoneSettingsProvider;

            var okButton = new Button { Content = Strings.Common.DialogOkValue, MinWidth = 80, Margin = new Thickness(4), HorizontalAlignment = HorizontalAlignment.Right };
            okButton.Click += (sender, args) => Apply();
            DockPanel.SetDock(okButton, Dock.Bottom);

            var panel = new DockPanel { Margin = new Thickness(4) };
            panel.Children.Add(okButton);
            panel.Children.Add(new ScrollViewer { Content = _channelsPanel, MaxHeight = 600 });
            Content = panel;
        }

        public void Initialize(ISecObjectDescription rootSecObject)
        {
            _channelsPanel.Children.Clear();
            _channelBoxes.Clear();
            if (rootSecObject != null)
                AddChannels(rootSecObject);
        }

        public bool TryClose()
        {
            return true;
        }

        public void Dispose()
        {
            Closed = null;
        }

        private void AddChannels(ISecObjectDescription secObject)
        {
            foreach (var channel in secObject.Channels ?? Enumerable.Empty<ISecObjectDescription>())
            {
                if (_channelBoxes.ContainsKey(channel.Id))
                    continue;

                var box = new CheckBox { Content = channel.Name, IsChecked = _guardController.IsGuardChannel(channel.Id), Margin = new Thickness(2) };
                _channelBoxes.Add(channel.Id, box);
                _channelsPanel.Children.Add(box);
            }

            foreach (var child in secObject.ChildObjects ?? Enumerable.Empty<ISecObjectDescription>())
                AddChannels(child);
        }

        private void Apply()
        {
            _guardController.SetGuardChannels(_channelBoxes.Where(pair => pair.Value.IsChecked == true).Select(pair => pair.Key).ToList());
            Closed?.Invoke();
        }
    }
}
