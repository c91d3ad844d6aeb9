/*
 * Maps a FilterAction value to its localized archive bottom panel filter caption for display in
 * WPF bindings; the conversion is one-way, as ConvertBack returns UnsetValue.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using static Localization.Strings.GUI.Archive;

namespace Gardalor.GUI
{
	public class ArchiveFilterToDescriptionConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Null or any value that is not a FilterAction yields UnsetValue below, so the binding
			// uses its fallback.
			var filterAction = value as FilterAction?;

			if (!filterAction.HasValue)
			{
				return DependencyProperty.UnsetValue;
			}

			if (filterAction.HasValue)
			{
				switch (filterAction.GetValueOrDefault())
				{
					case FilterAction.Action:
						return ArchiveBottomPanel.ActionFilter;

					case FilterAction.Alarm:
						return ArchiveBottomPanel.AlarmFilter;

					case FilterAction.Analyst:
						return ArchiveBottomPanel.AnalystFilter;

					case FilterAction.Bookmarks:
						return ArchiveBottomPanel.BookmarksFilter;

					case FilterAction.Motion:
						return ArchiveBottomPanel.MotionFilter;
				}
			}

			// Reached only by a FilterAction value outside the five named members.
			return string.Empty;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return DependencyProperty.UnsetValue;
		}
	}
}
