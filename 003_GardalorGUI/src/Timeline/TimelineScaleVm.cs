/*
 * Builds the labels for a clickable timeline scale. It picks a label step from a fixed ascending
 * ladder based on the time per division. It then walks forward from UTC midnight of the start date
 * by that step and adds a label for each tick strictly inside the range. The labels are rebuilt
 * when the time zone changes and whenever UpdateElementsInTimeRange runs.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Gardalor.GUI.Timeline
{
  /// <summary>
  /// Represents VM of a timeline clickable scale.
  /// </summary>
  /// <remarks>Not thread-safe.</remarks>
  internal class TimelineScaleVm : TimelineBaseLayerVm
  {
    private const int MaxStepBetweenLabelsInScaleDivisions = 100;

    private TimeZoneInfo _timeZone;
    /// <summary>
    /// The ladder must stay in ascending order, because the step is the first entry that is larger
    /// than the threshold.
    /// </summary>
    private readonly TimeSpan[] _stepsBetweenLabels = new[]
    {
      TimeSpan.FromMinutes(1), TimeSpan.FromMinutes(5), TimeSpan.FromMinutes(10), TimeSpan.FromMinutes(15),
      TimeSpan.FromMinutes(30), TimeSpan.FromHours(1), TimeSpan.FromHours(2), TimeSpan.FromHours(3), TimeSpan.FromHours(6),
      TimeSpan.FromHours(12), TimeSpan.FromDays(1), TimeSpan.FromDays(2), TimeSpan.FromDays(4), TimeSpan.FromDays(6),
      TimeSpan.FromDays(8), TimeSpan.FromDays(12)
    };

    public ObservableCollection<TimelineScaleLabelVm> ScaleLabels { get; } = new ObservableCollection<TimelineScaleLabelVm>();

    public TimelineScaleVm(DateTime startUtcTime, DateTime endUtcTime, TimeZoneInfo timeZone)
    {
      _timeZone = timeZone;

      StartUtcTime = startUtcTime;
      EndUtcTime = endUtcTime;
    }

    public void SetTimeZone(TimeZoneInfo timeZone)
    {
      _timeZone = timeZone;
      UpdateElementsInTimeRange();
    }

    /// <inheritdoc />
    protected override void UpdateElementsInTimeRange()
    {
      ScaleLabels.Clear();

      // The threshold is 100 divisions' worth of time. Example: 0.5 minutes per division gives 50
      // minutes, and the first ladder entry above that is 1 hour.
      var maxStepBetweenLabelsHours = MaxStepBetweenLabelsInScaleDivisions * TimeSpanPerScaleDivision.TotalHours;
      var timespanInMaxStep = TimeSpan.FromHours(maxStepBetweenLabelsHours);

      var stepBetweenHorizontalLabels = _stepsBetweenLabels.FirstOrDefault(step => timespanInMaxStep < step);

      // FirstOrDefault returns TimeSpan.Zero when no entry exceeds the threshold, so very wide
      // ranges fall back to the 12-day step.
      if (stepBetweenHorizontalLabels == TimeSpan.Zero)
      {
        stepBetweenHorizontalLabels = _stepsBetweenLabels.Last();
      }

      // Ticks are aligned to whole steps from UTC midnight, not local midnight. The first
      // candidate is midnight plus one step.
      var labelTime = StartUtcTime.Date.Add(stepBetweenHorizontalLabels);

      while (labelTime < EndUtcTime)
      {
        // Ticks at or before the start are skipped, and the loop condition excludes ticks at or
        // after the end.
        if (labelTime > StartUtcTime)
        {
          var label = new TimelineScaleLabelVm(labelTime, _timeZone);
          ScaleLabels.Add(label);
        }

        labelTime = labelTime.Add(stepBetweenHorizontalLabels);
      }
    }
  }
}
