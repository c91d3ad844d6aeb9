/*
 * Splits one day into equal time slots, one Border for each column of uniformGrid (48 in the
 * markup, so 30 minutes each), and stores each slot's time range and status in a DataContainer
 * kept in the Border's Tag. FillChannels builds the slots from a DayIntervals, and
 * SelectedInterval reads them back as a new DayIntervals. Every mouse event routes to
 * MouseProcess: the left button paints ActiveStatus, the right button paints DefaultStatus, and
 * each actual status change raises OnChanged. Hovering with no button shows the light shade, and
 * MouseLeave restores the full colour. DefaultStatus is read when slots are built, so a later
 * change recolours nothing until SelectedInterval is set again.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using static System.Windows.Media.Color;
using Gardalor.Config;
using GUISDK.Themes;

namespace Gardalor.GUI
{
    public partial class GuardScheduler : IDisposable
    {
        /// <summary>
        /// Status painted by the left button; starts as Always.
        /// </summary>
        private SelectedStatus _activeStatus = SelectedStatus.Always;
        /// <summary>
        /// Left at the enum's default value unless set. It is the colour of new slots, the status
        /// painted by the right button, and the value SelectedInterval skips.
        /// </summary>
        private SelectedStatus _defaultStatus;
        /// <summary>
        /// Text for NameTxt and the prefix of every slot tooltip. The initial value reaches NameTxt
        /// only once the setter runs.
        /// </summary>
        private string _dayTranscription = Localization.Strings.GUI.DayActiveIntervalSelector.EveryDay;



        
        /// <summary>
        /// Raised once for each slot whose status the mouse actually changes; setting
        /// SelectedInterval does not raise it.
        /// </summary>
        public event EventHandler OnChanged;

        void OnChangedRoutine()
        {
            OnChanged?.Invoke(this , new EventArgs());
        }

        public SelectedStatus DefaultStatus { get => _defaultStatus;
            set => _defaultStatus = value;
        }


        public SelectedStatus ActiveStatus { get => _activeStatus;
            set => _activeStatus = value;
        }


        public static readonly DependencyProperty DayTranscriptionProperty =
            DependencyProperty.Register("DayTranscription", typeof (string), typeof (GuardScheduler));

        /// <summary>
        /// Maps a status to its brush; isLight picks the paler variant used while hovering or
        /// painting. Any status other than Always or ByIntruder gets grey, e.g.
        /// GetColor(ByIntruder, true) returns ByDetectionLight.
        /// </summary>
        public static SolidColorBrush GetColor(SelectedStatus status, bool isLight = false)
        {
            switch (status)
            {
                case SelectedStatus.Always:
                    if (isLight)
                        return SelectorColors.AlwaysLight;
                    return SelectorColors.Always;
                    
                case SelectedStatus.ByIntruder:
                    if (isLight)
                        return SelectorColors.ByDetectionLight;
                    return SelectorColors.ByDetection;

                default:
                    if (isLight)
                        return SelectorColors.DefaultLight;
                    return SelectorColors.Dafault;
            }
        }

        #region Calss SelectorColors

        /// <summary>
        /// Static brushes, so every instance of the control shares the same brush objects.
        /// </summary>
        private static class SelectorColors
        {
            public static readonly SolidColorBrush Dafault = new SolidColorBrush(FromArgb(255, 195, 195, 195));
            public static readonly SolidColorBrush DefaultLight = new SolidColorBrush(FromArgb(255, 225, 225, 225));
            public static readonly SolidColorBrush Always = StyleDictionary.BlueBrush;


            /// <summary>
            /// A new brush copying only the colour, so the Opacity set in the static constructor
            /// leaves the shared LightGrayBrush untouched.
            /// </summary>
            public static readonly SolidColorBrush AlwaysLight = new SolidColorBrush(StyleDictionary.LightGrayBrush.Color);
            public static readonly SolidColorBrush ByDetection = GUIcommon.McOrangeBrush as SolidColorBrush;
            public static readonly SolidColorBrush ByDetectionLight = GUIcommon.McOrangeLightBrush as SolidColorBrush;

            static SelectorColors()
            {
                AlwaysLight.Opacity = StyleDictionary.DisabledOpacity;
            }
        }

        #endregion

        #region CLass DataContainer

        /// <summary>
        /// Per-slot state: FromTime and ToTime are fixed when the slot is built, and SelectedStatus
        /// is changed by the mouse.
        /// </summary>
        private class DataContainer
        {
            public SelectedStatus SelectedStatus;
            public DateTime FromTime;
            public DateTime ToTime;

        }

        #endregion

        #region Class DaysTranscription

        public static class DaysTranscription
        {
            /// <summary>
            /// Index 0 is Monday through 6 for Sunday, unlike DayOfWeek where Sunday is 0; any
            /// other index, e.g. -1 or 7, gives EveryDay.
            /// </summary>
            public static string GetTranscriptionByIndex(int dayofWeekIndex)
            {
                switch (dayofWeekIndex)
                {
                    case 0: return Localization.Strings.GUI.DayActiveIntervalSelector.Monday;
                    case 1: return Localization.Strings.GUI.DayActiveIntervalSelector.Tuesday;
                    case 2: return Localization.Strings.GUI.DayActiveIntervalSelector.Wednesday;
                    case 3: return Localization.Strings.GUI.DayActiveIntervalSelector.Thursday;
                    case 4: return Localization.Strings.GUI.DayActiveIntervalSelector.Friday;
                    case 5: return Localization.Strings.GUI.DayActiveIntervalSelector.Saturday;
                    case 6: return Localization.Strings.GUI.DayActiveIntervalSelector.Sunday;
                    default: return Localization.Strings.GUI.DayActiveIntervalSelector.EveryDay;
                }
            }
        }

        #endregion

        public string DayTranscription {
            get {
                return _dayTranscription;
            }
            set {
                _dayTranscription = value;
                // Tooltips of existing slots keep the old text until FillChannels runs again.
                NameTxt.Text = _dayTranscription;
            }
        }

        public DayIntervals SelectedInterval
        {
            get
            {
                // Each call builds a fresh DayIntervals and passes it one AddInterval call for
                // each marked slot, in column order.
                var dayIntervals = new DayIntervals();

                var children = uniformGrid.Children;
                foreach (UIElement child in children)
                {
                    var element = child as Border;
                    var container = element?.Tag as DataContainer;

                    // Non-Border children and slots at DefaultStatus are left out, so the result
                    // holds only marked times.
                    if (container != null && container.SelectedStatus != DefaultStatus)
                    {
                        dayIntervals.AddInterval(container.FromTime
                            , container.ToTime
                            , container.SelectedStatus);
                    }
                }
                return dayIntervals;
            }
            // Rebuilds every slot from the given schedule; null gives an empty schedule, with all
            // slots at DefaultStatus.
            set { FillChannels(value); }
        }

        public GuardScheduler()
        {
            InitializeComponent();
            // At construction every slot takes DefaultStatus as it is at that moment.
            FillChannels(new DayIntervals());
        }


        /// <summary>
        /// Number of slots in the day, taken from the grid's column count.
        /// </summary>
        public int Cnt
        {
            get { return uniformGrid.Columns; }
        }

        private void FillChannels(DayIntervals dayIntervals)
        {
            if (dayIntervals == null) dayIntervals = new DayIntervals();
            // Slot times are this base date plus minute offsets, so they compare against the
            // intervals on the same date.
            DateTime baseTime = DayIntervals.StandartDay;
            int channelsCount = uniformGrid.Columns;

            List<Border> elements = new List<Border>();
            // Each rebuild makes new Borders and wires the handlers on them; the old Borders are
            // dropped with Children.Clear.
            for (int j = 0; j < channelsCount; j++)
            {
                var rect = new Border() {Background = GetColor(DefaultStatus)};
                //Здесь на ивенты подписываемя
                rect.MouseMove += rect_MouseMove;
                rect.MouseLeave += rect_MouseLeave;
                rect.MouseLeftButtonDown += rect_MouseLeftButtonDown;
                rect.MouseRightButtonDown += rect_MouseRightButtonDown;

                var intervalData = new DataContainer();
                // Double arithmetic keeps uneven divisions exact. With 48 columns and j = 3, 1440
                // * 3 / 48 = 90, so the slot runs 01:30 to 02:00. The last slot ends 1440 minutes
                // after the base, at the next midnight.
                intervalData.FromTime = baseTime.AddMinutes((24 * 60d) * j / channelsCount);
                intervalData.ToTime = baseTime.AddMinutes((24 * 60d) * (j + 1) / channelsCount);

                //Обязательно устанавливаем значение по умолчанию
                intervalData.SelectedStatus = DefaultStatus;

                //После чего проверяем занятость а ответов для назначения цвета
                if (dayIntervals.IsIntervalInside(intervalData.FromTime, intervalData.ToTime, SelectedStatus.Always))
                {
                    intervalData.SelectedStatus = SelectedStatus.Always;
                    rect.Background = GetColor(SelectedStatus.Always);
                }
                else if (dayIntervals.IsIntervalInside(intervalData.FromTime, intervalData.ToTime, SelectedStatus.ByIntruder))
                {
                    intervalData.SelectedStatus = SelectedStatus.ByIntruder;
                    rect.Background = GetColor(SelectedStatus.ByIntruder);
                }



                rect.Tag = intervalData;


                // Every slot gets a one-pixel left and top gap. The slot that closes each twelfth
                // of the day also gets a right gap: with 48 columns, j = 3 gives (4 * 12) % 48 =
                // 0, so every fourth slot, ending each two-hour block, has one.
                rect.Margin = new Thickness(1, 1, 0, 0);

                if (((j + 1) * 12) % channelsCount == 0)
                    rect.Margin = new Thickness(1, 1, 1, 0);
                else if ((j * 12) % channelsCount == 0)
                    rect.Margin = new Thickness(1, 1, 0, 0);

                // With 48 columns and j = 3 this reads "<day>: 01:30  -  02:00.", using
                // DayTranscription as it is now.
                rect.ToolTip = $"{DayTranscription}: {intervalData.FromTime:HH:mm}  -  {intervalData.ToTime:HH:mm}.";

                elements.Add(rect);
            }

            // The new slots are built in a list first, then swapped in while the grid is hidden,
            // and the grid is shown only after all of them are added.
            uniformGrid.Visibility = System.Windows.Visibility.Hidden;
            uniformGrid.Children.Clear();
            foreach (var element in elements)
            {
                uniformGrid.Children.Add(element);
            }

            uniformGrid.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Replaces the menu items. A null list hides the grid holding the "..." button, while an
        /// empty list still shows it.
        /// </summary>
        public void SetMenuItems(List<Control> menuItems)
        {
            LeftClickMenu?.Items.Clear();

            if (menuItems != null)
            {
                foreach (var menuItem in menuItems)
                {
                    LeftClickMenu?.Items.Add(menuItem);
                }
                ContextGrid.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                ContextGrid.Visibility =System.Windows.Visibility.Hidden;
            }
        }

        /// <summary>
        /// Left button pressed: the slot takes ActiveStatus in the light shade, raising OnChanged
        /// only if its status differed. Right button: the same with DefaultStatus. No button: only
        /// a light ActiveStatus preview, with no status change. MouseMove also runs this, so
        /// dragging with a button held paints every slot the pointer crosses.
        /// </summary>
        void MouseProcess(object sender, MouseEventArgs e)
        {
            Border element = sender as Border;
            if (sender is Border)
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    if (element.Tag is DataContainer && ((DataContainer) element.Tag).SelectedStatus != ActiveStatus)
                    {
                        ((DataContainer) element.Tag).SelectedStatus = ActiveStatus;
                        element.Background = GetColor(ActiveStatus, true);
                        OnChangedRoutine();
                    }
                    else if (element.Tag is DataContainer && ((DataContainer)element.Tag).SelectedStatus == ActiveStatus)
                    {
                        ((DataContainer)element.Tag).SelectedStatus = ActiveStatus;
                        element.Background = GetColor(ActiveStatus, true);
                    }
                }
                else if (e.RightButton == MouseButtonState.Pressed)
                {
                    if (element.Tag is DataContainer && 
                        ((DataContainer) element.Tag).SelectedStatus == DefaultStatus)
                    {
                        ((DataContainer) element.Tag).SelectedStatus = DefaultStatus;
                        element.Background = GetColor(DefaultStatus, true);
                    }
                    else if (element.Tag is DataContainer &&
                             ((DataContainer)element.Tag).SelectedStatus != DefaultStatus)
                    {
                        ((DataContainer)element.Tag).SelectedStatus = DefaultStatus;
                        element.Background = GetColor(DefaultStatus, true);
                        OnChangedRoutine();
                    }
                }
                else
                {
                    if (element.Tag is DataContainer)
                    {
                        element.Background = GetColor(ActiveStatus, true);
                    }
                }
            }
        }

        private void rect_MouseLeave(object sender, MouseEventArgs e)
        {
            Border rect = sender as Border;
            if (rect?.Tag is DataContainer)
            {
                // Ends the hover or painting shade by restoring the full colour of the stored
                // status.
                rect.Background = GetColor(((DataContainer)rect.Tag).SelectedStatus);
            }
                
        }

        private void rect_MouseMove(object sender, MouseEventArgs e)
        {
            MouseProcess(sender, e);
        }

        private void rect_MouseRightButtonDown(object sender ,MouseButtonEventArgs e)
        {
            MouseProcess(sender, e);
        }

        private void rect_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MouseProcess(sender, e);
        }


        #region Deconstructor And Dispose

        ~GuardScheduler()
        {
            Dispose();
        }


        /// <summary>
        /// Drops all OnChanged subscribers. Handlers on the slot Borders stay attached.
        /// </summary>
        public void Dispose()
        {
            try
            { OnChanged = null; }
            catch (Exception ex)
            {
                ex.Handle("dfidfkdfkdf");
            }
        }

        #endregion

        /// <summary>
        /// Opens the menu on a left click, placed against the whole control; the ContextMenu on the
        /// Button opens on its own only for a right click.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            LeftClickMenu.PlacementTarget = this;
            LeftClickMenu.IsOpen = true;
        }
    }
}
