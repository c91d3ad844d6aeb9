/*
 * Keeps a timeline panel supplied with archive fragments. It listens to the panel's
 * TimeRangeChanged event and remembers the interval it believes is loaded. When a new visible
 * range falls outside that interval, or contains the current UTC time, it widens the range by half
 * its length on each side, stores the result as the loaded interval, and raises
 * FragmentsRequested. The receiver then passes the fetched fragments and their actual bounds to
 * SetFragments, which replaces the loaded interval and hands the channels to the panel. Dispose
 * detaches the handler.
 */
#nullable enable

using Gardalor.Action_;
using Gardalor.GUI.Timeline;
using System;
using System.Collections.Generic;

namespace Gardalor.GUI
{
	/// <summary>
	/// Мост между интерфейсом, который обеспечивает последовательное управление изменением временного диапазона, и классом,
	/// оповещающим о необходимости получения запросом фрагментов по изменению временного диапазона.
	/// </summary>
	internal class TimelineReceivingFragmentsAdapter : IDisposable
	{
		/// <summary>
		/// Панель ТАЛ.
		/// </summary>
		private readonly TimelinePanelVm _timelinePanelVm;

		/// <summary>
		/// Интервал загруженных данных.
		/// </summary>
		private TimeInterval _loadedInterval = new TimeInterval(DateTime.UtcNow, DateTime.UtcNow);

		/// <summary>
		/// Конструктор для инициализации новых экземпляров с панелью ТАЛ.
		/// </summary>
		/// <param name="timelinePanelVm">Панель ТАЛ.</param>
		public TimelineReceivingFragmentsAdapter(TimelinePanelVm timelinePanelVm)
		{
			_timelinePanelVm = timelinePanelVm;

			// The panel's event holds a reference to this adapter until Dispose removes the
			// handler.
			_timelinePanelVm.TimeRangeChanged += RequestNewFragmentsIfNeeded;
		}
		
		/// <summary>
		/// Запрос фрагментов, был обработан.
		/// </summary>
		public event EventHandler<ChangedIntervalEventArgs>? FragmentsRequested;

		/// <summary>
		/// Освобождает ресурсы, используемые данным экземпляром.
		/// </summary>
		public void Dispose()
		{
			_timelinePanelVm.TimeRangeChanged -= RequestNewFragmentsIfNeeded;
		}

		/// <summary>
		/// Устанавливает фрагменты для указанного временного диапазона.
		/// </summary>
		/// <param name="channelsWithFragments">Каналы с фрагментами.</param>
		/// <param name="minLoadedTimeUtc">Минимальное время загруженного интервала по времени UTC.</param>
		/// <param name="maxLoadedTimeUtc">Максимальное время загруженного интервала по времени UTC.</param>
		public void SetFragments(List<ArchiveGridChannelWithFragments> channelsWithFragments, DateTime minLoadedTimeUtc, DateTime maxLoadedTimeUtc)
		{
			// The bounds reported with the data replace the interval that was set when the request
			// was raised.
			_loadedInterval.TimeFrom = minLoadedTimeUtc;
			_loadedInterval.TimeTo = maxLoadedTimeUtc;

			_timelinePanelVm.SetFragments(channelsWithFragments);
		}

		/// <summary>
		/// Устанавливает фрагменты для указанного временного диапазона.
		/// </summary>
		/// <param name="archiveGridChannelWithFragments">Каналы с фрагментами.</param>
		/// <param name="minLoadedTimeUtc">Минимальное время загруженного интервала по времени UTC.</param>
		/// <param name="maxLoadedTimeUtc">Максимальное время загруженного интервала по времени UTC.</param>
		public void SetFragments(ArchiveGridChannelWithFragments archiveGridChannelWithFragments, DateTime minLoadedTimeUtc, DateTime maxLoadedTimeUtc)
		{
			List<ArchiveGridChannelWithFragments> channelsWithFragments = new List<ArchiveGridChannelWithFragments> { archiveGridChannelWithFragments };

			// The single-channel overload wraps the channel in a list, so both overloads update
			// the loaded interval the same way.
			SetFragments(channelsWithFragments, minLoadedTimeUtc, maxLoadedTimeUtc);
		}

		/// <summary>
		/// Запрашивает новые фрагменты если необходимо.
		/// </summary>
		/// <param name="sender">Источник события.</param>
		/// <param name="e">Данные события.</param>
		private void RequestNewFragmentsIfNeeded(object? sender, ChangedIntervalEventArgs e)
		{
			// Empty or inverted ranges are ignored and request nothing.
			if (e.NewTimeInterval.TimeFrom >= e.NewTimeInterval.TimeTo)
				return;

			// Nothing is requested only when the loaded interval already covers the new range and
			// the range does not contain the present moment. A view that covers the current UTC
			// time therefore raises a request on every range change.
			if (_loadedInterval.IsInclude(e.NewTimeInterval) && !e.NewTimeInterval.IsInclude(DateTime.UtcNow))
				return;

			TimeSpan timeIntervalLength = e.NewTimeInterval.TimeTo - e.NewTimeInterval.TimeFrom;
			// Half of the visible length is added on each side. For example, a 2-hour range from
			// 10:00 to 12:00 becomes a loaded interval from 09:00 to 13:00.
			double timeToLoadInDays = timeIntervalLength.TotalDays * 50.0 / 100.0;

			_loadedInterval.TimeFrom = e.NewTimeInterval.TimeFrom.AddDays(-timeToLoadInDays);
			_loadedInterval.TimeTo = e.NewTimeInterval.TimeTo.AddDays(timeToLoadInDays);

			// The loaded interval is updated before the event is raised, even when no handler is
			// attached. A repeat change inside the widened range is then skipped.
			FragmentsRequested?.Invoke(this, new ChangedIntervalEventArgs(_loadedInterval.TimeFrom, _loadedInterval.TimeTo));
		}
	}
}
