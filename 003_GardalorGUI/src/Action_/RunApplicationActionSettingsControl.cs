/*
 * Builds in code the settings panel for an external-application action and keeps the action's path
 * and arguments in step with two text boxes. The constructor builds nothing. The whole tree is
 * created each time the DataContext becomes such an action, and it replaces Content. Each edit in
 * either box is written straight into the action. The browse button fills the path box from an
 * .exe file dialog, and that goes through the same write path.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Gardalor.Action_;
using Gardalor.Trigger;
using GUISDK.Controls;
using GUISDK.Themes;
using Microsoft.Win32;

namespace Gardalor.GUI.Action_
{
    /// <summary>
    /// Контейнер для настроек действия "Запуск внешнего приложения".
    /// </summary>
    [RegisterSettingsControl(typeof(RunExternalApplicationAction))]
    class RunApplicationActionSettingsControl : UserControl
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        public RunApplicationActionSettingsControl()
        {
            // All layout is deferred to this handler, so the control shows nothing until a
            // matching model is assigned.
            DataContextChanged += UserControlDataContextChanged;
        }

        /// <summary>
        /// Инициализация при изменении модели.
        /// </summary>
        private void UserControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs eventArgs)
        {
            var runExternalApplicationAction = eventArgs.NewValue as RunExternalApplicationAction;
            // A null or different model returns early, so any panel built for an earlier action
            // stays as Content.
            if (runExternalApplicationAction == null)
            {
                return;
            }

            var mainPanel = new StackPanel();
            var headerPanel = new StackPanel { Orientation = Orientation.Horizontal };
            mainPanel.Children.Add(headerPanel);

            var pathLabel = new TextBlock
            {
                Margin = new Thickness(0, 3, 0, 3),
                Text = Localization.Strings.Common.Action.ExternalApplicationPath,
                Style = StyleDictionary.BodyTextTextBlockStyle
            };
            headerPanel.Children.Add(pathLabel);

            var pathHelpButton = new HelpButton
            {
                Margin = new Thickness(8, 0, 0, 0),
                HelpText = Localization.Strings.Common.Action.ExternalAppPathHelpButtonText
            };
            headerPanel.Children.Add(pathHelpButton);

            var pathPanel = new WrapPanel();

            var pathBox = new TextBox
            {
                Margin = new Thickness(0, 3, 0, 0),
                Width = 440,
                Height = StyleDictionary.ConfiguratorComponentsHeight,
                Text = runExternalApplicationAction.AppPath,
                Style = StyleDictionary.TextBoxStyle
            };
            // Every keystroke writes to AppPath at once, with no separate save step and no check
            // of the text.
            pathBox.TextChanged += (snd, args) =>
            {
                runExternalApplicationAction.AppPath = pathBox.Text;
            };
            pathPanel.Children.Add(pathBox);

            var browseButton = new BigButtonWithImage
            {
                Style = StyleDictionary.BlueButtonImageStyle,
                ToolTip = Localization.Strings.Common.Action.SetExternalApplicationButtonHint,
                PathImage = PathIconDictionary.GetTemplateByName("OpenFolder26Px"),
                Margin = new Thickness(10, 7, 0, 4),
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Right,
            };
            browseButton.Click += (snd, args) =>
            {
                var openFileDialog = new OpenFileDialog
                {
                    DefaultExt = ".exe",
                    Filter = Localization.Strings.Common.Action.ApplicationsDialogFilter + "|*.exe"
                };
                // ShowDialog returns a nullable bool. Only an explicit true means a file was
                // picked, and cancelling leaves the path unchanged.
                bool? result = openFileDialog.ShowDialog();
                if (result.HasValue && result.Value)
                {
                    // Setting Text raises TextChanged, so the picked file reaches AppPath through
                    // the handler above.
                    pathBox.Text = openFileDialog.FileName;
                }
            };
            pathPanel.Children.Add(browseButton);
            mainPanel.Children.Add(pathPanel);

            var pathHelpLabel = new TextBlock
            {
                Margin = new Thickness(0, 0, 0, 5),
                Text = Localization.Strings.Common.Action.ExternalAppPathHelpText,
                Style = StyleDictionary.SmallBodyTextTextBlockStyle,
                Foreground = StyleDictionary.MediumGrayBrush
            };
            mainPanel.Children.Add(pathHelpLabel);

            var argumentsLabel = new TextBlock
            {
                Margin = pathBox.Margin,
                Text = Localization.Strings.Common.Action.ExternalApplicationArguments,
                Style = StyleDictionary.BodyTextTextBlockStyle
            };
            mainPanel.Children.Add(argumentsLabel);

            var argsBox = new TextBox
            {
                HorizontalAlignment = HorizontalAlignment.Left,
                Width = 440,
                Height = StyleDictionary.ConfiguratorComponentsHeight,
                Margin = argumentsLabel.Margin,
                Text = runExternalApplicationAction.AppArguments,
                Style = StyleDictionary.TextBoxStyle
            };
            argsBox.TextChanged += (snd, args) =>
            {
                runExternalApplicationAction.AppArguments = argsBox.Text;
            };
            mainPanel.Children.Add(argsBox);
            
            // Assigning Content replaces any earlier tree, so switching to another action rebuilds
            // the panel instead of updating it.
            Content = mainPanel;
        }
    }
}
