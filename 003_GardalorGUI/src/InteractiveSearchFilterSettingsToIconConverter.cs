/*
 * Picks a 24-pixel search icon for a SearchFilterType in WPF bindings: zone filters get a position
 * icon, line filters a line-crossing icon.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

using CommonTools.Indexing;
using GUISDK.Themes;

namespace Gardalor.GUI
{
	public class InteractiveSearchFilterSettingsToIconConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var filterType = value as SearchFilterType?;

			// Null or a value that is not a SearchFilterType returns UnsetValue so the binding
			// falls back.
			if (!filterType.HasValue)
			{
				return DependencyProperty.UnsetValue;
			}

			switch (filterType)
			{
				case SearchFilterType.Zone:
					return PathIconDictionary.GetTemplateByName("PositionSearch24Px");

				case SearchFilterType.Line:
					return PathIconDictionary.GetTemplateByName("LineCrossSearch24Px");
			}

			// Any other filter type gets an empty geometry.
			return Geometry.Empty;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return DependencyProperty.UnsetValue;
		}
	}
}
