/*
 * Builds and sets up the context-menu items of the real-time video viewer: motion rectangles,
 * sound detector, recording, user scenarios, screenshot and PTZ. Most methods fill a MenuAction
 * handed in by the caller with a localized header, an optional icon from PathIconDictionary and
 * the caller's ICommand. The stop-record, start-record and screenshot methods create new items
 * instead. The start and stop recording items and the tour item pass themselves as
 * CommandParameter, so one shared command receives the clicked item and can read its fields. For
 * user scenarios, the item either runs the single scenario directly or opens a popup listing all
 * of them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using GUISDK.Themes;
using Gardalor.Scenario;

namespace Gardalor.GUI
{
    using static Localization.Strings;

    static class RtViewerContextMenuCreator
    {
        #region IndicatorMotion menu
        /// <summary>
        /// Checkable item whose checked state comes from the caller. When isEnabled is false the
        /// item is collapsed rather than greyed out; when it is true, Visibility is left as it was.
        /// </summary>
        internal static void FillMotionRectsMenuAction(ICommand command, MenuAction item, bool isEnabled, bool isChecked)
        {
            item.Header = GUI.RTVideoViewer.DrawMotionRectsItem;
            item.IsCheckable = true;
            item.Command = command;
            item.IsChecked = isChecked;
            if (!isEnabled)
                item.Visibility = Visibility.Collapsed;
        }
        #endregion

        #region SoundDetector menu
        /// <summary>
        /// Follows the same pattern as the motion-rectangle item: checked state from the caller,
        /// and the item is collapsed when isEnabled is false.
        /// </summary>
        internal static void FillSoundLevelMenuAction(ICommand command, MenuAction item, bool isEnabled, bool isChecked)
        {
            item.Header = GUI.SoundDetector.ShowDetector;
            item.IsCheckable = true;
            item.Command = command;
            item.IsChecked = isChecked;
            if (!isEnabled)
                item.Visibility = Visibility.Collapsed;
        }
        #endregion

        #region Record menu
        /// <summary>
        /// Sets only the header and, when disabled, collapses the item; no command is attached
        /// here.
        /// </summary>
        internal static void FillManualRecordMenuAction(MenuAction item, bool isEnabled)
        {
            item.Header = GUI.RTVideoViewer.ManualRecordMenuAction;
            if (!isEnabled)
                item.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Checkable image item with a command but no header set; its look comes from the
        /// Record24Px path template.
        /// </summary>
        internal static void FillQuickRecordMenuAction(ICommand command, MenuAction item, bool isEnabled)
        {
            item.IsImage = true;
            item.IsCheckable = true;
            item.Command = command;
            item.PathImage = PathIconDictionary.GetTemplateByName("Record24Px");
            if (!isEnabled)
                item.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// The header text is supplied by the caller. AdditionalInfo 0 sets the stop entry apart
        /// from the start entries, whose values are all positive.
        /// </summary>
        internal static MenuAction GetStopRecordMenuAction(ICommand command, string header)
        {
            var item = new MenuAction()
            {
                Header = header,
                PathImage = PathIconDictionary.GetTemplateByName("RecordOff24Px"),
                Command = command,
                AdditionalInfo = 0
            };
            // Assigned after construction because an object initializer cannot refer to the object
            // being built; the command receives this item as its parameter.
            item.CommandParameter = item;
            return item;
        }

        /// <summary>
        /// Returns eight start-recording entries in ascending order, all sharing one command. Read
        /// as milliseconds, the AdditionalInfo values match their headers, e.g. 300000 / 60000 = 5
        /// minutes and 86400000 / 3600000 = 24 hours.
        /// </summary>
        internal static List<MenuAction> GetStartRecordMenuActions(ICommand command)
        {
            var startRecordings = new List<MenuAction>();

            var startRecording1Min = new MenuAction()
            {
                Header = GUI.RTVideoViewer.SoundMenuActionOn + GUI.RTVideoViewer.ArchiveRecording1minItem,
                Command = command,
                AdditionalInfo = 60000
            };
            startRecordings.Add(startRecording1Min);

            var startRecording5Min = new MenuAction()
            {
                Header = GUI.RTVideoViewer.SoundMenuActionOn + GUI.RTVideoViewer.ArchiveRecording5minItem,
                Command = command,
                AdditionalInfo = 300000
            };
            startRecordings.Add(startRecording5Min);

            var startRecording15Min = new MenuAction()
            {
                Header = GUI.RTVideoViewer.SoundMenuActionOn + GUI.RTVideoViewer.ArchiveRecording15minItem,
                Command = command,
                AdditionalInfo = 900000
            };
            startRecordings.Add(startRecording15Min);

            var startRecording1h = new MenuAction()
            {
                Header = GUI.RTVideoViewer.SoundMenuActionOn + GUI.RTVideoViewer.ArchiveRecording60minItem,
                Command = command,
                AdditionalInfo = 3600000
            };
            startRecordings.Add(startRecording1h);

            var startRecording2h = new MenuAction()
            {
                Header = GUI.RTVideoViewer.SoundMenuActionOn + GUI.RTVideoViewer.ArchiveRecording2hoursItem,
                Command = command,
                AdditionalInfo = 7200000
            };
            startRecordings.Add(startRecording2h);

            var startRecording6h = new MenuAction()
            {
                Header = GUI.RTVideoViewer.SoundMenuActionOn + GUI.RTVideoViewer.ArchiveRecording6hoursItem,
                Command = command,
                AdditionalInfo = 21600000
            };
            startRecordings.Add(startRecording6h);

            var startRecording12h = new MenuAction()
            {
                Header = GUI.RTVideoViewer.SoundMenuActionOn + GUI.RTVideoViewer.ArchiveRecording12hoursItem,
                Command = command,
                AdditionalInfo = 43200000
            };
            startRecordings.Add(startRecording12h);

            var startRecording24h = new MenuAction()
            {
                Header = GUI.RTVideoViewer.SoundMenuActionOn + GUI.RTVideoViewer.ArchiveRecording24hoursItem,
                Command = command,
                AdditionalInfo = 86400000
            };
            startRecordings.Add(startRecording24h);

            // Each entry becomes its own parameter, so the single command can tell which duration
            // was picked from the clicked item's AdditionalInfo.
            foreach (var item in startRecordings)
            {
                item.CommandParameter = item;
            }

            return startRecordings;
        }
        #endregion

        #region Scenarios menu
        /// <summary>
        /// A single scenario without NeedConfirmation is wired straight to runScenarioCommand.
        /// Several scenarios, or one that needs confirmation, get a popup panel and
        /// openScenariosCommand instead. An empty list takes the popup path with the generic
        /// header, and the short-circuit means First() is never called on it. A null list throws on
        /// Count.
        /// </summary>
        internal static void GetUserScenariosActions(ICommand openScenariosCommand, ICommand runScenarioCommand, MenuAction item, List<UserScenario> scenarios)
        {
            var simpleScenario = scenarios.Count == 1;
            var iconName = simpleScenario ? "ToolAutomation22Px" : "ToolAutomationList22Px";
            var header = simpleScenario ? scenarios.First().Name : GUI.RTVideoViewer.UserScenarioHeader;

            if (!simpleScenario || scenarios.First().NeedConfirmation)
            {
                // StaysOpen false closes the popup on a click outside it, and MousePoint placement
                // makes the offsets below relative to the cursor.
                var onePanelPopup = new Popup()
                {
                    Placement = PlacementMode.MousePoint,
                    StaysOpen = false,
                    AllowsTransparency = true
                };
                // The height grows by 29 per scenario on top of 33, and the popup is shifted up by
                // that amount so it opens above the cursor. For example, three scenarios give 33 +
                // 87 = 120.
                var verOffset = 33 + 29 * scenarios.Count;
                //-75(до левого края)-63(левый отступ)-65(ширина панели со сценариями)-20(отступ)
                var horOffset = 223;
                onePanelPopup.VerticalOffset = -verOffset;
                onePanelPopup.HorizontalOffset = -horOffset;

                var viewModel = new ScenarioListVm(scenarios, runScenarioCommand);
                var panel = new UserScenarioPanel { DataContext = viewModel };
                // Closing the popup runs the view model's DeactivateScenarios handler.
                onePanelPopup.Closed += viewModel.DeactivateScenarios;
                onePanelPopup.Child = panel;
                item.Popup = onePanelPopup;
                item.Command = openScenariosCommand;
            }
            else
            {
                item.Command = runScenarioCommand;
            }

            // These display settings apply on both paths; only the icon name and the header chosen
            // above differ.
            item.IsImage = true;
            item.IconIndex = 0;
            item.PathImage = PathIconDictionary.GetTemplateByName(iconName);
            item.Header = header;
            item.IsOnlyImage = true;
        }
        #endregion

        #region Screenshot menu
        internal static MenuAction GetScreenshotMenuAction(ICommand command)
        {
            // Built with the MenuAction constructor that takes group index 2 and item index -1;
            // IconIndex 2 is set separately.
            return new MenuAction(2, -1)
            {
                Header = GUI.ExpertGrid.SaveFrameItem,
                Command = command,
                IsImage = true,
                IconIndex = 2,
                PathImage = PathIconDictionary.GetTemplateByName("Screenshot24Px"),
            };
        }
        #endregion

        #region Ptz menu
        /// <summary>
        /// Checkable image item for PTZ control, using the Ptz24Px icon.
        /// </summary>
        internal static void FillPtzControlMenuAction(ICommand command, MenuAction item)
        {
            item.Header = GUI.RTVideoViewer.PtzItem;
            item.IsCheckable = true;
            item.Command = command;
            item.IsImage = true;
            item.PathImage = PathIconDictionary.GetTemplateByName("Ptz24Px");
        }

        internal static void FillPtzPresetMenuAction(ICommand command, MenuAction item)
        {
            item.Header = GUI.RTVideoViewer.PresetItem;
            item.Command = command;
        }

        /// <summary>
        /// Unlike the preset item, the tour item passes itself as CommandParameter, so the command
        /// receives the clicked item.
        /// </summary>
        internal static void FillTourMenuAction(ICommand command, MenuAction item)
        {
            item.Header = GUI.RTVideoViewer.ToursItem;
            item.Command = command;
            item.CommandParameter = item;
        }
        #endregion
    }
}
