/*
 * Draws a time-range bar: Init sets the full span [minTime, maxTime], SetProgress stores a
 * highlighted sub-range, and UpdatePos turns that sub-range into PosRect's left margin and width
 * as fractions of the control's width. UpdatePos runs again on Loaded, SizeChanged and
 * SourceUpdated, so the bar follows layout changes without new data. While the mouse is over the
 * grid, a pointer rectangle and a text label follow the cursor and show the time under it,
 * formatted with DateTimeFormat. Init must come before SetProgress; otherwise both span ends stay
 * default, maxTime > minTime fails, and the bar stays at width 0.
 */
#region

using System;
using System.Windows.Controls;
using System.Windows.Media;

#endregion

namespace Gardalor.GUI
    {
    /// <summary>
    ///     Логика взаимодействия для TimeProgress.xaml
    /// </summary>
    public partial class TimeProgress : UserControl
        {
        /// <summary>
        /// Full span mapped onto the control's width, from the left edge (minTime) to the right
        /// edge (maxTime).
        /// </summary>
        private DateTime minTime;
        private DateTime maxTime;

        /// <summary>
        /// Highlighted sub-range; Init sets both ends to minTime, which UpdatePos treats as an
        /// empty bar.
        /// </summary>
        private DateTime prMinTime;
        private DateTime prMaxTime;

        /// <summary>
        /// Inserted as the custom format spec inside "{0:...}" in Grid_MouseMove, so it is applied
        /// to the DateTime under the cursor.
        /// </summary>
        public string DateTimeFormat { get; set; } = @"dd.MM.yyyy HH:mm:ss";

        public Brush FillBrush
            {
            get => PosRect.Fill;
            set => PosRect.Fill = value;
            }

        /// <summary>
        /// The hover label gets the same brush as the track, so its text sits on the bar's
        /// background.
        /// </summary>
        public Brush BackgroundFillBrush
            {
            get => BackgroundRect.Fill;
            set
                {
                BackgroundRect.Fill = value;
                MouseTxt.Background = value;
                }
            }

        public Brush PointerFillBrush
            {
            get => MouseRect.Fill;
            set => MouseRect.Fill = value;
            }


        public TimeProgress()
            {
            InitializeComponent();
            }



        /// <summary>
        /// Does not call UpdatePos, so the bar keeps its old look until SetProgress or a layout
        /// event.
        /// </summary>
        public void Init(DateTime minTime, DateTime maxTime)
            {
            this.minTime = minTime;
            prMinTime = minTime;
            prMaxTime = minTime;

            this.maxTime = maxTime;
            }


        /// <summary>
        /// Only the width is zeroed; the stored sub-range stays, so the next UpdatePos (for example
        /// on resize) redraws the old bar.
        /// </summary>
        public void ClearProgress()
            {
            PosRect.Width = 0;
            }

        public void SetProgress(DateTime prMinTime, DateTime prMaxTime)
            {
            this.prMinTime = prMinTime;
            this.prMaxTime = prMaxTime;

            UpdatePos();
            }


        private void Grid_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
            {
            MouseRect.Visibility = System.Windows.Visibility.Hidden;
            MouseTxt.Visibility = System.Windows.Visibility.Hidden;
            }


        private void Grid_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
            {
            MouseRect.Visibility = System.Windows.Visibility.Visible;
            MouseTxt.Visibility = System.Windows.Visibility.Visible;
            }

        private void Grid_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
            {
            var point = e.GetPosition(MainGrid);

            MouseRect.Margin = new System.Windows.Thickness(point.X, 0, 0, 0);

            // Cursor position as a fraction of grid width, clamped to 0..1; e.g. X = 50 on a
            // 200-wide grid gives 0.25, and a 4-hour span then shows minTime + 60 minutes.
            double val = point.X/MainGrid.ActualWidth;

            if (val < 0)
                val = 0;
            if (val > 1)
                val = 1;

            string txt = string.Format(@"{0:" + DateTimeFormat + @"}", minTime.AddMinutes(((maxTime - minTime).TotalMinutes)*val));
            if (MouseTxt.Text != txt)
                MouseTxt.Text = txt;

            // The label sits 2 px right of the pointer, but flips to end at the pointer when it
            // would run past the right edge; e.g. grid 300, label 80, X 250: 332 ≥ 300, so margin
            // = 170.
            if (point.X + 2 + MouseTxt.ActualWidth < MainGrid.ActualWidth)
                {
                var thikness = new System.Windows.Thickness(point.X + 2, 0, 0, 0);
                if (MouseTxt.Margin != thikness)
                    MouseTxt.Margin = thikness;
                }
            else
                {
                var thikness = new System.Windows.Thickness(point.X - MouseTxt.ActualWidth, 0, 0, 0);
                if (MouseTxt.Margin != thikness)
                    MouseTxt.Margin = thikness;
                }
            }
        


        private void UpdatePos()
            {
            // Layout events can arrive before the named elements exist.
            if (PosRect == null)
                return;

            // Empty range at minTime, the state Init leaves, draws nothing.
            if (prMaxTime == prMinTime && prMinTime == minTime)
                {
                PosRect.Width = 0;
                return;
                }

            // Needs a positive span and a non-reversed range; both ends are then clamped into
            // [minTime, maxTime].
            if (maxTime > minTime && prMaxTime >= prMinTime)
                {
                if (prMinTime > maxTime)
                    prMinTime = maxTime;

                if (prMinTime < minTime)
                    prMinTime = minTime;

                if (prMaxTime > maxTime)
                    prMaxTime = maxTime;

                if (prMaxTime < minTime)
                    prMaxTime = minTime;

                if (PosRect.HorizontalAlignment != System.Windows.HorizontalAlignment.Left)
                    PosRect.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;

                if (prMinTime >= minTime)
                    {
                    // Uses the UserControl's ActualWidth; e.g. width 300, span 10 min, range 2–4
                    // min gives margin 60 and width 60. The 1 px minimum keeps a zero-length range
                    // visible.
                    PosRect.Width = ActualWidth*(prMaxTime - prMinTime).TotalSeconds/(maxTime - minTime).TotalSeconds;
                    PosRect.Margin = new System.Windows.Thickness(ActualWidth*(prMinTime - minTime).TotalSeconds/(maxTime - minTime).TotalSeconds, 0, 0, 0);

                    if (PosRect.Width < 1)
                        PosRect.Width = 1;
                    }
                else
                    PosRect.Width = 0;
                }
            else
                PosRect.Width = 0;
            }

        private void UserControl_SourceUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
            {
            UpdatePos();
            }

        /// <summary>
        /// Margin and width are absolute pixels, so they must be recomputed whenever the size
        /// changes.
        /// </summary>
        private void UserControl_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
            {
            UpdatePos();
            }

        private void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
            {
            UpdatePos();
            }
        }
    }
