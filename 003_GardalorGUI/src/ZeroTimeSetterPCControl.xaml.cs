/*
 * Modal dialog for choosing a start time and a reset period. Both values live in a TimeContext set
 * as the DataContext. Callers set them with SetTime and SetPeriod, show the dialog, and after OK
 * sets DialogResult to true, read them back with GetTime and GetPeriod. The period combo box lists
 * one name per CntResetPeriodType value, and its index is cast to and from that enum.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Gardalor.Analysis.TrackerNS;

namespace Gardalor.GUI
{
    /// <summary>
    /// Interaction logic for ZeroTimeSetterPCControl.xaml
    /// </summary>
    public partial class ZeroTimeSetterPCControl : Window
    {
        public ZeroTimeSetterPCControl()
        {
            InitializeComponent();
            DataContext = new TimeContext();
            // Names are added in Enum.GetValues order, which is sorted by value, so index i
            // matches type i only while the enum values run 0, 1, 2 and so on without gaps.
            foreach (CntResetPeriodType i in Enum.GetValues(typeof(CntResetPeriodType)))
            {
                var cntResetPeriod = new CntResetPeriod(i);
                cbPeriod.Items.Add(cntResetPeriod.Name);
            }
        }

        private bool _isActivatedOnce;

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            if (!_isActivatedOnce)
            {
                // On first activation only, the window moves so the mouse pointer sits at its
                // centre; a pointer 50 pixels in on a 300-wide window moves Left by 50 − 150 =
                // −100. Focus goes to the time picker on every activation.
                Point pt = Mouse.GetPosition(this);
                Left += pt.X - Width / 2;
                Top += pt.Y - Height / 2;
                _isActivatedOnce = true;
            }
            TimePicker.Focus();
        }

        public void SetTime(DateTime time)
        {
            ((TimeContext)DataContext).StartTime = time;
        }

        public DateTime GetTime()
        {
            return ((TimeContext)DataContext).StartTime;
        }

        public void SetPeriod(CntResetPeriod period)
        {
            ((TimeContext)DataContext).Period = period;
            // period must not be null, since its RPType is read.
            int i = (int) period.RPType;
            cbPeriod.SelectedIndex = i;
        }

        public CntResetPeriod GetPeriod()
        {
            return ((TimeContext)DataContext).Period;
        }

        public class TimeContext : INotifyPropertyChanged
        {
            private DateTime _time;
            private CntResetPeriod _period;
            public DateTime StartTime
            {
                get { return _time; }
                set
                {
                    // Truncates to whole minutes, so 10:15:42.7 is stored as 10:15:00; the result
                    // has DateTimeKind Unspecified.
                    _time = new DateTime(value.Ticks / TimeSpan.FromMinutes(1).Ticks * TimeSpan.FromMinutes(1).Ticks);
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("StartTime"));
                }
            }
            /// <summary>
            /// Period raises no change notification, so SetPeriod selects the combo box entry
            /// itself.
            /// </summary>
            public CntResetPeriod Period
            {
                get { return _period; }
                set
                {
                    _period = value;
                }
            }

            public event PropertyChangedEventHandler PropertyChanged;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// Replaces Period with a new CntResetPeriod for the selected type; a cleared selection
        /// (index −1) leaves Period unchanged.
        /// </summary>
        private void CbPeriod_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbPeriod.SelectedIndex >= 0)
            {
                var type = (CntResetPeriodType) cbPeriod.SelectedIndex;
                var period = new CntResetPeriod(type);
                ((TimeContext) DataContext).Period = period;
            }
        }
    }
}
