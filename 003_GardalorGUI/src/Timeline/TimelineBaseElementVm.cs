/*
 * Provides a base timeline view model that holds a UTC start, a UTC end and a scale division
 * count, and derives the time each division covers. Each setter raises a change notification only
 * when the value actually changes. Setting a time range or a new division count both trigger the
 * recalculation. Derived classes can change the range only through SetTimeRange or the protected
 * setters.
 */
using System;

namespace Gardalor.GUI.Timeline
{
  /// <summary>Represents a base VM of a timeline common element.</summary>
  /// <remarks>Not thread-safe.</remarks>
  internal abstract class TimelineBaseElementVm : GUISDK.Helpers.BaseViewModel
  {
    private DateTime _startUtcTime;
    public DateTime StartUtcTime
    {
      get => _startUtcTime;
      protected set
      {
        if (value == _startUtcTime)
        {
          return;
        }

        _startUtcTime = value;
        OnPropertyChanged();
      }
    }

    private DateTime _endUtcTime;
    public DateTime EndUtcTime
    {
      get => _endUtcTime;
      protected set
      {
        if (value == _endUtcTime)
        {
          return;
        }

        _endUtcTime = value;
        OnPropertyChanged();
      }
    }

    private TimeSpan _timeSpanPerScaleDivision;
    public TimeSpan TimeSpanPerScaleDivision
    {
      get => _timeSpanPerScaleDivision;
      protected set
      {
        if (value == _timeSpanPerScaleDivision)
        {
          return;
        }

        _timeSpanPerScaleDivision = value;
        OnPropertyChanged();
      }
    }

    private double _scaleDivisionsCount;
    /// <summary>
    /// This setter is public and virtual, and each real change recomputes the time per division
    /// using the current range.
    /// </summary>
    public virtual double ScaleDivisionsCount
    {
      get => _scaleDivisionsCount;
      set
      {
        if (value == _scaleDivisionsCount)
        {
          return;
        }

        _scaleDivisionsCount = value;
        OnPropertyChanged();

        CalculateTimeSpanPerScaleDivision();
      }
    }

    /// <summary>
    /// A range whose start is not before its end is ignored as a whole, so the previous start, end
    /// and per-division span are kept.
    /// </summary>
    public virtual void SetTimeRange(DateTime startUtcTime, DateTime endUtcTime)
    {
      if (startUtcTime >= endUtcTime)
        return;

      StartUtcTime = startUtcTime;
      EndUtcTime = endUtcTime;

      CalculateTimeSpanPerScaleDivision();
    }

    /// <summary>
    /// Example: a 24-hour range with 48 divisions gives 24 / 48 = 0.5 h, so each division is 30
    /// minutes. A division count of zero or less leaves the previous value in place and avoids
    /// dividing by zero.
    /// </summary>
    private void CalculateTimeSpanPerScaleDivision()
    {
      var duration = EndUtcTime - StartUtcTime;
      if (duration.Ticks < 0)
        return;

      if (ScaleDivisionsCount <= 0)
        return;

      var timeSpanPerScaleDivision = duration.TotalHours / ScaleDivisionsCount;

      TimeSpanPerScaleDivision = TimeSpan.FromHours(timeSpanPerScaleDivision);
    }
  }
}
