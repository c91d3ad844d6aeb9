/*
 * Maps a GridTypes value to a path icon template from PathIconDictionary for WPF bindings. It uses
 * 32-pixel icons when the binding parameter is the boolean true and 24-pixel icons otherwise; None
 * and any failure give null, and converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Gardalor.Config;
using GUISDK.Themes;

namespace Gardalor.GUI.LocalViews
{
	public class GridTypeToPathConverter : IValueConverter
	{
		#region Implementation of IValueConverter

		public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
		{
			try
			{
				// If the value is not a boxed GridTypes, this cast throws, and the catch below
				// turns that into null.
				var valueAsInt = (GridTypes)value;
				var big = false;
				if (parameter is bool)
				{
					big = (bool) parameter;
				}
				if (valueAsInt == GridTypes.None)
				{
					return null;
				}
				// Each key joins the enum name and the size, e.g. Grid1X1 gives "Grid1X1-24Px" or
				// "Grid1X1-32Px".
				var resourceKeyName =  $"{valueAsInt}-24Px";
				var resourceKeyNameForBigIcons = $"{valueAsInt}-32Px";

				var template = big ? PathIconDictionary.GetTemplateByName(resourceKeyNameForBigIcons) : PathIconDictionary.GetTemplateByName(resourceKeyName);

				return template;
			}
			catch (Exception)
			{
				return null;
			}
		}

		public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
		{
			throw new NotSupportedException();
		}

		#endregion
	}
}
