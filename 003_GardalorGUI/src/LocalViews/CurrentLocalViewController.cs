/*
 * Holds a serializable snapshot of a views session: the current view id, the pinned view ids, the
 * local views and a list of alarm places for each view id. Also provides a WPF multi-value
 * converter that picks a grid icon template from a grid type and a view type.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Windows;
using Gardalor.Config;

namespace Gardalor.GUI.LocalViews
{
	[Serializable, GardalorSerializable]
	public class ViewsSession
	{
		/// <summary>
		/// Marked optional so that data stored without this field still deserializes;
		/// OnDeserialized then replaces the null with an empty dictionary.
		/// </summary>
		[OptionalField]
		private Dictionary<Guid, List<int>> _alarmPlacesForViews;
		private Guid _currentViewId;
		private List<Guid> _pinnedViewIds;
		private List<LocalView> _localViews;

		public ViewsSession()
		{
			CurrentViewId = Guid.Empty;
			PinnedViewIds = new List<Guid>();
			LocalViews = new List<LocalView>();
			AlarmPlacesForViews = new Dictionary<Guid, List<int>>();
		}

		/// <summary>
		/// The arguments are stored as given, with no null checks.
		/// </summary>
		public ViewsSession(Guid currentViewId, List<Guid> pinnedViewIds, List<LocalView> localViews, Dictionary<Guid, List<int>> alarmPlacesForViews)
		{
			CurrentViewId = currentViewId;
			PinnedViewIds = pinnedViewIds;
			LocalViews = localViews;
			AlarmPlacesForViews = alarmPlacesForViews;
		}

		public Guid CurrentViewId
		{
			get { return _currentViewId; }
			private set { _currentViewId = value; }
		}

		public List<Guid> PinnedViewIds
		{
			get { return _pinnedViewIds; }
			private set { _pinnedViewIds = value; }
		}

		public List<LocalView> LocalViews
		{
			get { return _localViews; }
			private set { _localViews = value; }
		}


		public Dictionary<Guid, List<int>> AlarmPlacesForViews
		{
			get { return _alarmPlacesForViews; }
			private set { _alarmPlacesForViews = value; }
		}

		[OnDeserialized]
		public void OnDeserialized(StreamingContext context)
		{
			if (_alarmPlacesForViews == null)
				_alarmPlacesForViews = new Dictionary<Guid, List<int>>();
		}
	}

	public class GridTypeToViewPathConverter : System.Windows.Data.IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			try
			{
				// If either bound value is still DependencyProperty.UnsetValue, the converter
				// returns no icon.
				if (values[0] == DependencyProperty.UnsetValue || values[1] == DependencyProperty.UnsetValue)
					return null;

				var gridType = (GridTypes)values[0];
				var viewType = (ViewType)values[1];

				bool isLarge = false;

				// A parameter of true picks the 32 px template; false or any non-bool parameter
				// keeps the 24 px one.
				if (parameter is bool)
					isLarge = (bool)parameter;

				if (gridType == GridTypes.None)
					return null;

				// Builds the template name from the grid type: a local view gives "View" plus the
				// grid type, and any other view type gives "ServerView" plus the grid type, each
				// followed by "-24Px" or "-32Px".
				var pathGridTypeId = viewType == ViewType.Local ? string.Format("View{0}", gridType) : string.Format("ServerView{0}", gridType);
				var small = pathGridTypeId + "-24Px";
				var big = pathGridTypeId + "-32Px";

				return isLarge ? GUISDK.Themes.PathIconDictionary.GetTemplateByName(big) : GUISDK.Themes.PathIconDictionary.GetTemplateByName(small);
			}
			catch (Exception)
			{
				// A failed cast or a failed template lookup yields null instead of throwing out of
				// the binding.
				return null;
			}
		}

		public object[] ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
