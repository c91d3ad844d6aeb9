/*
 * Picks the WPF data template for a timeline mark: groups get a template by group type, and single
 * marks get one by whether they are alarms. Any template left unset, an unknown group type or a
 * non-mark item falls back to the base selector.
 */
using System.Windows;
using System.Windows.Controls;

namespace Gardalor.GUI.Timeline
{
	internal class TimelineMarkTemplateSelector : DataTemplateSelector
	{
		public DataTemplate EventMark { get; set; }
		public DataTemplate AlarmMark { get; set; }

		public DataTemplate EventMarkGroup { get; set; }
		public DataTemplate AlarmMarkGroup { get; set; }
		public DataTemplate MixedMarkGroup { get; set; }

		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			// This check must run before the single-mark check, because a group is also a
			// TimelineMarkVm and would otherwise get a single-mark template.
			var groupMark = item as TimelineMarkGroupVm;
			if (groupMark != null)
			{
				switch (groupMark.MarkGroupType)
				{
					case TimelineMarkGroupType.Event:
						return EventMarkGroup ?? base.SelectTemplate(item, container);

					case TimelineMarkGroupType.Alarm:
						return AlarmMarkGroup ?? base.SelectTemplate(item, container);

					case TimelineMarkGroupType.Mixed:
						return MixedMarkGroup ?? base.SelectTemplate(item, container);

					default:
						return base.SelectTemplate(item, container);
				}
			}

			var basicMark = item as TimelineMarkVm;
			if (basicMark != null)
			{
				return basicMark.IsAlarm
					? AlarmMark ?? base.SelectTemplate(item, container)
					: EventMark ?? base.SelectTemplate(item, container);
			}

			return base.SelectTemplate(item, container);
		}
	}
}
