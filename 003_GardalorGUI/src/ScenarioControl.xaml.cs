/*
 * Provides the WPF editor for scenarios that link events to lists of actions. The events list on
 * the left is filled from the singleton's event descriptions. Selecting an event shows, in
 * lbActionsList, one ScrollViewer per action stored for that event in EventHandlers. Each
 * ScrollViewer wraps a TreeView whose single header node holds an optional Conditions node and an
 * "action settings" node (channel targets, run limits, the action's own control). Every editor
 * writes straight into the ScenarioAction and ScenarioCondition objects through closures, so
 * EventHandlers is the only result. Call Initialize, and set EventHandlers and CommonCfg, before
 * an event is selected or an action is added. The order of lbActionsList must match the order of
 * the event's list, and deleting, adding and SwapActions keep the two in step.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Gardalor.Events;
using Gardalor.Action_;
using Gardalor.Scenario;
using Gardalor.RealTimeFrameProviding;
using System.Linq;
using Gardalor.Config;
using Gardalor.Archiving;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using Configurator.Scenarios;
using Gardalor.Analysis;
using System.Windows.Data;


namespace Gardalor.GUI
{
    /// <summary>
    /// Interaction logic for ScenarioControl.xaml
    /// </summary>
    public partial class ScenarioControl : UserControl
    {
        /// <summary>
        /// Идентификатор канала, к которому привязан сценарий.
        /// Если сценарий не привязан к каналу, например, зависит от состояния
        /// ТВМ-устройства, то должен содержаться идентификатор пустого GUID-а.
        /// </summary>
        public Guid ChannelId { get; set; }
  
        /// <summary>
        /// Maps an event GUID (the Tag of an lbEvents item) to that event's actions, in execution
        /// order. The control never creates this dictionary. The caller must assign it before any
        /// event is selected, because lbEvents_SelectionChanged calls TryGetValue on it without a
        /// null check. bAddAction_Click adds an empty list for an event that has no entry yet, and
        /// the delete and move buttons edit the lists in place.
        /// </summary>
        public Dictionary<Guid, List<ScenarioAction>> EventHandlers { get; set; }

        /// <summary>
        /// Backing field of CommonCfg. AddCondition reads it for channel and video-analyst zone
        /// lookups, and AddAction uses it to build the ActionHost, read channel names and find
        /// servers. It has to be set before either method runs.
        /// </summary>
        private CommonConfig _cmnConf;
  
        /// <summary>
        /// Конфигурация, отвечающая за настройки конкретного сервера, на котором редактируется сценарий
        /// </summary>
        public CommonConfig CommonCfg
        {
            get { return _cmnConf; }
            set { _cmnConf = value; }
        }


        /// <summary>
        /// Only loads the XAML part. The event and action lists stay empty until Initialize fills
        /// them.
        /// </summary>
        public ScenarioControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Инициализация списка всех доступных ограничений.
        /// </summary>
        /// <param name="actions"> Все зарегистрированные в системе действия. </param>
        public void Initialize(IEnumerable<ActionDescription> actions)
        {
            // An event is listed only if it has a non-empty GUI name and is not flagged
            // NotUseInScenarios. Items are appended without clearing first, so a second call to
            // Initialize would list each event twice.
            foreach (var ed in CommonConfgWorkingInSchedulerExe.Instance().EventDescriptions)
            {
                if (!string.IsNullOrEmpty(ed.Value.GUIName) && !ed.Value.NotUseInScenarios)
                {
                    // The Tag holds the event GUID. lbEvents_SelectionChanged, bAddAction_Click
                    // and SwapActions all cast it back to Guid to find the event's list in
                    // EventHandlers.
                    var item = new ListBoxItem
                                   {
                                       Content = ed.Value.GUIName,
                                       Margin = new Thickness(0,0,4,0),
                                       Tag = ed.Value.GUID
                                   };

                    lbEvents.Items.Add(item);
                }
            }

            // Заполняем список доступных действий.
            foreach (var ad in actions)
            {
                // The Tag holds the action's Type, which bAddAction_Click passes to
                // Activator.CreateInstance. The Content string becomes the label in the new
                // action's header.
                var actionItem = new ListBoxItem {Content = ad.GUIName, Tag = ad.ActionType};
                cbActionsBox.Items.Add(actionItem);
            }

            // Preselects the first action type so that the add button works without an explicit
            // choice. bAddAction_Click returns early whenever nothing is selected.
            cbActionsBox.SelectedIndex = 0;
        }

        /// <summary>
        /// Сбросить выделение на списке ограничений.
        /// </summary>
        public void ResetSelection()
        {
            // Setting the index to -1 raises lbEvents_SelectionChanged with no added items, which
            // hides the actions panel.
            lbEvents.SelectedIndex = -1;
        }

        /// <summary>
        /// Rebuilds the action editors each time a different event is picked. The Tag of the picked
        /// item gives the event GUID, and the handler calls AddAction for each stored action in
        /// list order.
        /// </summary>
        private void lbEvents_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // AddedItems is empty when the selection is cleared, for example by ResetSelection.
            // The panel is then only hidden, and the old editors stay in lbActionsList until the
            // next event is picked.
            if (e.AddedItems.Count == 0)
            {
                gActionsPanel.Visibility = Visibility.Hidden;
                return;
            }

            gActionsPanel.Visibility = Visibility.Visible;
            var ed = (Guid)((ListBoxItem)e.AddedItems[0]).Tag;
            // AddAction only appends, so the previous event's editors must be removed first.
            // Without this, the actions of two events would mix in one list.
            lbActionsList.Items.Clear();

            List<ScenarioAction> handlers;
            // An event with no entry in EventHandlers simply shows an empty action list.
            if (EventHandlers.TryGetValue(ed, out handlers))
            {
                int i = 0;
                foreach (var sa in handlers)
                {
                    // The header label comes from ServerActionTypes, keyed by the runtime type's
                    // GUID (Type.GUID), so every stored action's class must be registered there.
                    // Only the first action (i == 0) is created with its header selected. For
                    // example, with three stored actions the flags are true, false, false.
                    AddAction(ed, CommonConfgWorkingInSchedulerExe.Instance().ServerActionTypes[sa.Action.GetType().GUID].GUIName,sa, i == 0 ? true : false);
                    i++;
                }
            }
        }

        /// <summary>
        /// описывает строку условия, 
        /// в зависимости от типа отображаемого поля в GUI появляется либо comboBox, либо TextBox,
        /// куда вводится важное условие
        /// </summary>
        /// <param name="parentConditionItem"></param>
        /// <param name="eventId"></param>
        /// <param name="sAction"></param>
        /// <param name="sCondition"></param>
        private void AddCondition(TreeViewItem parentConditionItem, Guid eventId, ScenarioAction sAction, ScenarioCondition sCondition)
        {
            // Параметры построения контрола условия.
            var newConditionSettingsItem = new TreeViewItem {Margin = new Thickness(0, 0, 0, 4), Focusable = false};
            // Builds one condition row under parentConditionItem. The row holds an attribute
            // picker listing this event's fields, a comparison picker, a value editor that changes
            // with the field type, and a delete button. All edits are written into sCondition. The
            // caller must already have added sCondition to sAction.Conditions, because the delete
            // button removes it from there.
            var settingsPanel = new WrapPanel();
            var attrSelectorPanel = new StackPanel();
            var attrLabel = new TextBlock {Text = Localization.Strings.Configurator.ScenarioControl.EventAttribute};
            var attrComparisonTextBox = new TextBlock
                                       {
                                           Text = Localization.Strings.Configurator.ScenarioControl.Comparison
                                       };
            // список выбора атрибута события
            var attrBox = new ComboBox
                              {
                                  Margin = new Thickness(0, 2, 0, 0)
                              };
            // Holds the ComboBox position of the field recorded in sCondition.FieldOrderNum. It
            // stays -1 when no listed field matches, and then the row starts with no attribute
            // chosen.
            int indexToSelect = -1;

            // Заполняем список атрибутов
            for (int j = 4; j < CommonConfgWorkingInSchedulerExe.Instance().EventDescriptions[eventId].FieldsDescription.Count; j++)
            {
                // Positions below 4 are never offered as attributes. AddAction uses the same
                // cutoff of 4 when deciding whether to show a Conditions node at all.
                var eventFieldDescription = CommonConfgWorkingInSchedulerExe.Instance().EventDescriptions[eventId].FieldsDescription[j];
                var fieldType = eventFieldDescription.Type;
                var guiName = eventFieldDescription.GUIName;
                // Fields without a GUI name, byte-array fields and time-stamp fields are left out
                // of the attribute list.
                if (!string.IsNullOrEmpty(guiName) && fieldType != ArchiveDbDataType.ByteArray && fieldType != ArchiveDbDataType.TimeStamp)
                {
                    // A Guid field is offered only when it names a video-analyst description, the
                    // owner channel exists in the configuration, and that channel returns at least
                    // one zone for it. Otherwise the row would have no values to choose from.
                    if (fieldType == ArchiveDbDataType.Guid && (eventFieldDescription.GuidDescriptionForVideoAnalystGuid == System.Guid.Empty
                        || _cmnConf.ChannelsConfig.GetChannel(sAction.OwnerChannelId) == null ||
                        !_cmnConf.GetVideoAnalystZones(sAction.OwnerChannelId, eventFieldDescription.GuidDescriptionForVideoAnalystGuid).Any()))
                    {
                        continue;
                    }
                    // The Tag stores the field position j, not the ComboBox index, because skipped
                    // fields make the two differ. For example, if only fields 4 and 6 qualify and
                    // FieldOrderNum is 6, field 6 lands at index 1 and indexToSelect becomes 1.
                    int index = attrBox.Items.Add(new ComboBoxItem { Content = guiName, Tag = j });
                    if (j == sCondition.FieldOrderNum)
                    {
                        indexToSelect = index;
                    }
                }
            }

            // Если не нашли атрибутов - значит табличка "куда" не привязана к объекту.
            if (attrBox.Items.Count == 0)
            {
                // No usable attribute means nothing can be compared. The red message text depends
                // on whether this scenario belongs to a channel (ChannelId non-empty).
                string text = ChannelId != Guid.Empty ? Localization.Strings.Configurator.ScenarioControl.ErrorWhenAddConditionForChannel : Localization.Strings.Configurator.ScenarioControl.ErrorWhenAddConditionForSecObject;

                var noTableErrorText = new TextBlock
                {
                    Margin = new Thickness(0, 2, 0, 0),
                    Text = text,
                    Foreground = Brushes.Red
                };

                attrSelectorPanel.Children.Add(noTableErrorText);
                settingsPanel.Children.Add(attrSelectorPanel);
                newConditionSettingsItem.Header = settingsPanel;

                // Replaces every row already under the Conditions node with the single error row.
                // sCondition itself stays in sAction.Conditions.
                parentConditionItem.Items.Clear();
                parentConditionItem.Items.Add(newConditionSettingsItem);
                parentConditionItem.IsExpanded = true;
                return;
            }

            // Если таблички в списке установлена - продолжаем настройку условия.
            var comboCompareBox = new ComboBox();
            // valueSelectorPanel always holds exactly one editor at child index 0. The branches of
            // the attribute handler swap it with RemoveAt(0) followed by Add. The TextBox here is
            // only the starting occupant.
            var comparisonPanel = new StackPanel();
            var valueSelectorPanel = new StackPanel();
            TextBox valueTextBox = new TextBox { Width = 80, Margin = new Thickness(0, 2, 0, 0) };
            valueSelectorPanel.Children.Add(valueTextBox);
            // Reacts to every attribute pick, including the programmatic one at the end of this
            // method. An empty RemovedItems means a first selection, such as loading a saved
            // scenario, so the stored Value is shown. A non-empty RemovedItems means the user
            // switched fields, so the value resets to the field's default and the editor is
            // cleared. The handler then rebuilds the comparison choices and records the field
            // position.
            attrBox.SelectionChanged += delegate(object s, SelectionChangedEventArgs a)
                                            {
                                                if ((a.AddedItems == null) || (a.AddedItems.Count == 0))
                                                {
                                                    return;
                                                }

                                                // Reads back the field position stored in the item's
                                                // Tag when the attribute list was built.
                                                int fieldNum = (int)((ComboBoxItem)a.AddedItems[0]).Tag;
                                                EventDescription eventDescription = CommonConfgWorkingInSchedulerExe.Instance().EventDescriptions[eventId];
                                                EventFieldDescription eventFieldDesctiption = eventDescription.FieldsDescription[fieldNum];
                                                var type = eventFieldDesctiption.Type;
                                                // Example: a saved condition with Value 5 on field 6
                                                // keeps 5 on load. Switching from field 6 to field 7
                                                // replaces it with field 7's DefaultValue. A null
                                                // Value also takes the default.
                                                if (sCondition.Value == null || (a.RemovedItems != null && a.RemovedItems.Count > 0))
                                                {
                                                    sCondition.Value = eventFieldDesctiption.DefaultValue;
                                                }
                                                // The checks run in a fixed order: Guid first, then
                                                // any field with an EnumDescription, then the text
                                                // and number types, TimeStamp, and Boolean. A
                                                // Guid-typed field therefore always gets the zone
                                                // list, even if it also has an enum description.
                                                if (type == ArchiveDbDataType.Guid)
                                                {
                                                    // этот тип может быть идентификатором видеоаналитического правила

                                                    var zones = _cmnConf.GetVideoAnalystZones(sAction.OwnerChannelId, eventFieldDesctiption.GuidDescriptionForVideoAnalystGuid);

                                                    // ConstructComboBox creates a new ComboBox on every
                                                    // attribute pick and puts it in the editor slot. The
                                                    // handlers attached below belong to that new
                                                    // instance only.
                                                    ComboBox valueBox = ConstructComboBox(valueSelectorPanel, zones);
                                                    if ((a.RemovedItems == null) || (a.RemovedItems.Count == 0))
                                                    {
                                                        // Установка значения поля сравнения в TextBox при загрузке сценария
                                                        // Загрузка из файла
                                                        if (sCondition.Value != null)
                                                        {
                                                            // Selects the zone whose Id equals the stored value.
                                                            // The unbox to Guid requires sCondition.Value to
                                                            // hold a boxed Guid at this point.
                                                            foreach (var item in valueBox.Items)
                                                            {
                                                                VideoAnalystZone zone = item as VideoAnalystZone;
                                                                if (zone != null)
                                                                {
                                                                    if (zone.Id == (Guid)sCondition.Value)
                                                                    {
                                                                        valueBox.SelectedValue = item;
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            valueBox.SelectedIndex = -1;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        valueBox.SelectedIndex = -1;
                                                    }

                                                    // A user pick stores the zone's Id. A selection that
                                                    // yields no zone leaves Value unchanged.
                                                    valueBox.SelectionChanged += delegate(object snd, SelectionChangedEventArgs args)
                                                    {
                                                        var zone = valueBox.SelectedValue as VideoAnalystZone;
                                                        if (zone != null)
                                                        {
                                                            sCondition.Value = zone.Id;
                                                        }
                                                    };
                                                }
                                                else if (eventDescription.FieldsDescription[fieldNum].EnumDescription != null)
                                                {
                                                    // The enum choices are built from the field's
                                                    // EnumDescription, with names resolved through the
                                                    // singleton's localization manager.
                                                    List<EnumDescriptionWithIntValue> enumValueList =
                                                        EnumDescriptionUtils.GetEnumDescriptionsListFromType(
                                                            eventDescription.FieldsDescription[fieldNum].EnumDescription, CommonConfgWorkingInSchedulerExe.Instance().GetLocalizationManager());

                                                    // Если поле enum - заменить TextBox на список comboBox
                                                    ComboBox valueBox = ConstructComboBox(valueSelectorPanel, enumValueList);
                                                    if ((a.RemovedItems == null) || (a.RemovedItems.Count == 0))
                                                    {
                                                        // Установка значения поля сравнения в TextBox при загрузке сценария
                                                        // Загрузка из файла
                                                        if (sCondition.Value != null)
                                                        {
                                                            foreach (var item in valueBox.Items)
                                                            {
                                                                EnumDescriptionWithIntValue zone = item as EnumDescriptionWithIntValue;
                                                                if (zone != null)
                                                                {
                                                                    // Matching uses IntValue, so the stored value must
                                                                    // be a boxed Int32 for this unbox to succeed.
                                                                    if (zone.IntValue == (Int32)sCondition.Value)
                                                                    {
                                                                        valueBox.SelectedValue = item;
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            valueBox.SelectedIndex = -1;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        valueBox.SelectedIndex = -1;
                                                    }

                                                    valueBox.SelectionChanged += delegate(object snd, SelectionChangedEventArgs args)
                                                    {
                                                        var enumValue = valueBox.SelectedValue as EnumDescriptionWithIntValue;
                                                        if (enumValue != null)
                                                        {
                                                            // Stores the plain integer of the chosen enum entry,
                                                            // not the entry object, matching the Int32 unbox
                                                            // used when loading.
                                                            sCondition.Value = enumValue.IntValue;
                                                        }
                                                    };
                                                }
                                                else if (type == ArchiveDbDataType.String 
                                                    || type == ArchiveDbDataType.CharArray 
                                                    || type == ArchiveDbDataType.Short
                                                    || type == ArchiveDbDataType.Long 
                                                    || type == ArchiveDbDataType.Double 
                                                   )
                                                {
                                                    // Both branches put a fresh TextBox in the slot. Any
                                                    // TextChanged handler from an earlier pick goes away
                                                    // with the old box, so only one writer is attached.
                                                    TextBox valueBox;
                                                    // В случае, если значение необходимо ВВОДИТЬ вручную - заменить список на валидатор.
                                                     if ((valueSelectorPanel.Children[0] is TextBox == false))
                                                    {
                                                        valueBox = new TextBox { Width = 80, Margin = new Thickness(0, 2, 0, 0) };
                                                        valueSelectorPanel.Children.RemoveAt(0);
                                                        valueSelectorPanel.Children.Add(valueBox);
                                                    }
                                                    else
                                                    {
                                                        valueBox = new TextBox { Width = 80, Margin = new Thickness(0, 2, 0, 0) };
                                                        valueSelectorPanel.Children.RemoveAt(0);
                                                        valueSelectorPanel.Children.Add(valueBox);
                                                    }
                                                    if (type == ArchiveDbDataType.String)
                                                    {
                                                        if ((a.RemovedItems == null) || (a.RemovedItems.Count == 0))
                                                        {
                                                            // Установка значения поля сравнения в TextBox при загрузке сценария
                                                            // Загрузка из файла
                                                            if (sCondition.Value != null)
                                                            {
                                                                // The as cast gives the text only when the stored
                                                                // value is a string.
                                                                valueBox.Text = sCondition.Value as string;
                                                            }
                                                            else
                                                            {
                                                                valueBox.Text = String.Empty;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            valueBox.Text = string.Empty;
                                                        }

                                                        // Every change, including an empty box, is written
                                                        // back as a string.
                                                        valueBox.TextChanged += delegate(object snd, TextChangedEventArgs args)
                                                                                    {
                                                                                        sCondition.Value = valueBox.Text;
                                                                                    };
                                                    }
                                                    else if (type == ArchiveDbDataType.CharArray)
                                                    {
                                                        if ((a.RemovedItems == null) || (a.RemovedItems.Count == 0))
                                                        {
                                                            // Установка значения поля сравнения в TextBox при загрузке сценария
                                                            // Загрузка из файла
                                                            if (sCondition.Value != null)
                                                            {
                                                                // A saved value may be either a string or a char[],
                                                                // and both are shown as text. Edits are always
                                                                // written back as a string.
                                                                valueBox.Text = sCondition.Value as string ?? new string(sCondition.Value as char[]);
                                                            }
                                                            else
                                                            {
                                                                valueBox.Text = String.Empty;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            valueBox.Text = string.Empty;
                                                        }

                                                        valueBox.TextChanged += delegate(object snd, TextChangedEventArgs args)
                                                        {
                                                            sCondition.Value = valueBox.Text;
                                                        };
                                                    }
                                                    else if (type == ArchiveDbDataType.Short)
                                                    {
                                                        if ((a.RemovedItems == null) || (a.RemovedItems.Count == 0))
                                                        {
                                                            // Установка значения поля сравнения в TextBox при загрузке сценария
                                                            // Загрузка из файла
                                                            if (sCondition.Value != null)
                                                            {
                                                                // Displays the stored number with ToString. The edit
                                                                // handler below stores an int, not a short.
                                                                valueBox.Text = sCondition.Value.ToString(); // string type.
                                                            }
                                                            else
                                                            {
                                                                valueBox.Text = String.Empty;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            valueBox.Text = string.Empty;
                                                        }

                                                        valueBox.TextChanged += delegate(object snd, TextChangedEventArgs args)
                                                                                    {
                                                                                        int intValue;
                                                                                        // Only parsable text replaces the value. For
                                                                                        // example, after 12 is typed, adding "a" to make
                                                                                        // "12a" fails the parse and 12 stays stored.
                                                                                        if (int.TryParse(valueBox.Text, out intValue))
                                                                                        {
                                                                                            sCondition.Value = intValue; // int type.
                                                                                        }
                                                                                    };
                                                    }
                                                    else if (type == ArchiveDbDataType.Long)
                                                    {
                                                        if ((a.RemovedItems == null) || (a.RemovedItems.Count == 0))
                                                        {
                                                            // Установка значения поля сравнения в TextBox при загрузке сценария
                                                            // Загрузка из файла
                                                            if (sCondition.Value != null)
                                                            {
                                                                valueBox.Text = sCondition.Value.ToString(); // string type.
                                                            }
                                                            else
                                                            {
                                                                valueBox.Text = String.Empty;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            valueBox.Text = string.Empty;
                                                        }

                                                        valueBox.TextChanged += delegate(object snd, TextChangedEventArgs args)
                                                        {
                                                            long longValue;
                                                            // Parses with long.TryParse. Text that does not
                                                            // parse leaves the last good value in place.
                                                            if (long.TryParse(valueBox.Text, out longValue))
                                                            {
                                                                sCondition.Value = longValue; // long type.
                                                            }
                                                        };
                                                    }
                                                    else if (type == ArchiveDbDataType.Double)
                                                    {
                                                        if ((a.RemovedItems == null) || (a.RemovedItems.Count == 0))
                                                        {
                                                            // Установка значения поля сравнения в TextBox при загрузке сценария
                                                            // Загрузка из файла
                                                            if (sCondition.Value != null)
                                                            {
                                                                valueBox.Text = sCondition.Value.ToString(); // string type.
                                                            }
                                                            else
                                                            {
                                                                valueBox.Text = String.Empty;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            valueBox.Text = string.Empty;
                                                        }

                                                        valueBox.TextChanged += delegate(object snd, TextChangedEventArgs args)
                                                                                    {
                                                                                        double doubleValue;
                                                                                        // double.TryParse and ToString both use the current
                                                                                        // culture, so the decimal separator shown and
                                                                                        // accepted follows the user's locale.
                                                                                        if (double.TryParse(valueBox.Text, out doubleValue))
                                                                                        {
                                                                                            sCondition.Value = doubleValue; // double type.
                                                                                        }
                                                                                    };
                                                    }
                                                }
                                                else if (type == ArchiveDbDataType.TimeStamp)
                                                {
                                                    DateTimePicker dtPicker;
                                                    
                                                    // An existing picker in the slot is reused, and any
                                                    // other editor is replaced with a new picker.
                                                    if ((valueSelectorPanel.Children[0] is DateTimePicker == false))
                                                    {
                                                        dtPicker = new DateTimePicker {Margin = new Thickness(0, 2, 0, 0), BorderThickness = new Thickness(1), BorderBrush = SystemColors.ControlDarkBrush};
                                                        valueSelectorPanel.Children.RemoveAt(0);
                                                        valueSelectorPanel.Children.Add(dtPicker);
                                                    }
                                                    else
                                                    {
                                                        dtPicker = valueSelectorPanel.Children[0] as DateTimePicker;
                                                    }
                                                    if ((a.RemovedItems == null) || (a.RemovedItems.Count == 0))
                                                    {
                                                        // Установка значения поля сравнения в TextBox при загрузке сценария
                                                        // Загрузка из файла
                                                        if (sCondition.Value != null)
                                                        {
                                                            // Stored times are UTC and are shown in local time.
                                                            // The stored value must be a boxed DateTime. With
                                                            // nothing stored, the picker starts from
                                                            // DateTime.UtcNow.
                                                            dtPicker.Value = ((DateTime)sCondition.Value).ToLocalTime();
                                                        }
                                                        else
                                                        {
                                                            dtPicker.Value = DateTime.UtcNow;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        dtPicker.Value = DateTime.UtcNow;
                                                    }
                                                    dtPicker.ValueChanged += delegate (Object snd, DateTimeValueEventArgs args)
                                                                                {
                                                                                    // Converts the picked local time back to UTC. This
                                                                                    // reads dtPicker.Value.Value, so the picker's
                                                                                    // nullable value must be set.
                                                                                    sCondition.Value = dtPicker.Value.Value.ToUniversalTime();
                                                                                };
                                                }
                                                else if (type == ArchiveDbDataType.Boolean)
                                                {
                                                    ComboBox valueBox;
                                                    // A new Boolean box lists No at index 0 and Yes at
                                                    // index 1. An existing ComboBox in the slot is
                                                    // reused as is.
                                                    if ((valueSelectorPanel.Children[0] is ComboBox == false))
                                                    {
                                                        valueBox = new ComboBox { Width = 80, Margin = new Thickness(0, 2, 0, 0) };
                                                        valueBox.Items.Add(Localization.Strings.Configurator.ScenarioControl.NoValue);
                                                        valueBox.Items.Add(Localization.Strings.Configurator.ScenarioControl.YesValue);
                                                        valueSelectorPanel.Children.RemoveAt(0);
                                                        valueSelectorPanel.Children.Add(valueBox);
                                                    }
                                                    else
                                                    {
                                                        valueBox = valueSelectorPanel.Children[0] as ComboBox;
                                                    }
                                                    if ((a.RemovedItems == null) || (a.RemovedItems.Count == 0))
                                                    {
                                                        // Установка значения поля сравнения в TextBox при загрузке сценария
                                                        // Загрузка из файла
                                                        if (sCondition.Value != null)
                                                        {
                                                            bool boolValue = (bool)sCondition.Value;
                                                            // Maps true to index 1 and false to index 0. The
                                                            // stored value must be a boxed bool.
                                                            valueBox.SelectedIndex = boolValue ? 1 : 0;
                                                        }
                                                        else
                                                        {
                                                            valueBox.SelectedIndex = -1;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        valueBox.SelectedIndex = -1;
                                                    }

                                                    valueBox.SelectionChanged += delegate(Object snd, SelectionChangedEventArgs args)
                                                                                     {
                                                                                         // Index 1 stores true and index 0 stores false.
                                                                                         sCondition.Value = valueBox.SelectedIndex != 0; // 1 - true
                                                                                     };
                                                }

                                                // A field limited to exact matching hides the
                                                // comparison picker and its label, and forces the
                                                // comparison to Equal.
                                                if (eventFieldDesctiption.OnlyExactEqualityComparer == false)
                                                {
                                                    comboCompareBox.Visibility = Visibility.Visible;
                                                    attrComparisonTextBox.Visibility = Visibility.Visible;
                                                }
                                                else
                                                {
                                                    comboCompareBox.Visibility = Visibility.Hidden;
                                                    attrComparisonTextBox.Visibility = Visibility.Hidden;
                                                    sCondition.Comparison = ScenarioConditionComparison.Equal;
                                                }

                                                // Rebuilds the comparison choices for the new field.
                                                // Each choice is tagged with its enum value and kept
                                                // only if GetComboBoxItemForScenarioComparison
                                                // allows it. The stored comparison is reselected
                                                // when it is offered. For example, a string field
                                                // stored with Like lists Equal, NonEqual and Like,
                                                // with Like selected.
                                                comboCompareBox.Items.Clear();
                                                foreach (ScenarioConditionComparison comparison in Enum.GetValues(typeof(ScenarioConditionComparison)))
                                                {
                                                    ComboBoxItem cbComparisonItem =GetComboBoxItemForScenarioComparison(comparison, eventFieldDesctiption);
                                                    if (cbComparisonItem != null)
                                                    {
                                                        cbComparisonItem.Tag = comparison;
                                                        int itemIndex = comboCompareBox.Items.Add(cbComparisonItem);
                                                        if (sCondition.Comparison == comparison)
                                                        {
                                                            comboCompareBox.SelectedIndex = itemIndex;
                                                        }
                                                    }
                                                }


                                                // Records the field last, after the value and
                                                // comparison have been adjusted for it.
                                                sCondition.FieldOrderNum = fieldNum;
                                            };

            // Clearing the items in the attribute handler raises this event with no added items.
            // Returning early then keeps the stored comparison instead of overwriting it.
            comboCompareBox.SelectionChanged += delegate(object s, SelectionChangedEventArgs a)
                                                    {
                                                        if ((a.AddedItems == null) || (a.AddedItems.Count == 0))
                                                        {
                                                            return;
                                                        }

                                                        sCondition.Comparison = (ScenarioConditionComparison)((ComboBoxItem)a.AddedItems[0]).Tag;
                                                    };

            // Row layout, left to right: attribute column, comparison column, value column, delete
            // button.
            attrSelectorPanel.Children.Add(attrLabel);
            attrSelectorPanel.Children.Add(attrBox);
            settingsPanel.Children.Add(attrSelectorPanel);

            attrSelectorPanel.Margin = new Thickness(8, 0, 8, 0);
            comboCompareBox.Margin = new Thickness(0, 2, 0, 0);
            comparisonPanel.Children.Add(attrComparisonTextBox);
            comparisonPanel.Children.Add(comboCompareBox);
            settingsPanel.Children.Add(comparisonPanel);

            // attrSelectorPanel and attrLabel are reused here to build the value column.
            attrSelectorPanel = new StackPanel { Margin = new Thickness(8, 0, 0, 0) };
            attrLabel = new TextBlock { Text = Localization.Strings.Configurator.ScenarioControl.Value };
            attrSelectorPanel.Children.Add(attrLabel);
            attrSelectorPanel.Children.Add(valueSelectorPanel);
            settingsPanel.Children.Add(attrSelectorPanel);

            // Создаём кнопку удаления условия.
            var deleteConditionButton = new Button();
            // The image is loaded from the application's resources with a pack URI. The same icon
            // is used for deleting actions.
            Image conditionDeleteImage = new Image { Source = new BitmapImage(new Uri("pack://application:,,,/Images/delete.ico")) };
            deleteConditionButton.Width = 20;
            deleteConditionButton.Height = 20;
            deleteConditionButton.Margin = new Thickness(4, 16, 4, 0);
            deleteConditionButton.ToolTip = Localization.Strings.Configurator.ScenarioControl.DeleteConditionHint;
            deleteConditionButton.Content = conditionDeleteImage;
            deleteConditionButton.Click += delegate(object s, RoutedEventArgs a)
            {
                // Removes the condition from both the model and the tree.
                sAction.Conditions.Remove(sCondition);
                parentConditionItem.Items.Remove(newConditionSettingsItem);
            };


            settingsPanel.Children.Add(deleteConditionButton);

            // Добавляем на параметры и фиксируем на экране.
            newConditionSettingsItem.Header = settingsPanel;
            parentConditionItem.Items.Add(newConditionSettingsItem);
            // The attribute is selected only after the row is on screen, as the comment below
            // says. That selection runs the attribute handler, which builds the value editor and
            // the comparison choices. With indexToSelect at -1 the handler does not run, so the
            // row keeps the blank TextBox and an empty comparison list.
            parentConditionItem.IsExpanded = true;

            // Хак - сначала нужно добавить на экран, потом выделить ВСЁ.
            attrBox.SelectedIndex = indexToSelect;
        }

        /// <summary>
        /// Создает ComboBox, добавляет необходимые объекты, и добавляет его в valueSelectorPanel.
        /// </summary>
        /// <param name="valueSelectorPanel"> Панель, в которой будет расположен новый ComboBox</param>
        /// <param name="objectsForInsertingInComboBox"> Список объектов, которые нужно добавить в ComboBox</param>
        /// <returns> Новый элемент управления</returns>
        private static ComboBox ConstructComboBox(StackPanel valueSelectorPanel, IEnumerable<object> objectsForInsertingInComboBox)
        {
            // List items are the objects themselves (zones or enum entries), and the handlers
            // later cast SelectedValue back to those types. The panel must already hold an editor
            // at index 0, since that editor is removed before the new box is added.
            ComboBox valueBox = new ComboBox { MaxWidth = 150, Margin = new Thickness(0, 2, 0, 0) };
            foreach (var zone in objectsForInsertingInComboBox)
            {
                valueBox.Items.Add(zone);
            }
            valueSelectorPanel.Children.RemoveAt(0);
            valueSelectorPanel.Children.Add(valueBox);
            return valueBox;
        }

        /// <summary>
        /// Проверяет соответствие типа FieldType и типа условия ScenarioConditionComparison
        /// </summary>
        /// <param name="scenarioConditionComparison"></param>
        /// <param name="eventFieldDescription"></param>
        /// <returns></returns>
        private ComboBoxItem GetComboBoxItemForScenarioComparison(ScenarioConditionComparison scenarioConditionComparison, EventFieldDescription eventFieldDescription)
        {
            // Returns a new labelled item when the comparison suits the field, and null when it
            // does not. The caller sets the Tag. Equal and NonEqual are always allowed. Smaller,
            // SmallerOrEqual, BiggerOrEqual and Bigger are allowed only for fields that are none
            // of string, char array, Boolean, enum or Guid. Like is allowed only for string and
            // char-array fields. For example, a Long field gets six items and a Boolean field gets
            // two.
            bool isStringOrChar =
                eventFieldDescription.Type == ArchiveDbDataType.String
                || eventFieldDescription.Type == ArchiveDbDataType.CharArray;
            bool isEnum = (eventFieldDescription.EnumDescription != null);
            bool isBooleanType = eventFieldDescription.Type == ArchiveDbDataType.Boolean;
            bool isTypeIsGuid = eventFieldDescription.Type == ArchiveDbDataType.Guid;
            bool isOtherType = !(isStringOrChar || isBooleanType || isEnum || isTypeIsGuid);

            // Like is limited to the same string and char-array types.
            bool isStringComparison = isStringOrChar;

            switch (scenarioConditionComparison)
            {
                case ScenarioConditionComparison.Smaller:
                    if (isOtherType)
                    {
                        return new ComboBoxItem { Content = Localization.Strings.Configurator.ScenarioControl.ComparisonSmaller };
                    }
                    break;

                case ScenarioConditionComparison.SmallerOrEqual:
                    if (isOtherType)
                    {
                        return new ComboBoxItem { Content = Localization.Strings.Configurator.ScenarioControl.ComparisonSmallerOrEqual }; ;
                    }
                    break;

                case ScenarioConditionComparison.Equal:
                    return new ComboBoxItem { Content = Localization.Strings.Configurator.ScenarioControl.ComparisonEqual };

                case ScenarioConditionComparison.BiggerOrEqual:
                    if (isOtherType)
                    {
                        return new ComboBoxItem { Content = Localization.Strings.Configurator.ScenarioControl.ComparsionBiggerOrEqual };
                    }
                    break;

                case ScenarioConditionComparison.Bigger:
                    if (isOtherType)
                    {
                        return new ComboBoxItem { Content = Localization.Strings.Configurator.ScenarioControl.ComparisonBigger };
                    }
                    break;
                case ScenarioConditionComparison.NonEqual:
                    return new ComboBoxItem { Content = Localization.Strings.Configurator.ScenarioControl.ComparisonNotEqual };
                
                case ScenarioConditionComparison.Like:
                    if (isStringComparison)
                    {
                        return new ComboBoxItem { Content = Localization.Strings.Configurator.ScenarioControl.ComparisonLike };
                    }
                    break;
                // A comparison value outside the listed cases is never offered.
                default:
                    return null;
            }
            return null;
        }

        /// <summary>
        /// Builds the editor for one action and appends it to lbActionsList. The editor is a
        /// ScrollViewer holding a TreeView whose single header node carries the label and the
        /// delete, up and down buttons. Under the header sit an optional Conditions node and a
        /// settings node with channel targets, run limits and the action's own control. The caller
        /// is responsible for keeping sa in the event's list in EventHandlers.
        /// </summary>
        private void AddAction(Guid eventId, string actionName, ScenarioAction sa, bool isSelected)
        {
            // The action is initialized with a new ActionHost built from ChannelId and the
            // configuration. This happens every time the editor is built, including each time the
            // event is reselected.
            sa.Action.Initialize(new ActionHost(ChannelId, _cmnConf));
           
            // Every item in lbActionsList has this shape: a ScrollViewer whose Content is a
            // TreeView. The selection handler casts each item this way, and the move and delete
            // buttons look up this ScrollViewer by reference.
            var treeScrollViewer = new ScrollViewer{VerticalScrollBarVisibility = ScrollBarVisibility.Auto, MaxHeight = 400};

            // Параметры действия
            var treeView = new TreeView { HorizontalContentAlignment = HorizontalAlignment.Stretch, BorderThickness = new Thickness(0)};

            // Each action has its own TreeView, so a selection in one tree does not clear the
            // others. This handler clears them by hand: it deselects the header and direct
            // children of every other tree and hides their delete, up and down buttons. It then
            // shows this tree's buttons only if its header node is selected. For example, picking
            // a condition row inside action B hides the buttons of all actions, B included.
            treeView.SelectedItemChanged += delegate(object snd, RoutedPropertyChangedEventArgs<object> a)
            {
                // A null NewValue comes from a selection being cleared, including the clearing
                // this handler does in other trees. Returning early stops that work from
                // repeating.
                if (a.NewValue == null)
                {
                    return;
                }

                foreach (ScrollViewer sv in lbActionsList.Items)
                {
                    if ((sv.Content as TreeView) != snd)
                    {
                        // Items[0] is always the action header, because only actionHeader is ever
                        // added to a tree. Header panel children 1 to 3 are the delete, up and
                        // down buttons.
                        var tview = (sv.Content as TreeView).Items[0] as TreeViewItem;
                        tview.IsSelected = false;
                        var h = tview.Header as WrapPanel;
                        h.Children[1].Visibility = Visibility.Hidden;
                        h.Children[2].Visibility = Visibility.Hidden;
                        h.Children[3].Visibility = Visibility.Hidden;
                        foreach (TreeViewItem ti in tview.Items)
                        {
                            ti.IsSelected = false;
                        }
                    }
                }

                var headerItem = ((TreeView)snd).Items[0] as TreeViewItem;
                var childs = (headerItem.Header as WrapPanel).Children;
                if (!headerItem.IsSelected)
                {
                    childs[1].Visibility = Visibility.Hidden;
                    childs[2].Visibility = Visibility.Hidden;
                    childs[3].Visibility = Visibility.Hidden;
                    return;
                }
                childs[1].Visibility = Visibility.Visible;
                childs[2].Visibility = Visibility.Visible;
                childs[3].Visibility = Visibility.Visible;
            };
            #region заголовок действия

            // isSelected is true for the first stored action of an event and for newly added
            // actions.
            var actionHeader = new TreeViewItem {IsSelected = isSelected};
            var headerPanel = new WrapPanel();

            var actionHeaderLabel = new Label { Content = actionName };
            // The panel's child order matters: label at 0, then delete, up and down at 1 to 3. The
            // selection handler toggles those indices.
            headerPanel.Children.Add(actionHeaderLabel);

            var deleteActionButton = new Button { Visibility = Visibility.Hidden};
            Image actionDeleteImage = new Image { Source = new BitmapImage(new Uri("pack://application:,,,/Images/delete.ico")) };
            deleteActionButton.Width = 20;
            deleteActionButton.Height = 20;
            deleteActionButton.Margin = new Thickness(4, 0, 0, 0);
            deleteActionButton.ToolTip = Localization.Strings.Configurator.ScenarioControl.DeleteActionHint;
            deleteActionButton.Content = actionDeleteImage;
            // Removes the action from the event's list and its editor from lbActionsList. Both use
            // the captured references, so positions do not matter.
            deleteActionButton.Click += delegate(object sn, RoutedEventArgs arg)
            {
                List<ScenarioAction> list;
                if (EventHandlers.TryGetValue(eventId, out list))
                {
                    list.Remove(sa);
                }
                lbActionsList.Items.Remove(treeScrollViewer);
            };
            headerPanel.Children.Add(deleteActionButton);

            var moveUpActionButton = new Button { Visibility = Visibility.Hidden };
            Image actionUpImage = new Image { Source = new BitmapImage(new Uri("pack://application:,,,/Images/Arr1_up.jpg")) };
            moveUpActionButton.Width = 20;
            moveUpActionButton.Height = 20;
            moveUpActionButton.Margin = new Thickness(4, 0, 0, 0);
            moveUpActionButton.ToolTip = Localization.Strings.Configurator.ScenarioControl.MoveUp;
            moveUpActionButton.Content = actionUpImage;
            moveUpActionButton.Click += delegate(object sn, RoutedEventArgs arg)
            {
                // The position in lbActionsList doubles as the position in the model list. This
                // relies on the two orders matching, and the first item cannot move up.
                int x = lbActionsList.Items.IndexOf(treeScrollViewer);
                if (x == 0)
                    return;
                SwapActions(x, x - 1);
            };
            headerPanel.Children.Add(moveUpActionButton);

            var moveDownActionButton = new Button { Visibility = Visibility.Hidden };
            Image actionDownImage = new Image { Source = new BitmapImage(new Uri("pack://application:,,,/Images/Arr1_down.jpg")) };
            moveDownActionButton.Width = 20;
            moveDownActionButton.Height = 20;
            moveDownActionButton.Margin = new Thickness(4, 0, 0, 0);
            moveDownActionButton.ToolTip = Localization.Strings.Configurator.ScenarioControl.MoveDown;
            moveDownActionButton.Content = actionDownImage;
            moveDownActionButton.Click += delegate(object sn, RoutedEventArgs arg)
            {
                int x = lbActionsList.Items.IndexOf(treeScrollViewer);
                // The last item cannot move down. Otherwise it swaps with the next one.
                if (x == lbActionsList.Items.Count-1)
                    return;
                SwapActions(x, x + 1);
            };
            headerPanel.Children.Add(moveDownActionButton);
            actionHeader.Header = headerPanel;

            #endregion

            TreeViewItem item;
            // Push-service actions get a settings header with an extra help hint. Every other
            // action gets a plain label. This node collects the channel, limits and
            // special-settings groups below.
            if (sa.Action is MobilePushServiceAction)
            {
                item = CreatePushActionTreeViewItem();
            }
            else
            {
                item = CreateCommonTreeViewItem();
            }

            #region Атрибуты

            // A Conditions node appears only when the event has fields beyond the first four and
            // at least one of them has a GUI name and is not a byte array. This check does not
            // exclude time-stamp or Guid fields, so AddCondition can still find no usable
            // attribute and show its red message.
            if (CommonConfgWorkingInSchedulerExe.Instance().EventDescriptions[eventId].FieldsDescription.Count > 4)
            {
                // проверяем, есть ли в событии атрибуты, которые может задавать пользователь
                bool isThereAttributesInEventToProcess = false;
                int i = 0;
                foreach (EventFieldDescription fd in CommonConfgWorkingInSchedulerExe.Instance().EventDescriptions[eventId].FieldsDescription.Values)
                {
                    // i++ >= 4 skips positions 0 to 3, the same cutoff as the j = 4 start in
                    // AddCondition.
                    if (i++ >= 4 && !(string.IsNullOrEmpty(fd.GUIName) || fd.Type == ArchiveDbDataType.ByteArray))
                    {
                        isThereAttributesInEventToProcess = true;
                        break;
                    }
                }
                if (isThereAttributesInEventToProcess)
                {
                    // conditionItem is captured by the add button's handler, so new condition rows
                    // always land under this node.
                    TreeViewItem conditionItem = new TreeViewItem();
                    {
                        var conditionHeaderPanel = new WrapPanel();

                        var conditionHeaderLabel = new Label { Content = Localization.Strings.Configurator.ScenarioControl.Conditions };
                        conditionHeaderPanel.Children.Add(conditionHeaderLabel);

                        // Создаём кнопку добавления условия.
                        var addConditionButton = new Button();
                        Image condAddImage = new Image { Source = new BitmapImage(new Uri("pack://application:,,,/Images/add.ico")) };
                        addConditionButton.Width = 20;
                        addConditionButton.Height = 20;
                        addConditionButton.Margin = new Thickness(2);
                        addConditionButton.ToolTip = Localization.Strings.Configurator.ScenarioControl.AddConditionHint;
                        addConditionButton.Content = condAddImage;
                        addConditionButton.Click += delegate(object snd, RoutedEventArgs args)
                                                        {
                                                            // The new condition is added to the model before its
                                                            // row is built. This matters because the row's
                                                            // delete button and the error path both assume it is
                                                            // already there.
                                                            var sCondition = new ScenarioCondition();
                                                            sa.Conditions.Add(sCondition);
                                                            AddCondition(conditionItem, eventId, sa, sCondition);
                                                        };
                        conditionHeaderPanel.Children.Add(addConditionButton);
                        conditionItem.Header = conditionHeaderPanel;
                    }

                    actionHeader.Items.Add(conditionItem);

                    // Rebuilds a row for every stored condition, in list order.
                    foreach (var item1 in sa.Conditions)
                    {
                        AddCondition(conditionItem, eventId, sa, item1);
                    }
                }
            }

            #endregion

            #region Контролы канала

            // Actions that depend on channels get a target selector with three fixed entries: 0
            // for the current channel, 1 for all channels, 2 for a custom set. The
            // SelectionChanged switch relies on this order.
            if (!sa.Action.IsChannelIndependent)
            {
                var chselector = new ComboBox();
                var cboxGBox = new TreeViewItem {Focusable = false};


                var gbox = new GroupBox {Header = Localization.Strings.Configurator.ScenarioControl.RunInChannels};

                var inBoxPanel = new StackPanel();

                chselector.Margin = new Thickness(5);
                StackPanel chSelectorPanel = new StackPanel { Orientation = Orientation.Horizontal };
                inBoxPanel.Children.Add(chSelectorPanel);
                // When ChannelId is set, its channel must exist in the configuration, because its
                // name is read here to label the first entry.
                var t = new TextBlock
                            {
                                Text = (ChannelId == Guid.Empty ? Localization.Strings.Configurator.ScenarioControl.InCurrentChannel : (_cmnConf.ChannelsConfig.GetChannel(ChannelId).Name + " " + Localization.Strings.Configurator.ScenarioControl.InCurrentChannel))
                            };
                int curindex = chselector.Items.Add(t);
                // Entry 0 is chosen when the list is exactly [ChannelId]. Entry 1 overrides it
                // when UseBroadcast is set. The custom entry is applied further down, after the
                // handler is attached.
                if (sa.ChannelIdList.Count == 1 && sa.ChannelIdList[0] == ChannelId)
                {
                    chselector.SelectedIndex = curindex;
                }

                t = new TextBlock { Text = Localization.Strings.Configurator.ScenarioControl.InAllChannels };
                int allindex = chselector.Items.Add(t);
                if (sa.UseBroadcast)
                {
                    chselector.SelectedIndex = allindex;
                }

                t = new TextBlock { Text = Localization.Strings.Configurator.ScenarioControl.InCustomChannels };
                int customChannelsIndex = chselector.Items.Add(t);

                // The help note starts hidden. It is shown only for the "all" or "custom" targets
                // when more than one server exists.
                HelpButtonControl helpButton = new HelpButtonControl()
                {
                    ToolTipText = Localization.Strings.Configurator.ScenarioControl.OnlyChannelsAttachedToThisServerHelpNoteText,
                    ToolTipCaption = Localization.Strings.Configurator.ScenarioControl.OnlyChannelsAttachedToThisServerHelpNoteTitle,
                    Margin = new Thickness(5,0,0,0),
                    VerticalAlignment = VerticalAlignment.Center,
                    Visibility = Visibility.Hidden
                };
                chSelectorPanel.Children.Add(chselector);
                chSelectorPanel.Children.Add(helpButton);
                // Finds the server that owns the action's channel, or Guid.Empty when none is
                // found. The custom channel tree uses this to restrict which channels can be
                // chosen.
                var ownerServerId = _cmnConf.GetServerByChannel(sa.OwnerChannelId)?.Id ?? System.Guid.Empty;
                var serversCount = _cmnConf.ServersCount;
                // At this point only the broadcast case can have a selection above 0, since the
                // custom entry is applied later.
                if (chselector.SelectedIndex > 0 && serversCount > 1)
                {
                    helpButton.Visibility = Visibility.Visible;
                }
                // Case 0 resets the targets to the current channel only. Case 1 clears the list
                // and turns on broadcast. Any other case builds a ChannelCheckTree that edits
                // ChannelIdList directly. Leaving the custom case removes that tree again.
                chselector.SelectionChanged += delegate(object snd, SelectionChangedEventArgs args)
                                                   {
                                                       int sel = chselector.SelectedIndex;
                                                       switch (sel)
                                                       {
                                                           case 0:
                                                               sa.ChannelIdList.Clear();
                                                               sa.ChannelIdList.Add(ChannelId);
                                                               sa.UseBroadcast = false;
                                                               // inBoxPanel child 0 is the selector row. Child 1
                                                               // exists only while the custom channel tree is
                                                               // shown.
                                                               if (inBoxPanel.Children.Count != 1)
                                                               {
                                                                   inBoxPanel.Children.RemoveAt(1);
                                                               }
                                                               if (serversCount > 1)
                                                               {
                                                                   helpButton.Visibility = Visibility.Hidden;
                                                               }
                                                               break;
                                                           case 1:
                                                               sa.ChannelIdList.Clear();
                                                               sa.UseBroadcast = true;
                                                               if (inBoxPanel.Children.Count != 1)
                                                               {
                                                                   inBoxPanel.Children.RemoveAt(1);
                                                               }
                                                               if (serversCount > 1)
                                                               {
                                                                   helpButton.Visibility = Visibility.Visible;
                                                               }
                                                               break;
                                                           default:
                                                               sa.UseBroadcast = false;
                                                               // A new tree is built each time the custom entry is
                                                               // chosen, and its initial checks come from
                                                               // ChannelIdList. Coming from "current" leaves
                                                               // ChannelId pre-checked. Coming from "all" starts
                                                               // with nothing checked, because case 1 cleared the
                                                               // list.
                                                               var chlist = new ChannelCheckTree { MaxHeight = 140 };
                                                               chlist.Initialize(_cmnConf.ChannelsConfig,
                                                                                 g => true,
                                                                                 g => sa.ChannelIdList.IndexOf(g) != -1, ChannelId);

                                                               chlist.Margin = new Thickness(5, 0, 5, 5);
                                                               chlist.ChannelStateChanged += delegate(object s, ChannelStateChangedEventArgs e)
                                                                                                 {
                                                                                                     if (e.IsChecked)
                                                                                                     {
                                                                                                         sa.ChannelIdList.Add(e.ChannelId);
                                                                                                     }
                                                                                                     else
                                                                                                     {
                                                                                                         // Removes the first occurrence of the unchecked
                                                                                                         // channel from the target list.
                                                                                                         sa.ChannelIdList.Remove(e.ChannelId);

                                                                                                     }
                                                                                                 };
                                                               // Both calls get a predicate that is true only for
                                                               // channels whose server is the owner channel's
                                                               // server.
                                                               chlist.RefreshAllCheckBoxes(guid => _cmnConf.GetServerByChannel(guid).Id == ownerServerId);
                                                               chlist.SetEnabledState(guid => _cmnConf.GetServerByChannel(guid).Id == ownerServerId);
                                                               inBoxPanel.Children.Add(chlist);
                                                               if (serversCount > 1)
                                                               {
                                                                   helpButton.Visibility = Visibility.Visible;
                                                               }
                                                               break;
                                                       }
                                                   };
                if (!sa.UseBroadcast)
                {
                    // The condition reduces to "not exactly [ChannelId]". For example, [ChannelId,
                    // other] or an empty list picks the custom entry. Because the handler is
                    // already attached, setting the index here also builds the channel tree at
                    // load.
                    if (!(sa.ChannelIdList.Count == 1 && (sa.ChannelIdList.Count != 1 || sa.ChannelIdList[0] == ChannelId)))
                    {
                        chselector.SelectedIndex = customChannelsIndex;
                    }
                }
                gbox.Content = inBoxPanel;

                cboxGBox.Header = gbox;
                item.Items.Add(cboxGBox);
            }

            #endregion

            #region Ограничения действия по времени использования.

            // Run limits (schedule and repeat interval) are offered for every action except
            // pauses.
            if (!(sa.Action is PauseAction))
            {
                var limitationTreeItem = new TreeViewItem { Focusable = false };
                var limitaionGBox = new GroupBox { Header = Localization.Strings.Configurator.ScenarioControl.RunLimits };
                var limitPanel = new StackPanel();
                limitPanel.Margin = new Thickness(4);

                var limitationByScheduleRunCheckbox = new CheckBox();
                limitationByScheduleRunCheckbox.Margin = new Thickness(2);
                limitationByScheduleRunCheckbox.Content = Localization.Strings.Configurator.ScenarioControl.LimitRunByTime;
                // IsChecked is set before the Checked and Unchecked handlers are attached, so
                // loading a scenario does not replace or clear its schedule.
                limitationByScheduleRunCheckbox.IsChecked = sa.Restrictions.Schedule != null;
                limitationByScheduleRunCheckbox.Unchecked += delegate(Object s, RoutedEventArgs a)
                                                                 {
                                                                     // Unchecking drops the schedule entirely. Checking
                                                                     // again builds a fresh default schedule rather than
                                                                     // restoring the old one.
                                                                     sa.Restrictions.Schedule = null;
                                                                 };
                limitationByScheduleRunCheckbox.Checked += delegate(Object s, RoutedEventArgs a)
                                                                {
                                                                    // по умолчанию все закрашено 1-м(начальным) цветом
                                                                    var timeContainer = DayIntervals.StandartDay;
                                                                    var dayActiveIntevalSelector = new DayActiveIntervalSelector();
                                                                    var defaultWeekActiveIntervalContainer = new WeekIntervals {IsAllDaysOfWeekEqual = false};
                                                                    // Fills all seven days, splitting each into Cnt
                                                                    // equal slots of 1440 / Cnt minutes starting from
                                                                    // StandartDay, and marks every slot Selected. For
                                                                    // example, with Cnt = 24, slot j runs from minute
                                                                    // 60·j to minute 60·(j + 1).
                                                                    for (int i = 0; i < 7; i++)
                                                                        for (int j = 0; j < dayActiveIntevalSelector.Cnt; j++)
                                                                        {
                                                                            defaultWeekActiveIntervalContainer.GetDay(i).
                                                                              AddInterval(
                                                                                timeContainer.AddMinutes(1440d*j/
                                                                                                  dayActiveIntevalSelector
                                                                                                     .Cnt),
                                                                                timeContainer.AddMinutes(1440d*(j + 1)/
                                                                                                  dayActiveIntevalSelector
                                                                                                     .Cnt),
                                                                                SelectedStatus.Selected);
                                                                        }

                                                                    // Any schedule already stored is replaced by this
                                                                    // default.
                                                                    sa.Restrictions.Schedule = defaultWeekActiveIntervalContainer;
                                                                };

                Button scheduleSettingsButton = new Button();
                TextBlock scheduleSettingsLabel = new TextBlock()
                                                      {
                                                          Margin = new Thickness(6, 0, 6, 0),
                                                          Text = Localization.Strings.Configurator.ScenarioControl.AdjustSchedule
                                                      };
                scheduleSettingsButton.Margin = new Thickness(5, 2, 5, 2);
                scheduleSettingsButton.HorizontalAlignment = HorizontalAlignment.Left;
                scheduleSettingsButton.Content = scheduleSettingsLabel;
                // Opens the schedule editor in a modal DialogWindow, made 80 pixels narrower than
                // the primary screen when that width is positive. Any error while sizing is logged
                // and ignored. The edited schedule is stored only when the dialog returns true, so
                // Cancel keeps the old one, and the editor is disposed when the using block ends.
                scheduleSettingsButton.Click += delegate (Object s, RoutedEventArgs a)
                                        {
                                            using (ScenarioSchedule sch = new ScenarioSchedule())
                                            {
                                                try
                                                {
                                                    if (SystemParameters.PrimaryScreenWidth - 80d > 0)
                                                    {
                                                        sch.Width = SystemParameters.PrimaryScreenWidth - 80d;
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    Utils.PrintToLog(ex, "doiodsdf");
                                                }
                                                // The button is enabled only while the checkbox is
                                                // checked, through the binding below. Schedule is
                                                // therefore normally set here.
                                                sch.Initialize(sa.Restrictions.Schedule);

                                                var wscheduleItem = new SelectActionTemplate();
                                                wscheduleItem.Title = actionName;
                                                wscheduleItem.SubTitle = Localization.Strings.Configurator.ScenarioControl.RunLimitationBySchedule;
                                                wscheduleItem.TemplateContent = sch;


                                                var scheduleDialog = new DialogWindow(this, actionName, wscheduleItem)
                                                {
                                                    Background = GUIcommon.McGray,
                                                    MinWidth = 640,
                                                    MinHeight = 260
                                                };
                                                if (scheduleDialog.ShowDialog()==true)
                                                {
                                                    sa.Restrictions.Schedule = sch.ResultSheduleWeekIntervals;
                                                }
                                            }                                            
                                        };

                // A one-way binding keeps the schedule button enabled exactly while the limit
                // checkbox is checked.
                Binding enablingBind = new Binding
                {
                    Path = new PropertyPath("IsChecked"),
                    Source = limitationByScheduleRunCheckbox,
                    Mode = BindingMode.OneWay                    
                };

                scheduleSettingsButton.SetBinding(IsEnabledProperty, enablingBind);


                limitPanel.Children.Add(limitationByScheduleRunCheckbox);
                limitPanel.Children.Add(scheduleSettingsButton);

                Label intervalLabel = new Label
                                          {
                                              Content =
                                                  Localization.Strings.Configurator.ScenarioControl.RunInterval,
                                              Margin = new Thickness(0, 3, 3, 5)


                                          };
                Label adjustmentLabel =
                    new Label
                        {
                            Content = Localization.Strings.Configurator.ScenarioControl.RunIntervalSeconds,
                            Margin = new Thickness(3, 3, 3, 5)
                        };
                // The interval is shown in whole seconds using integer division. For example, 1500
                // ms shows 1, and the 1 ms default of camera-output actions shows 0.
                TextBox input = new TextBox
                                    {
                                        Text =
                                            (sa.RepeatIntervalMs/1000).ToString(),
                                        VerticalAlignment = VerticalAlignment.Center,
                                        Height = 24
                                    };

                // Entering 0 stores 1 ms. Any other integer is multiplied by 1000, so "5" becomes
                // 5000 ms. Text that does not parse leaves the interval unchanged. With default
                // unchecked arithmetic the product wraps for large inputs, and a product of
                // exactly zero falls back to 5000 ms.
                input.TextChanged += delegate(Object s, TextChangedEventArgs e)
                                         {
                                             int tmp;
                                             if (int.TryParse(input.Text, out tmp))
                                             {
                                                 if (tmp == 0)
                                                 {
                                                     sa.RepeatIntervalMs = 1;
                                                     return;
                                                 }

                                                 sa.RepeatIntervalMs = tmp*1000;
                                                 if (sa.RepeatIntervalMs == 0)
                                                 {
                                                     sa.RepeatIntervalMs = 5000;
                                                 }
                                             }
                                         };
                input.Width = 40;

                StackPanel sp = new StackPanel();
                sp.Orientation = Orientation.Horizontal;
                sp.Children.Add(intervalLabel);
                sp.Children.Add(input);
                sp.Children.Add(adjustmentLabel);
                limitPanel.Children.Add(sp);

                limitaionGBox.Content = limitPanel;
                limitationTreeItem.Header = limitaionGBox;
                item.Items.Add(limitationTreeItem);
            }
            else
            {
                //для Паузы не нужно вообще указывать период работы. тяжело заставлять непрограммистов самим разбираться)
                sa.RepeatIntervalMs = 0;
            }
            #endregion

            #region Спецконтролы действия

            // The action may supply its own settings control. When it returns null, no
            // special-settings group is shown.
            var actionControl = sa.Action.GetGUISettingsControl();
            if (actionControl != null)
            {
                var actionSettingsItem = new TreeViewItem {Focusable = false};
                var actionGBox = new GroupBox {Header = Localization.Strings.Configurator.ScenarioControl.SpecialSettings, Content = actionControl};
                actionSettingsItem.Header = actionGBox;
                item.Items.Add(actionSettingsItem);
            }

            #endregion

            // The settings node is added after the optional Conditions node, so conditions come
            // first under the header.
            actionHeader.Items.Add(item);
            treeView.Items.Add(actionHeader);

            treeScrollViewer.Content = treeView;
            // Добавляем заголовок и компоненты действия в список действий.
            lbActionsList.Items.Add(treeScrollViewer);
        }

        /// <summary>
        /// Builds the settings header for push-service actions: the common label followed by a help
        /// button with the push-specific hint.
        /// </summary>
        private TreeViewItem CreatePushActionTreeViewItem()
        {
            var titleItem = new TreeViewItem();
            var titlePanel = new StackPanel{Orientation = Orientation.Horizontal};
            var titleHint = new HelpButtonControl
            {
                Margin = new Thickness(0, 5, 0, 0),
                ToolTipCaption = Localization.Strings.Configurator.ChannelSettingsEditor.MobilePushScenarioActionHintCaption,
                ToolTipText = Localization.Strings.Configurator.ChannelSettingsEditor.MobilePushScenarioActionHintText
            };
            var titleLabel = new Label { Content = Localization.Strings.Configurator.ScenarioControl.ActionSettings };
            titlePanel.Children.Add(titleLabel);
            titlePanel.Children.Add(titleHint);
            titleItem.Header = titlePanel;

            return titleItem;
        }

        /// <summary>
        /// Builds the settings header for every other action: just the common label.
        /// </summary>
        private TreeViewItem CreateCommonTreeViewItem()
        {
            TreeViewItem item = new TreeViewItem();
            var actionPartsHeaderLabel = new Label { Content = Localization.Strings.Configurator.ScenarioControl.ActionSettings};
            item.Header = actionPartsHeaderLabel;
            return item;
        }

        /// <summary>
        /// Creates an action of the chosen type for the selected event, shows it, and appends it to
        /// the event's list. An event must be selected in lbEvents, because its Tag is cast to Guid
        /// without a check. The new action is added last to both lbActionsList and the model list,
        /// which keeps their orders matching.
        /// </summary>
        private void bAddAction_Click(object sender, RoutedEventArgs e)
        {
            if (cbActionsBox.SelectedIndex == -1)
            {
                return;
            }
            // SelectedValue is the ListBoxItem itself here, so its Tag gives the Type stored by
            // Initialize.
            var actionType = (cbActionsBox.SelectedValue as ListBoxItem).Tag as Type;
            var sa = new ScenarioAction();
            try
            {
                // Per-type defaults: recording actions record Scenario as their initiator.
                // Camera-output actions repeat every 1 ms and push actions every 60000 ms (60 s).
                // Other types keep their defaults.
                sa.Action = Activator.CreateInstance(actionType) as IAction;
                if (sa.Action is EnableRecAction)
                {
                    ((EnableRecAction)sa.Action).Initiator = RecordInitiatorTypes.Scenario;
                }
                else if (sa.Action is DisableRecAction)
                {
                    ((DisableRecAction)sa.Action).Initiator = RecordInitiatorTypes.Scenario;
                }
                else if (sa.Action is SetCameraOutputAction)
                {
                    sa.RepeatIntervalMs = 1;
                }
                else if (sa.Action is MobilePushServiceAction)
                {
                    sa.RepeatIntervalMs = 60000;
                }
                // A new action belongs to this control's channel and targets only that channel,
                // which the channel selector then shows as entry 0.
                sa.OwnerChannelId = ChannelId;
                sa.ChannelIdList.Add(ChannelId);
            }
            catch (Exception ex)
            {
                // If creating or preparing the action fails, the error is logged and nothing is
                // added to the view or the model.
                Utils.PrintToLog(ex, String.Empty);
                return;
            }
            var ed = (Guid)((lbEvents.SelectedValue as ListBoxItem).Tag);
            // The editor is built before the model list is updated. Both end with the new action
            // last.
            AddAction(ed, ((cbActionsBox.SelectedValue as ListBoxItem).Content as string), sa, true);

            List<ScenarioAction> list;
            if (!EventHandlers.TryGetValue(ed, out list))
            {
                list = new List<ScenarioAction>();
                EventHandlers.Add(ed, list);
            }
            list.Add(sa);
        }

        // Перестановка выбранного действия на одну позицию вверх/вниз
        private void SwapActions(int from, int to)
        {
            // Swaps two actions of the selected event in the model list and moves the matching
            // editor in lbActionsList. For example, swapping 2 with 1 turns [A, B, C] into [A, C,
            // B] in both. The move buttons always pass neighbouring indices, so one RemoveAt and
            // one Insert give the same order as the swap.
            List<ScenarioAction> list;
            // The event comes from the current lbEvents selection, which must be set while any
            // action editors are shown.
            Guid ed = (Guid)((ListBoxItem)lbEvents.SelectedValue).Tag;
            if (EventHandlers.TryGetValue(ed, out list))
            {
                var t = list[to];
                list[to] = list[from];
                list[from] = t;
            }
            var t1 = lbActionsList.Items[from];
            lbActionsList.Items.RemoveAt(from);
            lbActionsList.Items.Insert(to, t1);

        }
    }
}
