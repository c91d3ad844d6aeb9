using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using Point = System.Windows.Point;

namespace Gardalor.Analysis.TrackerNS
{
    /// <summary>
    /// One alert of a channel: a line or a zone (points as fractions of the frame), the side of
    /// the line that counts, the object size limits and the people-counting options.
    /// </summary>
    public class AlertSettings : INotifyPropertyChanged
    {
        private AlertType _alertType;
        private Direction _direction = Direction.Normal;
        private List<Point> _points;
        private RectangleF _minSize = new RectangleF(0.45f, 0.45f, 0.1f, 0.1f);
        private RectangleF _maxSize = new RectangleF(0.25f, 0.25f, 0.5f, 0.5f);
        private PeopleCountingVariant _pcVariant = PeopleCountingVariant.STANDART;
        private PeopleCountingMethod _pcMethod = PeopleCountingMethod.Tracking;
        private bool _isFirstDirectionEnter = true;
        private double _objWidth = 0.2;
        private double _objHeight = 0.2;
        private string _pathToSavedPcData;

        public AlertSettings()
            : this(AlertType.Line)
        {
        }

        public AlertSettings(AlertType type)
        {
            _alertType = type;
            _points = IsZoneAlert
                ? new List<Point> { new Point(0.25, 0.25), new Point(0.75, 0.25), new Point(0.75, 0.75), new Point(0.25, 0.75) }
                : new List<Point> { new Point(0.2, 0.5), new Point(0.8, 0.5) };
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public AlertType AlertType
        {
            get { return _alertType; }
            set { _alertType = value; OnPropertyChanged("AlertType"); }
        }

        public bool IsZoneAlert
        {
            get { return _alertType == AlertType.Zone || _alertType == AlertType.Polygon; }
        }

        /// <summary>
        /// A zone may switch between a rectangle and a polygon; a line stays a line.
        /// </summary>
        public bool IsAlertTypeMayBeChanged
        {
            get { return IsZoneAlert; }
        }

        public Direction Direction
        {
            get { return _direction; }
            set { _direction = value; OnPropertyChanged("Direction"); }
        }

        public List<Point> Points
        {
            get { return _points; }
            set { _points = value; OnPropertyChanged("Points"); }
        }

        public RectangleF MinSize
        {
            get { return _minSize; }
            set { _minSize = value; OnPropertyChanged("MinSize"); }
        }

        public RectangleF MaxSize
        {
            get { return _maxSize; }
            set { _maxSize = value; OnPropertyChanged("MaxSize"); }
        }

        public PeopleCountingVariant PCVariant
        {
            get { return _pcVariant; }
            set { _pcVariant = value; OnPropertyChanged("PCVariant"); }
        }

        public PeopleCountingMethod PCMethod
        {
            get { return _pcMethod; }
            set { _pcMethod = value; OnPropertyChanged("PCMethod"); OnPropertyChanged("UseOpticalFlow"); }
        }

        public bool UseOpticalFlow
        {
            get { return _pcMethod == PeopleCountingMethod.OpticalFlow; }
        }

        /// <summary>
        /// Whether crossing the line to its first side means entering.
        /// </summary>
        public bool IsFirstDirectionEnter_PeopleCounting
        {
            get { return _isFirstDirectionEnter; }
            set
            {
                _isFirstDirectionEnter = value;
                OnPropertyChanged("IsFirstDirectionEnter_PeopleCounting");
                OnPropertyChanged("Direction_PeopleCounting");
            }
        }

        public Direction Direction_PeopleCounting
        {
            get { return _isFirstDirectionEnter ? Direction.Entrance : Direction.Exit; }
        }

        /// <summary>
        /// Width of a counted object as a fraction of the frame width.
        /// </summary>
        public double ObjWidth_PC
        {
            get { return _objWidth; }
            set { _objWidth = value; OnPropertyChanged("ObjWidth_PC"); }
        }

        /// <summary>
        /// Height of a counted object as a fraction of the frame height.
        /// </summary>
        public double ObjHeight_PC
        {
            get { return _objHeight; }
            set { _objHeight = value; OnPropertyChanged("ObjHeight_PC"); }
        }

        public string PathToSavedPCData
        {
            get { return _pathToSavedPcData; }
            set { _pathToSavedPcData = value; OnPropertyChanged("PathToSavedPCData"); }
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
