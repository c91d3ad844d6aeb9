/*
 * Builds an editor for a SetCameraOutputAction each time one becomes the control's data context.
 * It lays out two labelled rows in a vertical stack: a text box for the output number, kept in the
 * action's PortID, and a two-entry combo box whose selected index is kept in the action's Value.
 * Edits are written back to the action directly from event handlers, not through bindings. The
 * action captured when the context changed is the one these handlers update.
 */
using System;
using System.Windows.Controls;
using Gardalor.Action_;
using GUISDK.Themes;

namespace Gardalor.GUI.Action_
{
    [RegisterSettingsControl(typeof(SetCameraOutputAction))]
    internal class SetCameraOutputActionSettingsControl : UserControl
    {
        public SetCameraOutputActionSettingsControl()
        {
            // The whole layout is built in the data context handler, so the control shows nothing
            // until a context is assigned.
            this.DataContextChanged += this.UserControlDataContextChanged;
        }

        private void UserControlDataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs eventArgs)
        {
            SetCameraOutputAction action = eventArgs.NewValue as SetCameraOutputAction;
            // Any other context, including null, leaves the existing Content untouched, so a form
            // built for an earlier action stays visible.
            if (action == null)
                return;

            StackPanel mainWrapPanel = new StackPanel()
            {
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                MinWidth = 250
            };

            DockPanel setCameraOutputActionStackPanel = new DockPanel()
            {
                HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch,
            };

            TextBlock cameraOutputNumberTextBlock = new TextBlock()
            {
                Text = Localization.Strings.Common.Action.CameraOutputNumber,
                Style = StyleDictionary.BodyTextTextBlockStyle,
                VerticalAlignment = System.Windows.VerticalAlignment.Center
            };

            setCameraOutputActionStackPanel.Children.Add(cameraOutputNumberTextBlock);

            TextBox portInput = new TextBox()
            {
                Width = 165,
                Style = StyleDictionary.TextBoxStyle, 
                Height = StyleDictionary.ConfiguratorComponentsHeight,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Right,
                Margin = new System.Windows.Thickness(5,0,0,0)

            };

            // A PortID of -1 marks an unset number and leaves the box empty instead of showing -1.
            if (action.PortID != -1)
                portInput.Text = action.PortID.ToString();

            // Runs on every text change: text that parses as an int is stored as is, so "12"
            // stores 12, while anything else, such as an empty box or "12a", stores -1.
            portInput.TextChanged += (snd, e) =>
                                         {
                                             int port;
                                             bool isPortParsed = int.TryParse(portInput.Text, out port);
                                             if (isPortParsed)
                                                 action.PortID = port;
                                             else
                                                 action.PortID = -1;
                                         };

            setCameraOutputActionStackPanel.Children.Add(portInput);
            mainWrapPanel.Children.Add(setCameraOutputActionStackPanel);


            // The variable is reused for the second row; the first panel is already in
            // mainWrapPanel, so reassigning the variable does not remove it.
            setCameraOutputActionStackPanel = new DockPanel()
                                                 {
                                                     Margin = new System.Windows.Thickness(0, 15, 0, 0),
                                                     HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch,
                                                 };


            cameraOutputNumberTextBlock = new TextBlock()
            {
                Text = Localization.Strings.Common.Action.CameraOutputValue,
                Style = StyleDictionary.BodyTextTextBlockStyle,
                VerticalAlignment = System.Windows.VerticalAlignment.Center
            };

            ComboBox comboBoxValue = new ComboBox()
                                         {
                                             Margin = new System.Windows.Thickness(5, 0, 0, 0),
                                             Width = 165,
                                             Height = StyleDictionary.ConfiguratorComponentsHeight,
                                             Style = StyleDictionary.ComboBoxStyle, 
                                             HorizontalAlignment = System.Windows.HorizontalAlignment.Right
                                         };

            // Item order defines the mapping used below: index 0 is deactivated and index 1 is
            // activated, and the index is copied to and from Value unchanged.
            comboBoxValue.Items.Add(Localization.Strings.Common.Action.CameraOutputValueDeactivated);
            comboBoxValue.Items.Add(Localization.Strings.Common.Action.CameraOutputValueActivated);
            comboBoxValue.SelectedIndex = action.Value;
            comboBoxValue.SelectionChanged += (snd, args) =>
            {
                // With nothing selected SelectedIndex is -1, so clearing the selection would store
                // -1 in Value.
                action.Value = comboBoxValue.SelectedIndex;
            };

            setCameraOutputActionStackPanel.Children.Add(cameraOutputNumberTextBlock);
            setCameraOutputActionStackPanel.Children.Add(comboBoxValue);

            mainWrapPanel.Children.Add(setCameraOutputActionStackPanel);

            // Setting Content replaces any form built for a previous action.
            this.Content = mainWrapPanel;
        }
    }
}
