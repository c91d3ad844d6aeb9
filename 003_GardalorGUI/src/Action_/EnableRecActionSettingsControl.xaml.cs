/*
 * Builds the settings panel for an EnableRecAction once it becomes the data context: a label next
 * to a text box showing the recording time in whole seconds. Each edit is written back to the
 * action's TimeInterval in milliseconds, capped at 86400 seconds.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using Localization;
using Gardalor.Action_;
using GUISDK.Themes;

namespace Gardalor.GUI.Action_
{
    [RegisterSettingsControl(typeof(EnableRecAction))]
    internal class EnableRecActionSettingsControl :UserControl
    {
        /// <summary>
        /// Инициализирует экземпляр класса <see cref="EnableRecActionSettingsControl"/>.
        /// </summary>
        public EnableRecActionSettingsControl()
        {
            // The panel is built only when the data context changes, so the control stays empty
            // until an EnableRecAction is assigned.
            DataContextChanged += UserControlDataContextChanged;
        }

        private void UserControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs eventArgs)
        {
            var action = eventArgs.NewValue as EnableRecAction;
            // A null or other-typed data context leaves the current content unchanged.
            if (action == null)
                return;
             
            var stackPanel = new DockPanel { HorizontalAlignment = HorizontalAlignment.Left };
            var loggingLable = new TextBlock
            {
                Text = Strings.Common.Action.RecTimeLabel,
                Style = StyleDictionary.BodyTextTextBlockStyle,
                VerticalAlignment = VerticalAlignment.Center
            };


            // A value of -1 is replaced by 5000 ms before display, so the box then shows 5.
            if (action.TimeInterval == -1)
            {
                action.TimeInterval = 5000;
            }

            var timeText = new TextBox
                               {
                                   Margin =    new Thickness(5, 0, 0, 0),
                                   Height = StyleDictionary.ConfiguratorComponentsHeight,
                                   Style = StyleDictionary.TextBoxStyle,
                                   Text = (action.TimeInterval/1000).ToString(),
                                   VerticalAlignment = VerticalAlignment.Center,
                                   HorizontalAlignment= HorizontalAlignment.Right,
                                   Width = 60
                               };

            timeText.TextChanged += (s, e) =>
                                        {
                                            double result;
                                            // Parsing follows the current culture, so typing 1.5
                                            // where the dot is the decimal separator stores 1500
                                            // ms.
                                            if (double.TryParse(timeText.Text, out result))
                                            {
                                                // Setting Text here raises TextChanged again; the
                                                // nested call parses 86400 and stores 86400000 ms.
                                                if (result > 86400)
                                                {
                                                    result = 86400;
                                                    timeText.Text = result.ToString(CultureInfo.CurrentCulture);
                                                }

                                                // The cast truncates fractional milliseconds, so
                                                // 0.0015 seconds becomes 1 ms.
                                                action.TimeInterval = (int)(result*1000);
                                            }
                                            else
                                            {
                                                // Empty or unparsable text stores 1000 ms but leaves
                                                // the typed text in the box.
                                                action.TimeInterval = 1000;
                                            }
                                        };
            stackPanel.Children.Add(loggingLable);
            stackPanel.Children.Add(timeText);
            Content = stackPanel;

        }
    }
}
