/*
 * Edits a list of rectangular zones drawn over a 640×480 preview of incoming video frames. Zones
 * are stored in _zones as fractions of the frame, and ValueZones and OnNewFrameCame turn them into
 * red Border elements on the canvas, scaled to 640×480. Mouse handlers draw a new zone with a
 * rubber-band preview, drag existing zones through their TranslateTransform, and remove them with
 * a small close button. SaveChanges reads back every Border on the canvas, applies its render
 * transform, clips it to the canvas and divides by the canvas size to rebuild _zones. Saving
 * happens on Submit or when the user answers Yes in the closing prompt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using RectangleF = System.Drawing.RectangleF;
using System.Windows.Shapes;

// ReSharper disable CheckNamespace
namespace Gardalor.GUI
{
    public partial class ZoneEditor
    {
        /// <summary>
        /// Frame buffer shown in frameRender3; replaced whenever an incoming frame has a different
        /// size.
        /// </summary>
        private WriteableBitmap _wBmp;
        /// <summary>
        /// Rubber-band preview of a zone being drawn; it exists only between a press and a release
        /// on empty canvas.
        /// </summary>
        private Border _tempBorder;
        /// <summary>
        /// Smallest width and height, in canvas pixels, of a zone drawn with the mouse.
        /// </summary>
        private const int MinBorderSize = 30;
        /// <summary>
        /// Shared mouse state: last pointer position on the canvas, the border being moved, its
        /// drag and stretch flags and the highest z-index used so far.
        /// </summary>
        private Element current = new Element();
        /// <summary>
        /// Set by Submit so WindowClosing closes without asking.
        /// </summary>
        private bool _enableClose;
        /// <summary>
        /// Zones as fractions of the canvas, e.g. (0.25, 0.5, 0.5, 0.25) is a 320×120 box at (160,
        /// 240) on 640×480.
        /// </summary>
        private List<RectangleF> _zones = new List<RectangleF>(20);

        /// <summary>
        /// The setter keeps the caller's list by reference, so SaveChanges later clears and refills
        /// that same list; null gives a new empty list. It then makes a blank 640×480 bitmap, sizes
        /// image and canvas to match and redraws every zone.
        /// </summary>
        public List<RectangleF> ValueZones
        {
            get { return _zones; }
            set
            {
                if (value != null)
                {
                    _zones = value;
                }
                else
                {
                    _zones = new List<RectangleF>(20);
                }

                // Display size is fixed at 640×480; frames of other sizes are scaled into it.
                int width = 640, height = 480;

                _wBmp = new WriteableBitmap(width, height, 96.0, 96.0, System.Windows.Media.PixelFormats.Bgr24, null);
                frameRender3.Width = width;
                frameRender3.Height = height;
                frameRender3.Source = _wBmp;
                canvas.Width = width;
                canvas.Height = height;
                DrawZones(width, height);
            }
        }

        public ZoneEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Copies one Bgr24 frame into the bitmap. When the size changes, a bitmap of the frame's
        /// size is made while image and canvas stay 640×480, and the zones are redrawn from _zones,
        /// replacing borders changed since the last save.
        /// </summary>
        public void OnNewFrameCame(int width, int height, int offset, int stride, Byte[] pixels, int bpp)
        {
            if (_wBmp == null || _wBmp.Width != width || _wBmp.Height != height)
            {
                _wBmp = new WriteableBitmap(width, height, 96.0, 96.0, System.Windows.Media.PixelFormats.Bgr24, null);
                frameRender3.Width = 640;
                frameRender3.Height = 480;
                frameRender3.Source = _wBmp;
                canvas.Width = 640;
                canvas.Height = 480;
                DrawZones(640, 480);
            }
            // pixels must hold at least stride × height bytes, with stride at least width × 3 for
            // Bgr24.
            _wBmp.WritePixels(new Int32Rect(0, 0, width, height), pixels, stride, 0);
        }

        /// <summary>
        /// Removes every Border child first, collected into a list so removal does not disturb the
        /// index loop, then adds one border per zone, scaling its fractions by width and height.
        /// </summary>
        private void DrawZones(int width, int height)
        {
            var bordersToRemove = new List<Border>();

            for (int i = 0; i < canvas.Children.Count; i++)
            {
                if (canvas.Children[i] is Border)
                {
                    bordersToRemove.Add((Border)canvas.Children[i]);
                }
            }

            foreach (var border in bordersToRemove)
            {
                canvas.Children.Remove(border);
            }

            foreach (RectangleF rect in _zones)
            {
                Border newborder = new Border
                {
                    Width = rect.Width * width,
                    Height = rect.Height * height,
                    BorderThickness = new Thickness(1),
                    BorderBrush = Brushes.Red
                };
                // Scale followed by translate; dragging only changes the TranslateTransform and
                // leaves Canvas.Left and Top as they were, and SaveChanges adds the offset back
                // through TransformBounds.
                var borderTransform = new TransformGroup();
                borderTransform.Children.Add(new ScaleTransform());
                borderTransform.Children.Add(new TranslateTransform());
                newborder.RenderTransform = borderTransform;

                Grid newGrid = new Grid();
                newborder.Child = newGrid;
                Rectangle rectangle = new Rectangle
                {
                    Fill = Brushes.Red,
                    Opacity = 0.1,
                    Stroke = Brushes.Red,
                    StrokeThickness = 2
                };
                newGrid.Children.Add(rectangle);

                Button b = new Button { Width = 15, Height = 15 };
                Image x = new Image { Source = (ImageSource)FindResource("img_close") };
                b.Content = x;
                b.HorizontalAlignment = HorizontalAlignment.Right;
                b.VerticalAlignment = VerticalAlignment.Top;
                // The close button keeps its border in Tag so RemoveBtnClick knows what to remove.
                b.Tag = newborder;
                b.Click += RemoveBtnClick;
                newGrid.Children.Add(b);

                newborder.MouseLeftButtonDown += BorderMouseLeftButtonDown;
                newborder.MouseLeave += BorderMouseLeave;
                newborder.MouseEnter += BorderMouseEnter;

                Canvas.SetLeft(newborder, rect.Left * width);
                Canvas.SetTop(newborder, rect.Top * height);
                canvas.Children.Add(newborder);
            }
        }

        /// <summary>
        /// A press on a zone reaches BorderMouseLeftButtonDown first, as the event bubbles from the
        /// border up to the window, so current.InputElement is already set here and the mouse is
        /// captured for dragging instead of starting a new zone.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            current.X = Mouse.GetPosition(canvas).X;
            current.Y = Mouse.GetPosition(canvas).Y;

            if (current.InputElement != null)
            {
                current.InputElement.CaptureMouse();
                return;
            }

            // On empty canvas a rubber-band border starts at the press point; its 30-pixel minimum
            // keeps even a plain click visible.
            _tempBorder = new Border
            {
                Width = 0,
                Height = 0,
                MinHeight = MinBorderSize,
                MinWidth = MinBorderSize,
                BorderThickness = new Thickness(1),
                BorderBrush = Brushes.Red
            };
            Grid newGrid = new Grid();
            _tempBorder.Child = newGrid;
            Rectangle rectangle = new Rectangle
            {
                Fill = Brushes.Red,
                Opacity = 0.1,
                Stroke = Brushes.Red,
                StrokeThickness = 2
            };

            newGrid.Children.Add(rectangle);
            Canvas.SetTop(_tempBorder, current.Y);
            Canvas.SetLeft(_tempBorder, current.X);

            canvas.Children.Add(_tempBorder);
        }

        /// <summary>
        /// Release either ends a drag by freeing the mouse capture, or swaps the preview for a
        /// permanent zone spanning the press and release points.
        /// </summary>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (current.InputElement != null)
            {
                current.InputElement.ReleaseMouseCapture();
            }
            else
            {
                if (_tempBorder != null)
                {
                    canvas.Children.Remove(_tempBorder);
                    _tempBorder = null;
                }

                var currentX = Mouse.GetPosition(canvas).X;
                var currentY = Mouse.GetPosition(canvas).Y;
                var heightDif = Math.Abs(currentX - current.X);
                var widthDif = Math.Abs(currentY - current.Y);

                Border newborder = new Border
                {
                    Width = heightDif,
                    Height = widthDif,
                    MinHeight = 32,
                    MinWidth = 32,
                    BorderThickness = new Thickness(1),
                    BorderBrush = Brushes.Red
                };
                var borderTransform = new TransformGroup();
                borderTransform.Children.Add(new ScaleTransform());
                borderTransform.Children.Add(new TranslateTransform());
                newborder.RenderTransform = borderTransform;

                Grid newGrid = new Grid();
                newborder.Child = newGrid;
                Rectangle rectangle = new Rectangle
                {
                    Fill = Brushes.Red,
                    Opacity = 0.1,
                    Stroke = Brushes.Red,
                    StrokeThickness = 2
                };

                newGrid.Children.Add(rectangle);
                Button b = new Button { Width = 15, Height = 15 };
                Image x = new Image { Source = (ImageSource)FindResource("img_close") };
                b.Content = x;
                b.HorizontalAlignment = HorizontalAlignment.Right;
                b.VerticalAlignment = VerticalAlignment.Top;
                b.Tag = newborder;
                b.Click += RemoveBtnClick;
                newGrid.Children.Add(b);
                newborder.MouseLeftButtonDown += BorderMouseLeftButtonDown;
                newborder.MouseLeave += BorderMouseLeave;
                newborder.MouseEnter += BorderMouseEnter;


                // The left and top edges take the smaller coordinate and the size is the absolute
                // distance, e.g. press (200, 100), release (150, 180) gives left 150, top 100 and
                // a size of 50×80.
                if (currentX >= current.X)
                {
                    Canvas.SetLeft(newborder, current.X);
                    newborder.Width = Math.Abs(Mouse.GetPosition(canvas).X - current.X);
                }
                else
                {
                    Canvas.SetLeft(newborder, currentX);
                    newborder.Width = Math.Abs(Mouse.GetPosition(canvas).X - current.X);
                }

                if (currentY >= current.Y)
                {
                    Canvas.SetTop(newborder, current.Y);
                    newborder.Height = Math.Abs(Mouse.GetPosition(canvas).Y - current.Y);
                }
                else
                {
                    Canvas.SetTop(newborder, currentY);
                    newborder.Height = Math.Abs(Mouse.GetPosition(canvas).Y - current.Y);
                }

                // A drag shorter than 30 pixels is raised to 30, while MinWidth and MinHeight of
                // 32 still apply at layout.
                if (newborder.Width < MinBorderSize) newborder.Width = MinBorderSize;
                if (newborder.Height < MinBorderSize) newborder.Height = MinBorderSize;

                canvas.Children.Add(newborder);
            }
            // Clearing the target ends any drag, so the next press on empty canvas starts a new
            // zone.
            current.InputElement = null;
            Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// Removes the border kept in Tag, then detaches the image and the handler from the button.
        /// </summary>
        private void RemoveBtnClick(object sender, RoutedEventArgs e)
        {
            canvas.Children.Remove(((Button)sender).Tag as UIElement);
            Button bt = sender as Button;
            if (bt != null)
            {
                bt.Content = null;
                (sender as Button).Click -= RemoveBtnClick;
            }
        }

        /// <summary>
        /// Keeps current.ZIndex at the highest z-index seen so the grabbed zone can be raised above
        /// the others; the press then goes on to the window handler, which captures the mouse.
        /// </summary>
        private void BorderMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var currentZIndex = (int)((Border)sender).GetValue(Panel.ZIndexProperty);
            current.ZIndex = currentZIndex > current.ZIndex ? currentZIndex : current.ZIndex;
            current.InputElement = (IInputElement)sender;
            current.IsDragging = true;
        }

        private void BorderMouseLeave(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Resets the cursor to the arrow only when the pointer enters inside the border's size
        /// minus its right and bottom padding.
        /// </summary>
        private void BorderMouseEnter(object sender, MouseEventArgs e)
        {
            var border = (Border)sender;

            var width = border.ActualWidth - border.Padding.Right;
            var height = border.ActualHeight - border.Padding.Bottom;
            var currentX = Mouse.GetPosition(sender as IInputElement).X;
            var currentY = Mouse.GetPosition(sender as IInputElement).Y;
            if (!(currentX < width && currentY < height)) return;
            Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// With the left button held and a target set, the target is raised, its z-index
        /// post-incremented so each move raises it further, and then dragged or stretched; with no
        /// target, the rubber band follows the pointer from the press point using the same edge
        /// rules as the release.
        /// </summary>
        private void CanvasMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && current.InputElement != null)
            {
                ((Border)current.InputElement).SetValue(Panel.ZIndexProperty, current.ZIndex++);
                if (current.IsDragging)
                {
                    Drag(sender);
                }
                if (current.IsStretching)
                {
                    Stretch(sender);
                }

            }
            else if (e.LeftButton == MouseButtonState.Pressed && _tempBorder != null)
            {
                var currentX = Mouse.GetPosition(sender as IInputElement).X;
                var currentY = Mouse.GetPosition(sender as IInputElement).Y;

                if (currentX >= current.X)
                {
                    Canvas.SetLeft(_tempBorder, current.X);
                    _tempBorder.Width = Math.Abs(Mouse.GetPosition(sender as IInputElement).X - current.X);
                }
                else
                {
                    Canvas.SetLeft(_tempBorder, currentX);
                    _tempBorder.Width = Math.Abs(Mouse.GetPosition(sender as IInputElement).X - current.X);
                }

                if (currentY >= current.Y)
                {
                    Canvas.SetTop(_tempBorder, current.Y);
                    _tempBorder.Height = Math.Abs(Mouse.GetPosition(sender as IInputElement).Y - current.Y);
                }
                else
                {
                    Canvas.SetTop(_tempBorder, currentY);
                    _tempBorder.Height = Math.Abs(Mouse.GetPosition(sender as IInputElement).Y - current.Y);
                }
            }
        }

        /// <summary>
        /// Moves the target by the pointer movement since the last event, then stores the new
        /// position so movement is not counted twice, e.g. last (100, 100), now (110, 95) moves it
        /// by +10, -5.
        /// </summary>
        private void Drag(object sender)
        {
            Cursor = System.Windows.Input.Cursors.Hand;
            double currentX = Mouse.GetPosition(sender as IInputElement).X;
            double currentY = Mouse.GetPosition(sender as IInputElement).Y;

            var transf = ((Border)current.InputElement).RenderTransform as TransformGroup;
            if (transf == null) return;
            // Matching on the type name finds the TranslateTransform added by DrawZones or
            // OnMouseLeftButtonUp; the ScaleTransform is left alone.
            foreach (var transform in transf.Children.Where(transform => transform.GetType().Name == "TranslateTransform"))
            {
                ((TranslateTransform)transform).X += currentX - current.X;
                ((TranslateTransform)transform).Y += currentY - current.Y;
            }
            current.X = currentX;
            current.Y = currentY;
        }

        /// <summary>
        /// Resizes the target according to the cursor shape: diagonal changes width and height,
        /// horizontal only width, vertical only height, and any other cursor resets the arrow and
        /// ends stretching; the pointer position is then stored as the new reference.
        /// </summary>
        private void Stretch(object sender)
        {
            var currentX = Mouse.GetPosition(sender as IInputElement).X;
            var currentY = Mouse.GetPosition(sender as IInputElement).Y;
            var curr = (Border)current.InputElement;
            var dx = currentX - current.X;
            var dy = currentY - current.Y;

            dx = curr.Width + dx > curr.MinWidth ? dx : curr.MinWidth;
            dy = curr.Height + dy > curr.MinHeight ? dy : curr.MinHeight;

            if (Cursor == System.Windows.Input.Cursors.SizeNWSE)
            {
                ((Border)current.InputElement).Width += dx;
                ((Border)current.InputElement).Height += dy;
            }
            else if (Cursor == System.Windows.Input.Cursors.SizeWE)
            {
                ((Border)current.InputElement).Width += dx;
            }
            else if (Cursor == System.Windows.Input.Cursors.SizeNS)
            {
                ((Border)current.InputElement).Height += dy;
            }
            else
            {
                Cursor = System.Windows.Input.Cursors.Arrow;
                current.IsStretching = false;
            }

            current.X = currentX;
            current.Y = currentY;
        }

        /// <summary>
        /// Sets the flag before Close so WindowClosing sets DialogResult to true without the
        /// prompt.
        /// </summary>
        void BtSubmitClick(object sender, RoutedEventArgs e)
        {
            _enableClose = true;
            SaveChanges();
            Close();
        }

        /// <summary>
        /// Rebuilds _zones from every Border on the canvas: its canvas position plus drag offset,
        /// clipped to the canvas, raised to its minimum size, then divided by the canvas size.
        /// </summary>
        private void SaveChanges()
        {
            var borders = new List<Border>();

            for (int i = 0; i < canvas.Children.Count; i++)
            {
                if (canvas.Children[i] is Border)
                {
                    borders.Add((Border)canvas.Children[i]);
                }
            }

            _zones.Clear();

            foreach (var d in borders)
            {
                Rect retangle = new Rect(Canvas.GetLeft(d), Canvas.GetTop(d), d.Width, d.Height);
                // TransformBounds applies the drag offset, so a zone at (100, 50) dragged by (20,
                // -10) gives bounds at (120, 40).
                Rect bounds = d.RenderTransform.TransformBounds(retangle);

                var dest = new RectangleF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height);
                double x, y, width, height;

                // Clips to the canvas, e.g. on a 640-wide canvas X -20 with width 100 gives x 0
                // and width 80, and X 600 with width 100 gives width 60.
                if (dest.X < 0)
                {
                    x = 0;
                    width = dest.Width + dest.X;
                }
                else if (dest.Right > canvas.Width)
                {
                    x = dest.X;
                    width = dest.Width - (dest.Right - canvas.Width);
                }
                else
                {
                    x = dest.X;
                    width = dest.Width;
                }

                if (dest.Y < 0)
                {
                    y = 0;
                    height = dest.Height + dest.Y;
                }
                else if (dest.Bottom > canvas.Height)
                {
                    y = dest.Y;
                    height = dest.Height - (dest.Bottom - canvas.Height);
                }
                else
                {
                    y = dest.Y;
                    height = dest.Height;
                }

                // A clipped sliver is widened back to the border's minimum, which is 32 for zones
                // drawn with the mouse and the Border default for zones built by DrawZones.
                if (width < d.MinWidth)
                {
                    width = d.MinWidth;
                }
                if (height < d.MinHeight)
                {
                    height = d.MinHeight;
                }

                // If creating the rectangle throws, that zone is left out and saving goes on with
                // the rest.
                try
                {
                    _zones.Add(new RectangleF(((float)(x / canvas.Width)), ((float)(y / canvas.Height)),
                        ((float)(width / canvas.Width)), ((float)(height / canvas.Height))));
                }
                catch { }
            }
        }

        /// <summary>
        /// Unless Submit started the close, asks through DialogWindowTracker: Yes saves and returns
        /// true, No returns false without saving, and any other state cancels the close.
        /// </summary>
        private void WindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!_enableClose)
            {
                DialogWindowTracker dwTracker = new DialogWindowTracker(
                    global::Localization.Strings.GUI.Tracker.ZoneEditor.Zones,
                    null)
                {
                    WindowStartupLocation = WindowStartupLocation.CenterScreen
                };
                    
                dwTracker.ShowDialog();
                switch (dwTracker.DialogState)
                {
                    case DialogWindowTracker.State.Yes:
                        DialogResult = true;
                        SaveChanges();
                        break;

                    case DialogWindowTracker.State.No:
                        DialogResult = false;
                        break;

                    default:
                        e.Cancel = true;
                        break;
                }
            }
            else
            {
                DialogResult = true;
            }
        }
    }
}
