/*
 * Builds a single row with a label and a narrow text box for the preset number when a
 * SetCameraPresetInternalAction becomes the data context. The number is stored in the action's
 * PresetIndex. The text box writes the parsed value back to the action on each change, and writes
 * -1 for anything that does not parse.
 */
using System;
using System.Windows.Controls;
using Gardalor.Action_;
using System.Windows;
using GUISDK.Themes;

namespace Gardalor.GUI.Action_
{
    [RegisterSettingsControl(typeof(SetCameraPresetInternalAction))]
    internal class SetCameraPresetActionSettingsControl : UserControl
    {
        public SetCameraPresetActionSettingsControl()
        {
            this.DataContextChanged += UserControlDataContextChanged;
        }

        private void UserControlDataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs eventArgs)
        {
            SetCameraPresetInternalAction action = eventArgs.NewValue as SetCameraPresetInternalAction;
            // Other contexts, null included, leave the current Content in place.
            if (null == action)
            {
                return;
            }

            var setCameraOutputActionStackPanel = new DockPanel()
            {
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                MinWidth = 260
            };

            var cameraOutputNumberTextBlock = new TextBlock
                                                  {
                                                      Text = Localization.Strings.Common.Action.PresetNumberLabel,
                                                      Style = StyleDictionary.BodyTextTextBlockStyle,
                                                      VerticalAlignment = System.Windows.VerticalAlignment.Center
                                                  };

            setCameraOutputActionStackPanel.Children.Add(cameraOutputNumberTextBlock);

            var portInput = new TextBox
                                {
                                    Width = 40,
                                    Margin = new System.Windows.Thickness(5, 0, 0, 0),
                                    Height = StyleDictionary.ConfiguratorComponentsHeight, 
                                    Style = StyleDictionary.TextBoxStyle, 
                                    HorizontalAlignment = System.Windows.HorizontalAlignment.Right
                                };

            // -1 means no preset; in that case the action itself is set to 1, so merely opening
            // the editor turns an unset action into preset 1.
            if (action.PresetIndex != -1)
                portInput.Text = action.PresetIndex.ToString(System.Globalization.CultureInfo.InvariantCulture);
            else
            {
                action.PresetIndex = 1;
                portInput.Text = 1.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }


            // On every edit "3" stores 3, while empty or non-numeric text stores -1, which the
            // check above turns back into 1 the next time an editor is built for this action.
            portInput.TextChanged += (snd, e) =>
            {
                int port;
                // The text is read through e.Source, which here is the text box the handler is
                // attached to.
                bool isPortParsed = int.TryParse(((TextBox)e.Source).Text, out port);
                if (isPortParsed)
                    action.PresetIndex = port;
                else
                    action.PresetIndex = -1;
            };

            setCameraOutputActionStackPanel.Children.Add(portInput);

            this.Content = setCameraOutputActionStackPanel;

        }
    }
}
