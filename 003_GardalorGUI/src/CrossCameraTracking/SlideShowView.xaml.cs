/*
 * Slide show control that reports, through CanHideButtons and PropertyChanged, when its buttons
 * may be hidden. A one-second DispatcherTimer starts on Loaded and sets the flag after a few
 * ticks. Dispose stops the timer and drops Closed subscribers, and TryClose never refuses.
 */
namespace Gardalor.GUI.CrossCameraTracking
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;

    using GUISDK;

    /// <summary>
    /// Логика взаимодействия для SlideShowView.xaml
    /// </summary>
    public partial class SlideShowView : UserControl, INotifyPropertyChanged, ICloseableContent
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
        
        public event Action Closed;
        private bool _canHideButtons;

        private readonly DispatcherTimer _timer;
        /// <summary>
        /// Counts ticks over the view's whole life and is never reset.
        /// </summary>
        private int _countTicks;

        public bool CanHideButtons
        {
            get { return _canHideButtons; }
            private set
            {
                if (_canHideButtons == value)
                    return;
                _canHideButtons = value;
                OnPropertyChanged("CanHideButtons");
            }
        } 

        internal FrameworkElement SlideShowStartButton
        {
            get { return StartSlideShowButton; }
        } 

        public SlideShowView()
        {
            InitializeComponent();
            // The timer ticks every second on the dispatcher of the thread that builds the view,
            // and runs only once OnLoaded starts it.
            _timer = new DispatcherTimer(new TimeSpan(0, 0, 1), Gardalor.SDKCommon.DefaultPluginDispatcherPriority, OnTimerTick, Dispatcher.CurrentDispatcher);
            Loaded += OnLoaded;
        }

        public void Dispose()
        {
            Closed = null;
            _timer.Stop();
        }

        public bool TryClose()
        {
            return true;
        }

        private void OnLoaded(object sender, System.Windows.RoutedEventArgs routedEventArgs)
        {
            _timer.Start();
        }

        private void OnTimerTick(object sender, EventArgs eventArgs)
        {
            _countTicks++;
            // Ticks 1 to 3 return early. The 4th tick, about four seconds after Loaded, stops the
            // timer and sets the flag. A later Loaded restarts the timer, but the next tick is
            // already past 3 and stops it again.
            if (_countTicks <= 3)
                return;
            _timer.Stop();
            CanHideButtons = true;
        }
    }
}
