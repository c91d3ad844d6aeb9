/*
 * Builds the settings UI for an SMS-sending action, plus a modal dialog that edits one GSM modem's
 * serial-port parameters. When the control's DataContext becomes a SendSMSAction,
 * UserControlDataContextChanged builds the whole layout in code. It wires every control to write
 * straight back into that action, so there is no separate save step. The add and edit buttons call
 * SetGSMModemSettings, which shows the dialog and returns a modem object. The action's Modems list
 * and the selector's items are kept at matching indexes, and ModemIndex follows the selector. The
 * send button runs the action synchronously on the UI thread.
 */
namespace Gardalor.GUI.Action_
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.IO.Ports;
    using Gardalor.Action_;
    using GUISDK.Controls;
    using GUISDK.Themes;
    using Localization;

    [RegisterSettingsControl(typeof(Gardalor.Action_.SendSMSAction))]
    class SendSMSActionSettingsControl: UserControl
    {
        /// <summary>
        /// Nothing is built here. The layout is created only once a data context arrives, and it is
        /// rebuilt from scratch each time the context changes to another action.
        /// </summary>
        public SendSMSActionSettingsControl()
        {
            DataContextChanged += UserControlDataContextChanged;
        }

        void UserControlDataContextChanged(Object sender, DependencyPropertyChangedEventArgs eventArgs)
        {
            SendSMSAction sendSmsAction = (eventArgs.NewValue as Gardalor.Action_.SendSMSAction);
            // Any other data context, including null, is ignored, and the previous content stays
            // in place.
            if (sendSmsAction == null)
            {
                return;
            }

            // The grid has two rows and three columns. Row 0 holds the modem label, selector and
            // button strip, and row 1 holds the phone label and box. The star column lets the
            // button strip take the remaining width.
            Grid mainPanel = new Grid();

            ColumnDefinition columnDefinition1 = new ColumnDefinition() {Width = new GridLength(1, GridUnitType.Auto)};
            ColumnDefinition columnDefinition2 = new ColumnDefinition() {Width = new GridLength(1, GridUnitType.Auto)};
            ColumnDefinition columnDefinition3 = new ColumnDefinition() {Width = new GridLength(1, GridUnitType.Star)};
            mainPanel.ColumnDefinitions.Add(columnDefinition1);
            mainPanel.ColumnDefinitions.Add(columnDefinition2);
            mainPanel.ColumnDefinitions.Add(columnDefinition3);

            RowDefinition rowDefinition1 = new RowDefinition() {Height = new GridLength(1, GridUnitType.Auto)};
            RowDefinition rowDefinition2 = new RowDefinition() {Height = new GridLength(1, GridUnitType.Auto)};
            mainPanel.RowDefinitions.Add(rowDefinition1);
            mainPanel.RowDefinitions.Add(rowDefinition2);

            // The grid goes first in this vertical stack, and the message section is appended
            // after it near the end of the method.
            StackPanel settingsPanel = new StackPanel();
            {
                settingsPanel.Children.Add(mainPanel);

                TextBlock modemLabel = new TextBlock()
                {
                    Text = Strings.Common.Action.SMSGSMModemLabel,
                    Style = StyleDictionary.BodyTextTextBlockStyle,
                    VerticalAlignment = VerticalAlignment.Center
                };
                Grid.SetRow(modemLabel, 0);
                Grid.SetColumn(modemLabel, 0);
                mainPanel.Children.Add(modemLabel);

                ComboBox modemSelector = new ComboBox()
                {
                    Margin = new Thickness(5,5,0,5),
                    Width = 150,
                    Height = StyleDictionary.ConfiguratorComponentsHeight,
                    Style = StyleDictionary.ComboBoxStyle
                };
                Grid.SetRow(modemSelector, 0);
                Grid.SetColumn(modemSelector, 1);
                mainPanel.Children.Add(modemSelector);

                // Selector items are added in list order, so item i always names Modems[i]. The
                // add, remove and edit handlers keep that pairing.
                if (sendSmsAction.Modems != null)
                {
                    foreach (var modem in sendSmsAction.Modems)
                    {
                        modemSelector.Items.Add(modem.modelName);
                    }
                }
                else
                {
                    // With no list there is nothing to select, so the stored index is reset to -1
                    // before it is applied.
                    sendSmsAction.ModemIndex = -1;
                }
                // The stored index is applied before the SelectionChanged handler is attached, so
                // this initial assignment does not write back to the action.
                modemSelector.SelectedIndex = sendSmsAction.ModemIndex;

                // From here on, every selection change copies the selector's current index into
                // ModemIndex, including changes caused by removing or replacing items.
                modemSelector.SelectionChanged += (snd, args) =>
                {
                    sendSmsAction.ModemIndex = modemSelector.SelectedIndex;
                };

                StackPanel modemsPanel = new StackPanel() {Orientation = Orientation.Horizontal};
                Grid.SetRow(modemsPanel, 0);
                Grid.SetColumn(modemsPanel, 2);
                mainPanel.Children.Add(modemsPanel);

                BigButtonWithImage addModemButton = new BigButtonWithImage()
                {
                    ToolTip = Strings.Common.Action.SMSAddGSMModem,
                    PathImage = PathIconDictionary.GetTemplateByName("Add16Px"),
                    Margin = new Thickness(5,7,0,7),
                    Style = StyleDictionary.BlueButtonImageStyle,
                    Height = 28,
                    Width = 28
                };
                addModemButton.Click += (snd, args) =>
                {
                    // SetGSMModemSettings returns null when the dialog is not confirmed or when no
                    // serial ports are found, and in that case nothing is added.
                    var newModem = SetGSMModemSettings(null);
                    if (newModem != null)
                    {
                        // The item is added before the list is created so that index 0 already
                        // exists when it is selected below.
                        modemSelector.Items.Add(newModem.modelName);
                        if (sendSmsAction.Modems == null)
                        {
                            // Only the very first modem is selected automatically, and selecting
                            // it fires the handler above, which sets ModemIndex to 0. Later
                            // additions leave the current selection as it was.
                            sendSmsAction.Modems = new List<SendSMSAction.GSMModem>();
                            modemSelector.SelectedIndex = 0;
                        }
                        sendSmsAction.Modems.Add(newModem);
                    }
                };
                modemsPanel.Children.Add(addModemButton);

                BigButtonWithImage removeModemButton = new BigButtonWithImage()
                {
                    ToolTip = Strings.Common.Action.SMSRemoveGSMModem,
                    PathImage = PathIconDictionary.GetTemplateByName("Basket20Px"),
                    Style = StyleDictionary.BlueButtonImageStyle,
                    Margin = new Thickness(5,7,0,7),
                    Height = 30,
                    Width = 30
                };
                removeModemButton.Click += (snd, args) =>
                {
                    var selectedIndex = modemSelector.SelectedIndex;

                    if (selectedIndex != -1)
                    {
                        // Both collections are shortened at the same index to keep them aligned.
                        // Whatever selection the selector ends up with is copied into ModemIndex
                        // by its handler.
                        sendSmsAction.Modems.RemoveAt(selectedIndex);
                        modemSelector.Items.RemoveAt(selectedIndex);
                    }
                };
                modemsPanel.Children.Add(removeModemButton);

                BigButtonWithImage editModemButton = new BigButtonWithImage()
                {
                    ToolTip = Strings.Common.Action.SMSEditGSMModem,
                    PathImage = PathIconDictionary.GetTemplateByName("Edit19Px"),
                    Margin = new Thickness(5,7,0,7),
                    Style = StyleDictionary.BlueButtonImageStyle,
                    Height = 30,
                    Width = 30
                };
                editModemButton.Click += (snd, args) =>
                {
                    var selectedIndex = modemSelector.SelectedIndex;

                    if (selectedIndex != -1)
                    {
                        // The existing object is passed in, so the dialog's controls write into it
                        // directly while the dialog is open. The returned object is then stored
                        // back at the same index.
                        var settings = SetGSMModemSettings(sendSmsAction.Modems[selectedIndex]);
                        sendSmsAction.Modems[selectedIndex] = settings;
                        // Replacing the selected item can clear the selection, so the index is set
                        // again to keep both the selector and ModemIndex on the edited entry.
                        modemSelector.Items[selectedIndex] = settings.modelName;
                        modemSelector.SelectedIndex = selectedIndex;
                    }
                };
                modemsPanel.Children.Add(editModemButton);
            }

            {
                TextBlock telephoneNumberLabel = new TextBlock()
                {
                    Text = Strings.Common.Action.SMSTelephoneNumber,
                    Style = StyleDictionary.BodyTextTextBlockStyle,
                    VerticalAlignment = VerticalAlignment.Center
                };
                Grid.SetRow(telephoneNumberLabel, 1);
                Grid.SetColumn(telephoneNumberLabel, 0);
                mainPanel.Children.Add(telephoneNumberLabel);

                // MaxLength caps typed input at 16 characters, and every change is written to
                // PhoneNumber immediately by the handler below.
                TextBox telephoneBox = new TextBox()
                {
                    Margin = new Thickness(5, 0, 0, 0),
                    Text = sendSmsAction.PhoneNumber,
                    MaxLength = 16,
                    Height = StyleDictionary.ConfiguratorComponentsHeight,
                    Style = StyleDictionary.TextBoxStyle,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Width = 150
                };
                Grid.SetRow(telephoneBox, 1);
                Grid.SetColumn(telephoneBox, 1);
                mainPanel.Children.Add(telephoneBox);
                telephoneBox.TextChanged += (snd, args) =>
                {
                    sendSmsAction.PhoneNumber = telephoneBox.Text;
                };
            }

            {
                StackPanel settingsPanel2 = new StackPanel()
                    {
                        Orientation = Orientation.Vertical,
                        Margin = new Thickness(0, 15, 0, 0)
                    };
                TextBlock textLabel = new TextBlock()
                {
                    Text = Strings.Common.Action.SMSText,
                    Style = StyleDictionary.BodyTextTextBlockStyle
                };
                settingsPanel2.Children.Add(textLabel);

                // AcceptsReturn and AcceptsTab let line breaks and tab characters into the text,
                // which is copied into SmsMessage on every change.
                TextBox messageBox = new TextBox()
                {
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Height = 60,
                    Width = 380,
                    AcceptsTab = true,
                    TextWrapping = TextWrapping.Wrap,
                    AcceptsReturn = true,
                    VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                    HorizontalScrollBarVisibility = ScrollBarVisibility.Auto,
                    Text = sendSmsAction.SmsMessage,
                    Style = StyleDictionary.TextBoxStyle,
                    Margin = new Thickness(0, 5, 0, 0)
                };
                messageBox.TextChanged += (snd, args) =>
                {
                    sendSmsAction.SmsMessage = messageBox.Text;
                };
                settingsPanel2.Children.Add(messageBox);

                Button button = new Button()
                    {
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Margin = new Thickness(0, 10, 0, 0),
                        Content = Strings.Common.Action.SMSSend,
                        Style = StyleDictionary.BlueButtonTextStyle
                    };
                button.Click += (snd, args) =>
                {
                    // An action that reports itself as not configured is not run, and no message
                    // is shown.
                    if (!sendSmsAction.IsConfigurated)
                        return;

                    // The wait cursor is set on this control around TryRun. TryRun is called on
                    // the UI thread, so the window does not respond until it returns, and the
                    // previous cursor is restored afterwards.
                    var cur = Cursor;
                    Cursor = Cursors.Wait;

                    var result = sendSmsAction.TryRun();

                    // Only a false result shows the error box. A successful send gives no
                    // confirmation.
                    if (result == false)
                        McMessageBox.Show(this, Strings.Common.Action.SMSSendError, Strings.Common.Action.ErrorLabel, McMessageBoxButton.Ok, MessageBoxType.Error);

                    Cursor = cur;
                };
                settingsPanel2.Children.Add(button);

                settingsPanel.Children.Add(settingsPanel2);
            }

            Content = settingsPanel;
        }

        /// <summary> Set GSM modem settings. </summary>
        private SendSMSAction.GSMModem SetGSMModemSettings(SendSMSAction.GSMModem modem)
        {
            // Edits go into resultModem, which is the passed modem itself when editing or a fresh
            // object when adding. The method returns resultModem only when the dialog closes with
            // a true result. Otherwise it returns the argument, which is null when adding, with its
            // original values put back when editing.
            var resultModem = modem ?? new SendSMSAction.GSMModem();
            var savedModelName = resultModem.modelName;
            var savedPortName = resultModem.portName;
            var savedBaudRate = resultModem.baudRate;
            var savedParity = resultModem.parity;
            var savedDataBits = resultModem.dataBits;
            var savedStopBits = resultModem.stopBits;

            // The title tells adding apart from editing. The window is shown modally, stays on top
            // and sizes itself to its content.
            Window settingsWindow = new Window()
                {
                    Title = modem != null ? Strings.Common.Action.SMSModemSettingsTitle2 : Strings.Common.Action.SMSModemSettingsTitle1,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    ResizeMode = ResizeMode.NoResize,
                    Topmost = true,
                    FontSize = StyleDictionary.Configurator14FontSize,
                    SizeToContent = SizeToContent.WidthAndHeight,
                    Background = StyleDictionary.WhiteBrush,
                    Style = StyleDictionary.WindowStyle
                };

            StackPanel main = new StackPanel();
            StackPanel controlPanel = new StackPanel() {Margin = new Thickness(30, 20, 30, 5)};

            main.Children.Add(controlPanel);

            {
                // modem name
                {
                    StackPanel panel = new StackPanel() {Margin = new Thickness(2), Orientation = Orientation.Horizontal };
                    TextBlock label = new TextBlock()
                        {
                            Text = Strings.Common.Action.SMSModemName,
                            Width = 150,
                            Style = StyleDictionary.BodyTextTextBlockStyle,
                            Margin = new Thickness(0, 2, 0, 2),
                            VerticalAlignment = VerticalAlignment.Center
                        };
                    panel.Children.Add(label);

                    TextBox box = new TextBox()
                        {
                            Width = 150,
                            Margin = new Thickness(2),
                            Height = StyleDictionary.ConfiguratorComponentsHeight,
                            Style = StyleDictionary.TextBoxStyle
                        };
                    // The handler is attached before Text is set, so the default or existing name
                    // is copied into resultModem at once, and an untouched new modem already has a
                    // name.
                    box.TextChanged += (snd, args) =>
                        {
                            resultModem.modelName = box.Text;
                        };
                    box.Text = modem == null ? Strings.Common.Action.SMSDefaultModemName : modem.modelName;

                    panel.Children.Add(box);
                    controlPanel.Children.Add(panel);
                }

                // com port
                {
                    StackPanel panel = new StackPanel() { Margin = new Thickness(2), Orientation = Orientation.Horizontal };
                    TextBlock label = new TextBlock()
                    {
                        Text = Strings.Common.Action.SMSModemComPort,
                        Width = 150,
                        Style = StyleDictionary.BodyTextTextBlockStyle,
                        Margin = new Thickness(0, 2, 0, 2),
                        VerticalAlignment = VerticalAlignment.Center
                    };
                    panel.Children.Add(label);

                    ComboBox portNamesComboBox = new ComboBox()
                    {
                        Width = 150,
                        Height = StyleDictionary.ConfiguratorComponentsHeight,
                        Margin = new Thickness(2),
                        Style = StyleDictionary.ComboBoxStyle
                    };
                    // A failure while listing ports is logged and then handled the same way as an
                    // empty port list.
                    try
                    {
                        foreach (var portName in SerialPort.GetPortNames())
                        {
                            portNamesComboBox.Items.Add(portName);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.LogInfo(ex, string.Empty);
                    }
                    // Without ports the dialog is never shown and the original argument is
                    // returned. Adding therefore yields null, and editing leaves the modem as it
                    // was.
                    if (portNamesComboBox.Items.Count == 0)
                    {
                        MessageBox.Show(Strings.Common.Action.SMSComPortsNotFound);
                        return modem;
                    }
                    // A cleared selection stores a null port name.
                    portNamesComboBox.SelectionChanged += (snd, args) =>
                    {
                        if (args.AddedItems != null && args.AddedItems.Count != 0)
                            resultModem.portName = (string)args.AddedItems[0];
                        else
                            resultModem.portName = null;
                    };
                    if (portNamesComboBox.Items.Count != 0)
                    {
                        if (modem != null)
                        {
                            // IndexOf gives -1 when the saved port is no longer listed. The
                            // selector then stays empty, no selection change occurs, and the
                            // stored port name is kept.
                            portNamesComboBox.SelectedIndex = portNamesComboBox.Items.IndexOf(modem.portName);
                        }
                        else
                        {
                            // A new modem takes the first listed port, which the handler above
                            // copies into resultModem.
                            portNamesComboBox.SelectedIndex = 0;
                        }
                    }
                    panel.Children.Add(portNamesComboBox);
                    controlPanel.Children.Add(panel);
                }
            }

            // baud rate
            {
                {
                    StackPanel panel = new StackPanel() { Margin = new Thickness(2), Orientation = Orientation.Horizontal };
                    TextBlock label = new TextBlock()
                    {
                        Text = Strings.Common.Action.SMSModemTransferSpeed,
                        Width = 150,
                        Style = StyleDictionary.BodyTextTextBlockStyle,
                        Margin = new Thickness(0, 2, 0, 2),
                        VerticalAlignment = VerticalAlignment.Center
                    };
                    panel.Children.Add(label);

                    ComboBox box = new ComboBox()
                    {
                        Width = 150,
                        Height = StyleDictionary.ConfiguratorComponentsHeight,
                        Margin = new Thickness(2),
                        Style = StyleDictionary.ComboBoxStyle
                    };
                    // Item order defines the index-to-rate mapping used by both switches below.
                    // For example, index 3 means 57600, and a stored rate of 57600 restores index
                    // 3.
                    box.Items.Add("9600 " + Strings.Common.Action.SMSModemTransferSpeedMeasure);
                    box.Items.Add("19200 " + Strings.Common.Action.SMSModemTransferSpeedMeasure);
                    box.Items.Add("38400 " + Strings.Common.Action.SMSModemTransferSpeedMeasure);
                    box.Items.Add("57600 " + Strings.Common.Action.SMSModemTransferSpeedMeasure);
                    box.Items.Add("115200 " + Strings.Common.Action.SMSModemTransferSpeedMeasure);
                    box.SelectionChanged += (snd, args) =>
                    {
                        switch (box.SelectedIndex)
                        {
                            case 0:
                                resultModem.baudRate = 9600;
                                break;
                            case 1:
                                resultModem.baudRate = 19200;
                                break;
                            case 2:
                                resultModem.baudRate = 38400;
                                break;
                            case 3:
                                resultModem.baudRate = 57600;
                                break;
                            case 4:
                                resultModem.baudRate = 115200;
                                break;
                            default:
                                // -1 marks "no rate selected", and the restore step below treats
                                // it the same as a new modem.
                                resultModem.baudRate = -1;
                                break;
                        }
                    };
                    // A stored rate that is not in the list matches no case, so the box stays
                    // unselected and the stored rate is not changed.
                    if (modem == null || modem.baudRate == -1)
                        box.SelectedIndex = 0;
                    else
                    {
                        switch (modem.baudRate)
                        {
                            case 9600:
                                box.SelectedIndex = 0;
                                break;
                            case 19200:
                                box.SelectedIndex = 1;
                                break;
                            case 38400:
                                box.SelectedIndex = 2;
                                break;
                            case 57600:
                                box.SelectedIndex = 3;
                                break;
                            case 115200:
                                box.SelectedIndex = 4;
                                break;
                        }

                    }

                    panel.Children.Add(box);
                    controlPanel.Children.Add(panel);
                }

                // parity control
                {
                    StackPanel panel = new StackPanel() { Margin = new Thickness(2), Orientation = Orientation.Horizontal };
                    TextBlock label = new TextBlock()
                    {
                        Text = Strings.Common.Action.SMSModemParityControl,
                        Width = 150,
                        Style = StyleDictionary.BodyTextTextBlockStyle,
                        Margin = new Thickness(0, 2, 0, 2),
                        VerticalAlignment = VerticalAlignment.Center
                    };
                    panel.Children.Add(label);

                    ComboBox box = new ComboBox()
                    {
                        Width = 150,
                        Height = StyleDictionary.ConfiguratorComponentsHeight,
                        Margin = new Thickness(2),
                        Style = StyleDictionary.ComboBoxStyle
                    };
                    // Both parity switches assume these five localized items come in the order
                    // None, Even, Odd, Mark, Space.
                    box.Items.Add(Strings.Common.Action.SMSModemParityControlItem1);
                    box.Items.Add(Strings.Common.Action.SMSModemParityControlItem2);
                    box.Items.Add(Strings.Common.Action.SMSModemParityControlItem3);
                    box.Items.Add(Strings.Common.Action.SMSModemParityControlItem4);
                    box.Items.Add(Strings.Common.Action.SMSModemParityControlItem5);
                    box.SelectionChanged += (snd, args) =>
                    {
                        switch (box.SelectedIndex)
                        {
                            case 0:
                                resultModem.parity = Parity.None;
                                break;
                            case 1:
                                resultModem.parity = Parity.Even;
                                break;
                            case 2:
                                resultModem.parity = Parity.Odd;
                                break;
                            case 3:
                                resultModem.parity = Parity.Mark;
                                break;
                            case 4:
                                resultModem.parity = Parity.Space;
                                break;
                        }
                    };
                    if (modem == null)
                        box.SelectedIndex = 0;
                    else
                    {
                        // Each Parity value maps back to the same index that the handler above
                        // maps it from, so a saved modem reopens showing its own parity.
                        switch (modem.parity)
                        {
                            case Parity.None:
                                box.SelectedIndex = 0;
                                break;
                            case Parity.Even:
                                box.SelectedIndex = 1;
                                break;
                            case Parity.Odd:
                                box.SelectedIndex = 2;
                                break;
                            case Parity.Mark:
                                box.SelectedIndex = 3;
                                break;
                            case Parity.Space:
                                box.SelectedIndex = 4;
                                break;
                        }

                    }

                    panel.Children.Add(box);
                    controlPanel.Children.Add(panel);
                }

                // data bits
                {
                    StackPanel panel = new StackPanel() { Margin = new Thickness(2), Orientation = Orientation.Horizontal };
                    TextBlock label = new TextBlock()
                    {
                        Text = Strings.Common.Action.SMSModemDataBits,
                        Width = 150,
                        Style = StyleDictionary.BodyTextTextBlockStyle,
                        Margin = new Thickness(0, 2, 0, 2),
                        VerticalAlignment = VerticalAlignment.Center
                    };
                    panel.Children.Add(label);

                    ComboBox box = new ComboBox()
                    {
                        Width = 150,
                        Height = StyleDictionary.ConfiguratorComponentsHeight,
                        Margin = new Thickness(2),
                        Style = StyleDictionary.ComboBoxStyle
                    };
                    // Items run from 8 down to 5, so index i means 8 - i data bits. For example,
                    // index 1 is 7 bits, and 6 stored bits restore index 2. The mapping holds only
                    // for 5 to 8 bits.
                    box.Items.Add(8);
                    box.Items.Add(7);
                    box.Items.Add(6);
                    box.Items.Add(5);

                    box.SelectionChanged += (snd, args) =>
                    {
                        resultModem.dataBits = 8 - box.SelectedIndex;
                    };
                    if (modem == null)
                        box.SelectedIndex = 0;
                    else
                        box.SelectedIndex = 8 - modem.dataBits;
                    panel.Children.Add(box);
                    controlPanel.Children.Add(panel);
                }

                // stop bits
                {
                    StackPanel panel = new StackPanel() { Margin = new Thickness(2), Orientation = Orientation.Horizontal };
                    TextBlock label = new TextBlock()
                    {
                        Text = Strings.Common.Action.SMSModemStopBits,
                        Width = 150,
                        Style = StyleDictionary.BodyTextTextBlockStyle,
                        Margin = new Thickness(0, 2, 0, 2),
                        VerticalAlignment = VerticalAlignment.Center
                    };
                    panel.Children.Add(label);

                    ComboBox box = new ComboBox()
                    {
                        Width = 150,
                        Height = StyleDictionary.ConfiguratorComponentsHeight,
                        Margin = new Thickness(2),
                        Style = StyleDictionary.ComboBoxStyle
                    };
                    // Item order matches the stop-bit switches: index 0 is One, 1 is OnePointFive
                    // and 2 is Two.
                    box.Items.Add(1);
                    box.Items.Add(1.5);
                    box.Items.Add(2);

                    box.SelectionChanged += (snd, args) =>
                    {
                        switch (box.SelectedIndex)
                        {
                            case 0:
                                resultModem.stopBits = StopBits.One;
                                break;
                            case 1:
                                resultModem.stopBits = StopBits.OnePointFive;
                                break;
                            case 2:
                                resultModem.stopBits = StopBits.Two;
                                break;
                        }
                    };
                    // When editing, resultModem is the same object as modem, so switching on
                    // resultModem.stopBits reads the saved value. StopBits.None matches no case
                    // and leaves the box unselected.
                    if (modem == null)
                        box.SelectedIndex = 0;
                    else
                        switch (resultModem.stopBits)
                        {
                            case StopBits.One:
                                box.SelectedIndex = 0;
                                break;
                            case StopBits.OnePointFive:
                                box.SelectedIndex = 1;
                                break;
                            case StopBits.Two:
                                box.SelectedIndex = 2;
                                break;
                        }
                    panel.Children.Add(box);
                    controlPanel.Children.Add(panel);

                    DockPanel dockPanel = new DockPanel() {HorizontalAlignment = HorizontalAlignment.Left};

                    Button ok = new Button()
                    {
                        Content = Strings.Common.Action.OKButton,
                        Margin = new Thickness(30, 20, 36, 30),
                        IsDefault = true,
                        Style = StyleDictionary.WindowBottomButtonStyle
                    };
                    ok.Click += (snd, args) =>
                        {
                            try
                            {
                                // On an empty name the warning is shown and return skips both the
                                // result and Close, so the dialog stays open for correction.
                                if (string.IsNullOrEmpty(resultModem.modelName))
                                {
                                    MessageBox.Show(Strings.Common.Action.SMSModemEmptyNameError, Strings.Common.Action.ErrorLabel, MessageBoxButton.OK, MessageBoxImage.Information);
                                    return;
                                }
                                // A true result is what makes the method return resultModem. If
                                // setting it throws, the error is logged and the window still
                                // closes, so the caller gets the original argument back.
                                settingsWindow.DialogResult = true;
                            }
                            catch(Exception ex)
                            {
                                Logger.LogInfo(ex, string.Empty);
                            }
                            settingsWindow.Close();
                        };
                    dockPanel.Children.Add(ok);

                    // IsCancel makes this button and the Escape key close the dialog without a
                    // true result, so the caller gets the original argument back.
                    Button cancel = new Button()
                    {
                        Content = Strings.Common.Action.CancelButton,
                        Margin = new Thickness(0, 20, 30, 30),
                        IsCancel = true,
                        Style = StyleDictionary.WindowBottomCancelButtonStyle
                    };
                    dockPanel.Children.Add(cancel);

                    main.Children.Add(dockPanel);
                }
            }

            settingsWindow.Content = main;

            // ShowDialog blocks until the window closes, and only a true result returns the edited
            // object.
            if (settingsWindow.ShowDialog() == true)
                return resultModem;
            else
            {
                if (modem != null)
                {
                    modem.modelName = savedModelName;
                    modem.portName = savedPortName;
                    modem.baudRate = savedBaudRate;
                    modem.parity = savedParity;
                    modem.dataBits = savedDataBits;
                    modem.stopBits = savedStopBits;
                }
                return modem;
            }
        }
    }
}
