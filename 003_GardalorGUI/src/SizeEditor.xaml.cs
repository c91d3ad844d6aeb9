/*
 * Lets the user draw one rectangular zone over a live video frame and stores it as fractions of
 * the frame size. Incoming frames are copied into a bitmap shown at 640×480, with a canvas on top
 * whose red Border children are the zone. Setting Zone normalizes the value and draws it. A
 * left-button press clears the borders and starts a temporary rectangle, mouse moves resize it,
 * and release replaces it with a permanent border. SaveChanges reads the first border back into
 * _zone, either on OK or when the user agrees to save while closing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Gardalor.Common;
using Localization;
using Brushes = System.Windows.Media.Brushes;

namespace Gardalor.GUI
{
    /// <summary>
    /// Логика взаимодействия для SizeEditor.xaml
    /// </summary>
    public partial class SizeEditor : Window
    {
        /// <summary>
        /// Zone in fractions of the frame, 0 to 1 on each axis. When the far edge reaches or passes
        /// 1, the getter shifts the rectangle left or up so that edge sits at exactly 1, and writes
        /// the shifted value back to _zone; for example X 0.9 with Width 0.2 becomes X 0.8.
        /// </summary>
        public RectangleF Zone
        {
            get
            {
                RectangleF zone = _zone;
                if (zone.X + zone.Width >= 1)
                    zone.X -= zone.X + zone.Width - 1;
                if (zone.Y + zone.Height >= 1)
                    zone.Y -= zone.Y + zone.Height - 1;
                _zone = zone;
                return zone;
            }
            set
            {
                RectangleF zone = value;
                if (zone.X + zone.Width >= 1)
                    zone.X -= zone.X + zone.Width - 1;
                if (zone.Y + zone.Height >= 1)
                    zone.Y -= zone.Y + zone.Height - 1;
                _zone = zone;
                int width = 640;
                int height = 480;
                // The setter applies the same shift, then builds a 640×480 Bgr24 bitmap at 96 dpi
                // and sizes the image and canvas to match, so DrawZones and SaveChanges convert
                // between fractions and pixels using 640 and 480.
                _wBmp = new WriteableBitmap(width, height, 96, 96, PixelFormats.Bgr24, null);
                frameRender3.Width = width;
                frameRender3.Height = height;
                frameRender3.Source = _wBmp;
                canvas.Width = width;
                canvas.Height = height;
                DrawZones(width, height);
            }
        }
        /// <summary>
        /// Smallest width and height in pixels for a drawn border; SaveChanges also enlarges a
        /// saved zone to at least this size.
        /// </summary>
        private const int MinBorderSize = 4;
        private WriteableBitmap _wBmp;
        /// <summary>
        /// Rectangle shown while dragging; it is non-null only between a press inside the canvas
        /// and the next release.
        /// </summary>
        private Border _tempBorder;
        /// <summary>
        /// Start corner of the rectangle being drawn, in canvas pixels; it is set on press and read
        /// on move and on release.
        /// </summary>
        private Element current = new Element();

        public SizeEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Last normalized or saved zone; while it equals RectangleF.Empty, DrawZones draws
        /// nothing.
        /// </summary>
        private RectangleF _zone = RectangleF.Empty;

        /// <summary>
        /// Copies one frame in Bgr24 layout, with the given stride, into the displayed bitmap. The
        /// bitmap is recreated only for the first frame or when the frame size changes. The image
        /// and canvas stay 640×480 whatever the frame size, and the zone is redrawn on the resized
        /// canvas.
        /// </summary>
        public void OnNewFrameCame(int width, int height, int offset, int stride, byte[] pixels, int bpp)
        {
            if (_wBmp == null || _wBmp.Width != width || _wBmp.Height != height)
            {
                _wBmp = new WriteableBitmap(width, height, 96, 96, PixelFormats.Bgr24, null);
                frameRender3.Width = 640;
                frameRender3.Height = 480;
                frameRender3.Source = _wBmp;
                canvas.Width = 640;
                canvas.Height = 480;
                DrawZones(640, 480);
            }
            // The whole frame is written at the origin, so pixels must hold at least height rows
            // of stride bytes.
            _wBmp.WritePixels(new System.Windows.Int32Rect(0, 0, width, height), pixels, stride, 0);
        }

        /// <summary>
        /// Replaces every Border on the canvas with a single border for _zone, scaling the
        /// fractions by the given pixel size; zone 0.4, 0.4, 0.2, 0.2 on 640×480 gives a border at
        /// 256, 192 measuring 128×96. Other canvas children, such as the frame image, are left in
        /// place.
        /// </summary>
        private void DrawZones(int width, int height)
        {
            // Borders are collected first and removed afterwards, because removing while indexing
            // forward would shift the later children and skip some.
            List<Border> childrenToDelete = new List<Border>();
            for (int i = 0; i < canvas.Children.Count; i++)
            {
                if (canvas.Children[i] is Border)
                    childrenToDelete.Add((Border)canvas.Children[i]);
            }
            foreach (Border border in childrenToDelete)
            {
                canvas.Children.Remove(border);
            }
            if (_zone != RectangleF.Empty)
            {
                RectangleF rect = _zone;
                Border border = new Border
                                    {
                                        Width = rect.Width * width,
                                        Height = rect.Height * height,
                                        BorderThickness = new Thickness(1),
                                        BorderBrush = Brushes.Red
                                    };
                // Identity scale and translate transforms, so the bounds SaveChanges reads through
                // RenderTransform are the border's own.
                TransformGroup transform = new TransformGroup();
                transform.Children.Add(new ScaleTransform());
                transform.Children.Add(new TranslateTransform());
                border.RenderTransform = transform;
                Grid grid = new Grid();
                border.Child = grid;
                System.Windows.Shapes.Rectangle borderRect = new System.Windows.Shapes.Rectangle
                                                                 {
                                                                     Fill = Brushes.Red,
                                                                     Opacity = 0.1,
                                                                     Stroke = Brushes.Red,
                                                                     StrokeThickness = 2
                                                                 };
                grid.Children.Add(borderRect);

                Canvas.SetLeft(border, rect.Left * width);
                Canvas.SetTop(border, rect.Top * height);

                canvas.Children.Add(border);
            }
        }

        /// <summary>
        /// Starts drawing a new zone. Every existing border is removed first, so only one zone
        /// exists at a time.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            bool mouseOnTheEdge = false;
            // Walking the children backwards lets RemoveAt delete them without skipping the child
            // that follows.
            for (int i = canvas.Children.Count - 1; i >= 0; i--)
            {
                if (canvas.Children[i] is Border)
                {
                    canvas.Children.RemoveAt(i);
                }
            }
            // The press point is clamped into the canvas. If any coordinate had to be clamped, the
            // press was outside the canvas, and the method returns after clearing the borders
            // without starting a drag.
            current.X = Mouse.GetPosition(canvas).X;
            current.Y = Mouse.GetPosition(canvas).Y;

            if (current.X < 0)
            {
                current.X = 0;
                mouseOnTheEdge = true;
            }
            if (current.Y < 0)
            {
                current.Y = 0;
                mouseOnTheEdge = true;
            }
            if (current.X > canvas.ActualWidth)
            {
                current.X = canvas.ActualWidth;
                mouseOnTheEdge = true;
            }
            if (current.Y > canvas.ActualHeight)
            {
                current.Y = canvas.ActualHeight;
                mouseOnTheEdge = true;
            }
            if (mouseOnTheEdge)
                return;

            // The temporary border starts at the press point with zero size; MinWidth and
            // MinHeight keep it visible at 4×4 pixels until the mouse moves.
            _tempBorder = new Border
            {
                Width = 0,
                Height = 0,
                MinHeight = MinBorderSize,
                MinWidth = MinBorderSize,
                BorderThickness = new Thickness(1),
                BorderBrush = Brushes.Red
            };
            var grid = new Grid();
            _tempBorder.Child = grid;
            var borderRect = new System.Windows.Shapes.Rectangle
            {
                Fill = Brushes.Red,
                Opacity = 0.1,
                Stroke = Brushes.Red,
                StrokeThickness = 2
            };
            grid.Children.Add(borderRect);
            Canvas.SetTop(_tempBorder, current.Y);
            Canvas.SetLeft(_tempBorder, current.X);
            canvas.Children.Add(_tempBorder);
        }

        /// <summary>
        /// Finishes drawing. The temporary border is dropped, the release point is clamped into the
        /// canvas, and a permanent border is added between the start corner and that point.
        /// </summary>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (_tempBorder != null)
            {

                canvas.Children.Remove(_tempBorder);
                _tempBorder = null;

            }
            double x2 = Mouse.GetPosition(canvas).X;
            double y2 = Mouse.GetPosition(canvas).Y;

            if (x2 < 0)
                x2 = 0;
            if (y2 < 0)
                y2 = 0;
            if (x2 > canvas.ActualWidth)
                x2 = canvas.ActualWidth;
            if (y2 > canvas.ActualHeight)
                y2 = canvas.ActualHeight;
            double Width = Math.Abs(x2 - current.X);
            double Height = Math.Abs(y2 - current.Y);
            var border = new Border
            {
                Width = Width,
                Height = Height,
                MinHeight = MinBorderSize,
                MinWidth = MinBorderSize,
                BorderThickness = new Thickness(1),
                BorderBrush = Brushes.Red
            };
            TransformGroup transform = new TransformGroup();
            transform.Children.Add(new ScaleTransform());
            transform.Children.Add(new TranslateTransform());
            border.RenderTransform = transform;
            Grid grid = new Grid();
            border.Child = grid;
            System.Windows.Shapes.Rectangle borderRect = new System.Windows.Shapes.Rectangle
            {
                Fill = Brushes.Red,
                Opacity = 0.1,
                Stroke = Brushes.Red,
                StrokeThickness = 2
            };
            grid.Children.Add(borderRect);
            // Left and top come from the smaller coordinate so that dragging up or left also
            // works; a press at 100, 50 and a release at 40, 120 give a border at 40, 50 measuring
            // 60×70.
            if (x2 >= current.X)
            {
                Canvas.SetLeft(border, current.X);
                border.Width = Math.Abs(x2 - current.X);
            }
            else
            {
                Canvas.SetLeft(border, x2);
                border.Width = Math.Abs(x2 - current.X);
            }
            if (y2 >= current.Y)
            {
                Canvas.SetTop(border, current.Y);
                border.Height = Math.Abs(y2 - current.Y);
            }
            else
            {
                Canvas.SetTop(border, y2);
                border.Height = Math.Abs(y2 - current.Y);
            }

            canvas.Children.Add(border);
            current.InputElement = null;
        }

        /// <summary>
        /// While the left button is held and a drag is active, resizes the temporary border from
        /// the start corner to the pointer. When dragging left or up, its left or top edge moves to
        /// the pointer instead. Unlike on release, the pointer is not clamped here.
        /// </summary>
        private void CanvasMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (_tempBorder != null)
                {
                    double x2 = Mouse.GetPosition(sender as Canvas).X;
                    double y2 = Mouse.GetPosition(sender as Canvas).Y;
                    if (x2 >= current.X)
                    {
                        Canvas.SetLeft(_tempBorder, current.X);
                        _tempBorder.Width = Math.Abs(Mouse.GetPosition(sender as Canvas).X - current.X);

                    }
                    else
                    {
                        Canvas.SetLeft(_tempBorder, x2);
                        _tempBorder.Width = Math.Abs(Mouse.GetPosition(sender as Canvas).X - current.X);
                    }
                    if (y2 >= current.Y)
                    {
                        Canvas.SetTop(_tempBorder, current.Y);
                        _tempBorder.Height = Math.Abs(Mouse.GetPosition(sender as Canvas).Y - current.Y);
                    }
                    else
                    {
                        Canvas.SetTop(_tempBorder, y2);
                        _tempBorder.Height = Math.Abs(Mouse.GetPosition(sender as Canvas).Y - current.Y);
                    }
                }
            }
        }

        /// <summary>
        /// DialogResult is set to true before closing so WindowClosing skips its save prompt.
        /// SaveChanges stores the drawn zone in _zone for callers that read Zone.
        /// </summary>
        private void BtnSubmitClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            SaveChanges();
            Close();
        }

        /// <summary>
        /// Setting false does not skip WindowClosing's prompt, because that handler returns early
        /// only when DialogResult is true.
        /// </summary>
        private void BtnSubmitCancelClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// Turns the first Border on the canvas into _zone as fractions of the canvas Width and
        /// Height, after clipping it to the canvas and enforcing MinBorderSize. If there is no
        /// border, or every conversion throws, _zone falls back to 0.4, 0.4, 0.2, 0.2.
        /// </summary>
        private void SaveChanges()
        {
            List<Border> borders = new List<Border>();
            for (int i = 0; i < canvas.Children.Count; i++)
            {
                if (canvas.Children[i] is Border)
                    borders.Add((Border)canvas.Children[i]);
            }
            _zone = RectangleF.Empty;
            foreach (Border border in borders)
            {
                Rect rect = new Rect(Canvas.GetLeft(border), Canvas.GetTop(border), border.Width, border.Height);
                Rect actualRect = border.RenderTransform.TransformBounds(rect);
                RectangleF drawingRect = new RectangleF((float)actualRect.X, (float)actualRect.Y,
                                                        (float)actualRect.Width, (float)actualRect.Height);

                double left;
                double top;
                double width;
                double height;
                // Each axis is clipped on one side only. A negative start is moved to 0 and
                // shortens the size by the same amount; otherwise any overhang past the canvas
                // edge is cut off. A border at -20 with width 100 becomes left 0, width 80.
                if (drawingRect.X < 0)
                {
                    left = 0;
                    width = drawingRect.Width + drawingRect.X;
                }
                else if (drawingRect.Right > canvas.Width)
                {
                    left = drawingRect.X;
                    width = drawingRect.Width - (drawingRect.Right - canvas.Width);
                }
                else
                {
                    left = drawingRect.X;
                    width = drawingRect.Width;
                }

                if (drawingRect.Y < 0)
                {
                    top = 0;
                    height = drawingRect.Height + drawingRect.Y;
                }
                else if (drawingRect.Bottom > canvas.Height)
                {
                    top = drawingRect.Y;
                    height = drawingRect.Height - (drawingRect.Bottom - canvas.Height);
                }
                else
                {
                    top = drawingRect.Y;
                    height = drawingRect.Height;
                }

                // The minimum size is enforced after clipping, so even a tiny border saves as at
                // least 4 pixels, which is 4/640 = 0.00625 of the width.
                if (width < border.MinWidth)
                    width = border.MinWidth;
                if (height < border.MinHeight)
                    height = border.MinHeight;
                try
                {
                    _zone = new RectangleF((float)(left / canvas.Width), (float)(top / canvas.Height),
                           (float)(width / canvas.Width), (float)(height / canvas.Height));
                    // Only the first border found is saved.
                    return;
                }
                catch
                {
                    // если неудачно сохранилась зона, выберем ту, что указана по умолчанию
                }
            }

            // The fallback spans 0.4 to 0.6 on both axes, a region in the middle of the frame.
            _zone = new RectangleF(0.4f, 0.4f, 0.2f, 0.2f);
        }

        /// <summary>
        /// Does nothing once DialogResult is true; otherwise it shows a modal prompt. Yes saves and
        /// closes with true, No closes with false, and any other answer cancels the close so the
        /// editor stays open.
        /// </summary>
        private void WindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (DialogResult == true)
                return;
            var dialog = new DialogWindowTracker(Strings.GUI.Tracker.SizeEditor.ObjSize, null)
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };
            dialog.ShowDialog();
            switch (dialog.DialogState)
            {
                case DialogWindowTracker.State.Yes:
                    SaveChanges();
                    DialogResult = true;
                    break;
                case DialogWindowTracker.State.No:
                    DialogResult = false;
                    break;
                default:
                    e.Cancel = true;
                    break;
            }
        }
    }
}
