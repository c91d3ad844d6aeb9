/*
 * Draws a vertical sound-level meter on DrawingCanvas: a grey background bar, a coloured level bar
 * rising from the bottom, and a small arrow marking the detection threshold. Heights use a log10(x
 * + 1) scale relative to SoundDetectorData.MaxValue. The first ProcessNoiseData call builds the
 * shapes through InitRectangles and shows ImgIcon. Later calls only move and recolour those same
 * shapes, so InitRectangles must run before any update touches the shape fields.
 */
using Gardalor.RealTimeFrameProviding;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Gardalor.GUI
{
    public partial class SoundVolumeLevelVert : UserControl
    {
        /// <summary>
        /// Level-bar colours: red once the level exceeds the threshold, the orange-red normal brush
        /// otherwise. The grey brushes are for the background and the threshold arrow.
        /// </summary>
        private readonly SolidColorBrush _alarmBrush = Brushes.Red;
        private readonly SolidColorBrush _normalBrush = new SolidColorBrush(Color.FromArgb(255, 230, 80, 45));
        private readonly SolidColorBrush _barBgBrush = Brushes.Gainsboro;
        private readonly SolidColorBrush _barDetBrush = Brushes.Gray;

        private bool _isRectInit;

        private Rectangle _bgRect;
        private Rectangle _levelRect;
        private Line _tickLine1;
        private Line _tickLine2;
        private Line _tickLine3;

        /// <summary>
        /// Canvas size is read once in the constructor; later size changes of DrawingCanvas are not
        /// picked up.
        /// </summary>
        private double W;
        private double H;
        /// <summary>
        /// LineWidth is the fraction of W the threshold arrow reaches across. StrokeThickness is
        /// both the arrow's line width and half the height of its base.
        /// </summary>
        private const double LineWidth = 0.7;
        private const double StrokeThickness = 2.0;

        public SoundVolumeLevelVert()
        {
            InitializeComponent();

            _isRectInit = false;

            W = DrawingCanvas.Width;
            H = DrawingCanvas.Height;
        }

        internal void ProcessNoiseData(SoundDetectorData data)
        {
            if (!_isRectInit)
            {
                InitRectangles(data);

                ImgIcon.Visibility = Visibility.Visible;

                _isRectInit = true;
            }

            var brush = _normalBrush;
            // Strictly greater, so a level equal to DetectLevel keeps the normal colour.
            if (data.Level > data.DetectLevel)
            {
                brush = _alarmBrush;
            }

            // вычисляем log10(x+1), для того чтобы не иметь дело с -infinity при x=0
            var logMax = Math.Log10(SoundDetectorData.MaxValue + 1.0);

            // высота полосы уровня шума
            var levelBarLogHeight = Math.Log10(data.Level + 1.0) / logMax * H;

            // Height is log10(Level + 1) / log10(MaxValue + 1) of H. With H = 90 and MaxValue + 1
            // = 1000, Level 9 gives 1/3 × 90 = 30; Level 0 gives 0, and Level = MaxValue fills H.
            // The top margin H − height anchors the bar to the bottom edge.
            _levelRect.Fill = brush;
            _levelRect.Height = levelBarLogHeight;
            _levelRect.Margin = new Thickness(0, H - levelBarLogHeight, 0, 0);

            // позиция полосы SPL порога
            var splLogLevel = Math.Log10(data.DetectLevel + 1.0)/logMax * H;

            // Canvas Y grows downward, hence H minus each height. _tickLine1 and _tickLine2 run
            // from points StrokeThickness below and above the threshold on the left edge to a tip
            // at (LineWidth × W, H − splLogLevel), and _tickLine3 closes the left side, giving a
            // right-pointing triangle.
            _tickLine1.Y1 = H - (splLogLevel - StrokeThickness);
            _tickLine1.Y2 = H - splLogLevel;

            _tickLine2.Y1 = H - (splLogLevel + StrokeThickness);
            _tickLine2.Y2 = H - splLogLevel;

            _tickLine3.Y1 = H - (splLogLevel - StrokeThickness);
            _tickLine3.Y2 = H - (splLogLevel + StrokeThickness);
        }

        /// <summary>
        /// Creates the shapes once, in drawing order: the background first so it sits underneath,
        /// then the level bar, then the threshold lines on top. Initial sizes use the same formulas
        /// as ProcessNoiseData, so the first frame matches what an update would draw.
        /// </summary>
        private void InitRectangles(SoundDetectorData data)
        {
            _bgRect = new Rectangle
            {
                Fill = _barBgBrush,
                Width = W,
                Height = H,
                RadiusX = 2,
                RadiusY = 2
            };
            Canvas.SetLeft(_bgRect, 0);
            Canvas.SetTop(_bgRect, 0);
            DrawingCanvas.Children.Add(_bgRect);


            var brush = _normalBrush;
            if (data.Level > data.DetectLevel)
            {
                brush = _alarmBrush;
            }

            // вычисляем log10(x+1), для того чтобы не иметь дело с -infinity при x=0
            var logMax = Math.Log10(SoundDetectorData.MaxValue + 1.0);
            // высота полосы уровня шума
            var levelBarLogHeight = Math.Log10(data.Level + 1.0) / logMax * H;
            
            _levelRect = new Rectangle
            {
                Fill = brush,
                Width = W,
                Height = levelBarLogHeight,
                RadiusX = 2,
                RadiusY = 2,
                Margin = new Thickness(0, H - levelBarLogHeight, 0, 0)
            };

            // Both bars sit at the canvas origin; the level bar's vertical position comes from its
            // top margin, not from Canvas.SetTop.
            Canvas.SetLeft(_levelRect, 0);
            Canvas.SetTop(_levelRect, 0);
            DrawingCanvas.Children.Add(_levelRect);


            // позиция полосы SPL порога
            var splLogLevel = Math.Log10(data.DetectLevel + 1.0) / logMax * H;

            _tickLine1 = new Line()
            {
                Stroke = _barDetBrush,
                StrokeThickness = StrokeThickness,

                Y1 = H - (splLogLevel - StrokeThickness),
                Y2 = H - splLogLevel,
                X1 = 0,
                X2 = LineWidth * W
            };

            _tickLine2 = new Line()
            {
                Stroke = _barDetBrush,
                StrokeThickness = StrokeThickness,

                Y1 = H - (splLogLevel + StrokeThickness),
                Y2 = H - splLogLevel,
                X1 = 0,
                X2 = LineWidth * W
            };

            // Vertical base of the arrow at x = 0, spanning 2 × StrokeThickness around the
            // threshold height.
            _tickLine3 = new Line()
            {
                Stroke = _barDetBrush,
                StrokeThickness = StrokeThickness,

                Y1 = H - (splLogLevel - StrokeThickness),
                Y2 = H - (splLogLevel + StrokeThickness),
                X1 = 0,
                X2 = 0
            };

            DrawingCanvas.Children.Add(_tickLine1);
            DrawingCanvas.Children.Add(_tickLine2);
            DrawingCanvas.Children.Add(_tickLine3);
        }
    }
}
