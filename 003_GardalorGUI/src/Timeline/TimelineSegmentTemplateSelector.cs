/*
 * Picks the WPF data template for a timeline segment from its archive fragment type, with one
 * settable template per type: normal, thinning, extra thinning, motion detection and archive
 * episode. A template property left null, a fragment type not listed, or an item that is not a
 * segment falls back to the base selector.
 */
using System.Windows;
using System.Windows.Controls;

namespace Gardalor.GUI.Timeline
{
	internal class TimelineSegmentTemplateSelector : DataTemplateSelector
	{
		public DataTemplate Normal { get; set; }
		public DataTemplate Thinning { get; set; }
		public DataTemplate ExtraThinning { get; set; }
		public DataTemplate MotionDetection { get; set; }
		public DataTemplate ArchiveEpisode { get; set; }

		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			var archiveFragmentInfo = item as TimelineSegmentVm;
			if (archiveFragmentInfo == null)
			{
				return base.SelectTemplate(item, container);
			}

			switch (archiveFragmentInfo.FragmentType)
			{
				case Gardalor.NewArchive.FragmentTypes.Normal:
					return Normal ?? base.SelectTemplate(item, container);

				case Gardalor.NewArchive.FragmentTypes.Thinning:
					return Thinning ?? base.SelectTemplate(item, container);

				case Gardalor.NewArchive.FragmentTypes.ExtraThinning:
					return ExtraThinning ?? base.SelectTemplate(item, container);

				case Gardalor.NewArchive.FragmentTypes.MotionDetection:
					return MotionDetection ?? base.SelectTemplate(item, container);

				// The Archive fragment type maps to the ArchiveEpisode template, the only case
				// whose property name differs from its type.
				case Gardalor.NewArchive.FragmentTypes.Archive:
					return ArchiveEpisode ?? base.SelectTemplate(item, container);

				default:
					return base.SelectTemplate(item, container);
			}
		}
	}
}
