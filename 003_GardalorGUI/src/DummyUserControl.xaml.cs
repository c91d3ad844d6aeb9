/*
 * A user control that holds a wrapped element together with bindable width, height and stretch
 * values. Each setter raises PropertyChanged only when the value actually changes. DummyGetView
 * returns the control itself as the view.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Gardalor.GUI
{
    /// <summary>
    /// Interaction logic for DummyUserControl.xaml
    /// </summary>
    internal partial class DummyUserControl : UserControl, INotifyPropertyChanged, IDummyControl
    {
        private double _dummyWidth;
        private double _dummyHeight;
        private Stretch _dummyStretch;
        private UIElement _originalControl;

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot cause a null call.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        public double DummyWidth
        {
            get { return _dummyWidth; }
            set
            {
                // Because NaN is never equal to itself, assigning NaN when the value is already
                // NaN still raises the change notification every time.
                if (value != _dummyWidth)
                {
                    _dummyWidth = value;
                    OnPropertyChanged("DummyWidth");
                }
            }
        }

        public double DummyHeight
        {
            get { return _dummyHeight; }
            set
            {
                if (value != _dummyHeight)
                {
                    _dummyHeight = value;
                    OnPropertyChanged("DummyHeight");
                }
            }
        }

        public Stretch DummyStretch
        {
            get { return _dummyStretch; }
            set
            {
                if (value != _dummyStretch)
                {
                    _dummyStretch = value;
                    OnPropertyChanged("DummyStretch");
                }
            }
        }

        public UIElement OriginalControl
        {
            get { return _originalControl; }
            set
            {
                // The check compares references, so assigning the same instance again, or null
                // when already null, raises nothing.
                if (ReferenceEquals(value, _originalControl)) return;
                _originalControl = value;
                OnPropertyChanged("OriginalControl");
            }
        }

        public DummyUserControl(UIElement originalControl)
        {
            // The original control is set before InitializeComponent, and the size and stretch
            // defaults are set after it.
            this.OriginalControl = originalControl;
            InitializeComponent();
            // NaN differs from the initial 0, so both assignments store NaN and raise
            // PropertyChanged.
            DummyWidth = double.NaN;
            DummyHeight = double.NaN;
            DummyStretch = Stretch.Uniform;
        }

        public UIElement DummyGetView()
        {
            return this;
        }
    }
}
