/*
 * Groups four timeline layers for one camera and sends each kind of incoming data to its own
 * layer. Record fragments replace the whole record layer. Motion segments, archive episodes and
 * event marks are added to their layers instead. All four layers share one visible time range,
 * which is pushed to each of them through Layers. Mark lookup and recording-coverage checks read
 * straight from the layers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Gardalor.NewArchive;
using GUISDK.Helpers;

namespace Gardalor.GUI.Timeline
{
	internal class TimelineTrackVm : BaseViewModel
	{
		private readonly TimelineSegmentLayerVm _recordSegmentLayer;
		private readonly TimelineSegmentLayerVm _motionDetectionLayer;
		private readonly TimelineSegmentLayerVm _archiveEpisodeLayer;
		private readonly TimelineMarksLayerVm _markLayer;

		public TimelineTrackVm(Guid cameraId, string cameraName, int placeIndex, DateTime startUtcTime, DateTime endUtcTime)
		{
			CameraName = cameraName;
			CameraId = cameraId;
			PlaceIndex = placeIndex;
			_recordSegmentLayer = new TimelineSegmentLayerVm(startUtcTime, endUtcTime);
			_markLayer = new TimelineMarksLayerVm(startUtcTime, endUtcTime);
			_motionDetectionLayer = new TimelineSegmentLayerVm(startUtcTime, endUtcTime);
			_archiveEpisodeLayer = new TimelineSegmentLayerVm(startUtcTime, endUtcTime);
			// SetTimeRange reaches layers only through this collection, so any new layer must also
			// be listed here. The array order is the order consumers of Layers receive.
			Layers = new ReadOnlyCollection<TimelineBaseLayerVm>(new TimelineBaseLayerVm[] { _recordSegmentLayer, _motionDetectionLayer, _archiveEpisodeLayer, _markLayer });
		}

		public string CameraName { get; }

		public Guid CameraId { get; }

		public ReadOnlyCollection<TimelineBaseLayerVm> Layers { get; }

		public int PlaceIndex { get; }

		public void SetTimeRange(DateTime startUtcTime, DateTime endUtcTime)
		{
			foreach (TimelineBaseLayerVm layer in Layers)
			{
				layer.SetTimeRange(startUtcTime, endUtcTime);
			}
		}

		/// <summary>
		/// The motion layer is filled from two sources. Fragments added here keep their own
		/// FragmentType, while detector segments are always tagged Motion.
		/// </summary>
		public void AddMotionDetectionFragments(List<RecordFragment> fragments)
		{
			List<TimelineSegmentVm> segments = fragments.Select(fragment => new TimelineSegmentVm(fragment.FromTimeUtc, fragment.ToTimeUtc, fragment.FragmentType)).ToList();
			_motionDetectionLayer.AddSegmentsAsync(segments);
		}

		public void RemoveMotionDetectionFragment(DateTime fragmentUtcTime)
		{
			_motionDetectionLayer.RemoveSegmentAsync(fragmentUtcTime);
		}

		/// <summary>
		/// Unlike the Add methods, this replaces every record segment with the given list.
		/// </summary>
		public void SetFragments(List<RecordFragment> fragments)
		{
			List<TimelineSegmentVm> segments = fragments.Select(fragment => new TimelineSegmentVm(fragment.FromTimeUtc, fragment.ToTimeUtc, fragment.FragmentType)).ToList();
			_recordSegmentLayer.SetSegmentsAsync(segments);
		}

		/// <summary>
		/// The record segment layer is left untouched, so recorded fragments stay visible after
		/// events are cleared.
		/// </summary>
		public void ClearArchiveEvents()
		{
			_markLayer.ClearMarksAsync();
			_motionDetectionLayer.ClearSegmentsAsync();
			_archiveEpisodeLayer.ClearSegmentsAsync();
		}

		public void AddArchiveEvents(IEnumerable<TimelineEventMark> eventMarks)
		{
			List<TimelineMarkVm> marks = eventMarks.Select(m => new TimelineMarkVm(m)).ToList();
			_markLayer.AddMarksAsync(marks);
		}

		public void AddArchiveEvents(IEnumerable<TimelineMotionDetectorSegment> motionDetectorSegments)
		{
			List<TimelineSegmentVm> segments = motionDetectorSegments.Select(s => new TimelineSegmentVm(s.StartUtcTime, s.EndUtcTime, FragmentTypes.Motion)).ToList();
			_motionDetectionLayer.AddSegmentsAsync(segments);
		}

		/// <summary>
		/// isBackwardDirection defaults to false, so the search runs forward from fromUtcTime
		/// unless the caller asks otherwise.
		/// </summary>
		public bool TryGetNextMark(DateTime fromUtcTime, out TimelineMarkVm mark, bool isBackwardDirection = false)
		{
			return _markLayer.TryGetNextMarkUtcTime(fromUtcTime, out mark, isBackwardDirection);
		}

		public bool AreAnyRecordSegmentsForTime(DateTime utcTime)
		{
			// Both ends are inclusive: a segment from 10:00 to 10:05 covers 10:05 itself. Only
			// SegmentsInTimeRange is searched, not every record segment.
			return _recordSegmentLayer.SegmentsInTimeRange.Any(s => s.StartUtcTime <= utcTime && s.EndUtcTime >= utcTime);
		}

		public bool TrySetSelectedMark(TimelineMarkVm markVm)
		{
			return _markLayer.TrySetSelectedMark(markVm);
		}

		public void AddArchiveEvents(IEnumerable<TimelineArchiveEpisodeSegment> archiveEpisodeSegments)
		{
			List<TimelineSegmentVm> segments = archiveEpisodeSegments.Select(s => new TimelineSegmentVm(s.StartUtcTime, s.EndUtcTime, FragmentTypes.TimeFragment)).ToList();
			_archiveEpisodeLayer.AddSegmentsAsync(segments);
		}
	}
}
