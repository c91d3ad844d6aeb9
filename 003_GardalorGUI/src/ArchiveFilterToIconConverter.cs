/*
 * Maps a FilterAction value to a 16-pixel icon template looked up by name in the theme's
 * PathIconDictionary, for one-way WPF binding; ConvertBack returns UnsetValue.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using GUISDK.Themes;

namespace Gardalor.GUI
{
	public class ArchiveFilterToIconConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var filterAction = value as FilterAction?;

			// Null or a value that is not a FilterAction returns UnsetValue so the binding falls
			// back, unlike an unmatched member, which returns Geometry.Empty.
			if (!filterAction.HasValue)
			{
				return DependencyProperty.UnsetValue;
			}

			if (filterAction.HasValue)
			{
				switch (filterAction.GetValueOrDefault())
				{
					case FilterAction.Alarm:
						return PathIconDictionary.GetTemplateByName("Alarm16Px");

					case FilterAction.Analyst:
						return PathIconDictionary.GetTemplateByName("Brain16Px");

					case FilterAction.Bookmarks:
						return PathIconDictionary.GetTemplateByName("Bookmark16Px");

					case FilterAction.Action:
							return PathIconDictionary.GetTemplateByName("Action16Px");

					case FilterAction.Motion:
						return PathIconDictionary.GetTemplateByName("Motion16Px");
				}
			}

			// An enum value outside the five cases gets an empty geometry.
			return Geometry.Empty;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return DependencyProperty.UnsetValue;
		}
	}
}
