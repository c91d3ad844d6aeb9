/*
 * Builds the timeline's special-event and bookmark marks for the selected cameras from two
 * separate archive queries. The first query returns special events. It adds one analyst-action
 * event type only when the Analyst filter is on and the analyst filters hold one of two fixed IDs.
 * The second query returns bookmark events, and a raw query option limits it to the requested UTC
 * window. The two queries run one after the other, their results are joined in that order, and
 * each event becomes a TimelineEventMark built with the common config reader. The class keeps no
 * mutable state, so calls do not depend on each other.
 */
#nullable enable

using Gardalor.Archiving;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Gardalor.GUI
{
	/// <summary>
	/// Обеспечивает чтение данных о особых событиях из архива с учётом ограничений и параметров фильтрации.
	/// </summary>
	internal class ArchiveSpecialEventsReader : IArchiveElementReader<TimelineEventMark>
	{
		/// <summary>
		/// Работа с событиями архива.
		/// </summary>
		private readonly IArchiveEventsReader _archiveEventsReader;

		/// <summary>
		/// Обработка общей конфигурации.
		/// </summary>
		private readonly ICommonConfigReader _commonConfigReader;

		/// <summary>
		/// Конструктор для инициализации новых экземпляров с внешними зависимостями для работы с событиями и конфигурацией.
		/// </summary>
		/// <param name="archiveEventsReader">Работа с событиями архива.</param>
		/// <param name="commonConfigReader">Обработка общей конфигурации.</param>
		public ArchiveSpecialEventsReader(IArchiveEventsReader archiveEventsReader, ICommonConfigReader commonConfigReader)
		{
			_archiveEventsReader = archiveEventsReader;
			_commonConfigReader = commonConfigReader;
			// The property is getter-only, so this one-hour value is fixed for the reader's
			// lifetime.
			AllowedIntervalTimeSpan = TimeSpan.FromHours(1.0);
		}

		/// <summary>
		/// Получает максимальное количество событий, которые могут быть прочитаны.
		/// </summary>
		public int EventsCountLimit => 1000;

		/// <summary>
		/// Получает допустимый временной интервал для чтения данных из архива.
		/// </summary>
		public TimeSpan AllowedIntervalTimeSpan { get; }

		/// <summary>
		/// Получает процент времени, зарезервированного для обеспечения буфера для плавного обновления данных.
		/// </summary>
		public int ReservedIntervalInPercent => 0;

		/// <summary>
		/// Получает асинхронно определённые особые события с указанными фильтрами и параметрами.
		/// </summary>
		/// <param name="filters">Фильтры для выбора действий из архива.</param>
		/// <param name="analystFilters">Фильтры на основе действий аналитиков.</param>
		/// <param name="selectedCameras">Список идентификаторов камер, для которых нужно читать события.</param>
		/// <param name="fromUtcTime">Начальная временная метка для фильтра.</param>
		/// <param name="toUtcTime">Конечная временная метка для фильтра.</param>
		/// <returns>Список меток событий таймлайна с определённой информацией.</returns>
		public async Task<List<TimelineEventMark>> ReceiveAsync(
			List<FilterAction> filters,
			List<Guid> analystFilters,
			List<Guid> selectedCameras,
			DateTime fromUtcTime,
			DateTime toUtcTime)
		{
			List<IArchiveEvent> eventsList = new List<IArchiveEvent>();

			// The special-event query is awaited to completion before the bookmark query is built,
			// so the two never overlap.
			SpecialEventsSearchParams searchParams = GetSpecialEventsSearchParams(filters, analystFilters, fromUtcTime, toUtcTime, selectedCameras);

			FindSpecialEventsResult? findResult = await _archiveEventsReader.FindSpecialEventsAndGroupsAsync(searchParams);

			// A null result adds nothing, and the method still goes on to the bookmark query.
			if (findResult != null)
			{
				eventsList.AddRange(findResult.Events);
			}

			// The variable is reused for the bookmark query, so the first query's parameters are
			// no longer reachable after this line.
			searchParams = GetArchiveMarkEventsSearchParams(filters, fromUtcTime, toUtcTime, selectedCameras);

			findResult = await _archiveEventsReader.FindSpecialEventsAndGroupsAsync(searchParams);

			if (findResult != null)
			{
				eventsList.AddRange(findResult.Events);
			}

			// Special events come first and bookmarks after them, in the order each query
			// returned. An event returned by both queries would produce two marks, because nothing
			// removes duplicates.
			return eventsList.Select(e => new TimelineEventMark(e, _commonConfigReader)).ToList();
		}

		/// <summary>
		/// Получает параметры поиска особых событий для указанного периода и камер в архиве.
		/// </summary>
		/// <param name="filters">Фильтры для выбора действий из архива.</param>
		/// <param name="analystFilters">Фильтры на основе действий аналитиков.</param>
		/// <param name="fromUtcTime">Начальная временная метка для фильтра.</param>
		/// <param name="toUtcTime">Конечная временная метка для фильтра.</param>
		/// <param name="selectedCameras">Список идентификаторов камер, для которых нужно читать события.</param>
		/// <returns>Параметры поиска особых событий.</returns>
		private SpecialEventsSearchParams GetSpecialEventsSearchParams(
			List<FilterAction> filters,
			List<Guid> analystFilters,
			DateTime fromUtcTime,
			DateTime toUtcTime,
			List<Guid> selectedCameras)
		{
			// Both conditions must hold. For example, the Analyst filter with neither fixed ID
			// gives false, and a matching ID without the Analyst filter also gives false.
			bool isAnalystActionEventsSelected =
				(analystFilters.Contains(new Guid("74C3C7B3-21CC-440D-9AE4-8A041EADC240")) || analystFilters.Contains(new Guid("F5F3730A-715B-402D-A660-EAAE2832A613"))) &&
				filters.Contains(FilterAction.Analyst);

			// When the flag is false this list stays empty, and it is still passed as a strict
			// selection below.
			List<Guid> archiveEventIds = new List<Guid>();
			if (isAnalystActionEventsSelected)
			{
				archiveEventIds.Add(new Guid("427F1CC3-2C2F-4F50-8865-56AE99C3610D"));
			}

			// Camera IDs are wrapped as a strict selection, and event categories are left
			// unrestricted with CreateAll.
			SelectedItemsStrict<Guid> selectedArchiveSourceIds = SelectedItemsStrict<Guid>.CreateStrictSelective(selectedCameras);
			SelectedItems<EventCategories> selectedEventCategories = SelectedItems<EventCategories>.CreateAll();
			SelectedItemsStrict<Guid> selectedArchiveEventTypeIds = SelectedItemsStrict<Guid>.CreateStrictSelective(archiveEventIds);

			return new SpecialEventsSearchParams(
				selectedArchiveSourceIds,
				Guid.Empty,
				selectedEventCategories,
				fromUtcTime,
				toUtcTime,
				true,
				0,
				EventsCountLimit,
				null,
				null,
				true,
				selectedArchiveEventTypeIds);
		}

		/// <summary>
		/// Получает параметры поиска особых событий в архиве по меткам.
		/// </summary>
		/// <param name="filters">Фильтры для выбора действий из архива.</param>
		/// <param name="fromUtcTime">Начальная временная метка для фильтра.</param>
		/// <param name="toUtcTime">Конечная временная метка для фильтра.</param>
		/// <param name="selectedCameras">Список идентификаторов камер, для которых нужно читать события.</param>
		/// <returns>Параметры поиска особых событий.</returns>
		private SpecialEventsSearchParams GetArchiveMarkEventsSearchParams(
			List<FilterAction> filters,
			DateTime fromUtcTime,
			DateTime toUtcTime,
			List<Guid> selectedCameras)
		{
			List<Guid> archiveMarkEventIds = new List<Guid>();
			if (filters.Contains(FilterAction.Bookmarks))
			{
				// The bookmark type ID comes from the runtime GUID of the ArchiveMarkEvent type,
				// not from a literal.
				archiveMarkEventIds.Add(typeof(ArchiveMarkEvent).GUID);
			}

			// Column 0 is bounded on both sides by the caller's UTC window, inclusively, and
			// ordered with the true flag. This is where the requested range is applied for
			// bookmarks.
			RawQueryOptions options = new RawQueryOptions();
			options.AddComparison(0, ArchiveDbDataComparisonTypes.MoreOrEqual, fromUtcTime);
			options.AddComparison(0, ArchiveDbDataComparisonTypes.LessOrEqual, toUtcTime);
			// The positional arguments match the special-event builder above except for three: the
			// fixed time range, the raw options in place of the first null, and the bookmark type
			// selection.
			options.AddOrderBy(0, true);

			SelectedItemsStrict<Guid> selectedArchiveSourceIds = SelectedItemsStrict<Guid>.CreateStrictSelective(selectedCameras);
			SelectedItems<EventCategories> selectedEventCategories = SelectedItems<EventCategories>.CreateAll();
			SelectedItemsStrict<Guid> selectedArchiveEventTypeIds = SelectedItemsStrict<Guid>.CreateStrictSelective(archiveMarkEventIds);

			// The time arguments here are DateTime.MinValue to the current UTC time, not the
			// caller's window. The window is applied only through the raw options built above.
			return new SpecialEventsSearchParams(
				selectedArchiveSourceIds,
				Guid.Empty,
				selectedEventCategories,
				DateTime.MinValue,
				DateTime.UtcNow,
				true,
				0,
				EventsCountLimit,
				null,
				options,
				true,
				selectedArchiveEventTypeIds);
		}
	}
}
