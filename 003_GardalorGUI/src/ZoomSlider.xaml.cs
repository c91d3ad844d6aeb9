/*
 * Turns a vertical drag on the thumb into a signed rate from -100 to 100 and springs back to zero
 * on release. Pressing the thumb or the track captures the mouse, and each move clamps the thumb
 * inside the track and restarts a 100 ms timer. When the timer fires, the thumb's centre offset is
 * scaled against half the travel and raised through ValueChanged with its sign flipped, so moving
 * up reports positive. Releasing the button or resizing the track recentres the thumb and reports
 * zero.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace Gardalor.GUI
{
  public partial class ZoomSlider : UserControl
  {
    public static readonly DependencyProperty ThumbSizeProperty =
      DependencyProperty.Register("ThumbSize", typeof(int), typeof(ZoomSlider),
        new FrameworkPropertyMetadata(16));

    public static readonly DependencyProperty BorderBurshProperty =
      DependencyProperty.Register("BorderBursh", typeof(Brush), typeof(ZoomSlider),
        new FrameworkPropertyMetadata(Brushes.White));

    public static readonly DependencyProperty SliderBurshProperty =
      DependencyProperty.Register("SliderBursh", typeof(Brush), typeof(ZoomSlider),
        new FrameworkPropertyMetadata(Brushes.Black));

    /// <summary>
    /// The thumb margin from the XAML; its top and bottom are the end gaps the thumb keeps from the
    /// track's edges.
    /// </summary>
    private Thickness _thumbInitalMargin;
    private bool _isThumbMoving;

    private int _value;
    /// <summary>
    /// One-shot delay timer: every move restarts it, so a value is computed only after the pointer
    /// rests for 100 ms. Its Tag carries the thumb centre's offset from the track centre.
    /// </summary>
    private readonly DispatcherTimer _thumbTimer;

    public event EventHandler<EventArg<int>> ValueChanged;

    public ZoomSlider()
    {
      InitializeComponent();
      _thumbInitalMargin = Thumb.Margin;
      _thumbTimer = new DispatcherTimer(TimeSpan.FromMilliseconds(100), SDKCommon.DefaultPluginDispatcherPriority,
                                        GripTimerTick, Application.Current.Dispatcher) { IsEnabled = false };
    }

    /// <summary>
    /// Stops itself first, so it fires once per pause in the drag.
    /// </summary>
    private void GripTimerTick(object sender, EventArgs args)
    {
      _thumbTimer.Stop();
      Double tag = (Double)_thumbTimer.Tag;
      Double trackHeight = Track.ActualHeight/2;
      Double thumbHeight = Thumb.ActualHeight/2;
      // Half the travel, less the end gap on the side the thumb is on. With a 200 track, a 16
      // thumb and 2 gaps this is 100 - 8 - 2 = 90, so a fully raised thumb (offset -90) gives
      // -100.
      Double maxThumbRangeCentered = trackHeight - thumbHeight;
      if (tag < 0)
        maxThumbRangeCentered -= _thumbInitalMargin.Top;
      else if (tag > 0)
        maxThumbRangeCentered -= _thumbInitalMargin.Bottom;
      int newValue = (int)(tag*100/maxThumbRangeCentered);
      // Listeners are told only when the integer value actually changes.
      if (newValue == _value)
        return;
      _value = newValue;
      OnValueChanged();
    }

    public int ThumbSize
    {
      get { return (int)GetValue(ThumbSizeProperty); }
      set { SetValue(ThumbSizeProperty, value); }
    }

    public Brush BorderBursh
    {
      get { return (Brush) GetValue(BorderBurshProperty); }
      set { SetValue(BorderBurshProperty, value); }
    }

    public Brush SliderBursh
    {
      get { return (Brush) GetValue(SliderBurshProperty); }
      set { SetValue(SliderBurshProperty, value); }
    }

    public int Value
    {
      get { return _value; }
    }

    /// <summary>
    /// Always raises ValueChanged with zero, even if the value already was zero.
    /// </summary>
    private void ResetThumbPosition()
    {
      _thumbTimer.Stop();
      _value = 0;
      OnValueChanged();
      // With Top alignment the top margin alone sets the position; this centres the thumb.
      Thumb.Margin = new Thickness(_thumbInitalMargin.Left,
                                   (Track.ActualHeight - Thumb.ActualHeight)/2, 
                                    _thumbInitalMargin.Right, _thumbInitalMargin.Bottom );
    }

    /// <summary>
    /// mousePos is relative to the track. The thumb's centre follows the pointer and is clamped
    /// between the top and bottom gaps.
    /// </summary>
    private void RecalcThumbPosition(Point mousePos)
    {
      Double thumbHeight2 = Thumb.ActualHeight/2;
      Double thumbY = mousePos.Y - thumbHeight2;
      if (thumbY < _thumbInitalMargin.Top)
        thumbY = _thumbInitalMargin.Top;
      else
      {
        Double bottomLimit = Track.ActualHeight - Thumb.ActualHeight - _thumbInitalMargin.Bottom;
        if (thumbY > bottomLimit)
          thumbY = bottomLimit;
      }

      Thumb.Margin = new Thickness(_thumbInitalMargin.Left, thumbY, _thumbInitalMargin.Right, _thumbInitalMargin.Bottom);
      _thumbTimer.Stop();
      // Negative when the thumb is above the centre. Example: thumb at top 2 with a 16 thumb on a
      // 200 track gives 2 + 8 - 100 = -90.
      _thumbTimer.Tag = thumbY + thumbHeight2 - Track.ActualHeight/2;
      _thumbTimer.Start();
    }

    private void Thumb_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      _isThumbMoving = true;
      Thumb.CaptureMouse();
      // Handled keeps the press from bubbling up to the track's own handler.
      e.Handled = true;
    }

    private void Thumb_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
      _isThumbMoving = false;
      Thumb.ReleaseMouseCapture();
      ResetThumbPosition();
      e.Handled = true;
    }

    private void Thumb_MouseMove(object sender, MouseEventArgs e)
    {
      if (!_isThumbMoving)
        return;
      RecalcThumbPosition(e.GetPosition(Track));
      e.Handled = true;
    }

    private void Track_SizeChanged(object sender, SizeChangedEventArgs e)
    {
      ResetThumbPosition();
    }

    private void OnValueChanged()
    {
      var handler = ValueChanged;
      if (handler != null)
        handler(this, new EventArg<int>(-_value));
    }

    /// <summary>
    /// A click on the track jumps the thumb to the pointer and starts a drag. Capture goes to the
    /// thumb so its move and release handlers take over.
    /// </summary>
    private void Track_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      Thumb.CaptureMouse();
      RecalcThumbPosition(e.GetPosition((IInputElement) sender));
      _isThumbMoving = true;
      e.Handled = true;
    }
  }
}
