/*
 * Builds timeline marks from one unified-log query over the selected cameras, capped at 500
 * events. The Alarm filter selects the Common event category. The Action filter adds four fixed
 * action event types. The Analyst filter adds every event type whose sources include one of the
 * analyst filter IDs. All initiator types and initiator IDs are allowed, and the criteria are
 * passed with ComparisonType.Or. Only the events-with-initiator part of the result becomes
 * TimelineEventMark items.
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
	/// Обеспечивает чтение данных об унифицированных событиях из архива с учётом ограничений и параметров фильтрации.
	/// </summary>
	internal class ArchiveUnifieldEventsReader : IArchiveElementReader<TimelineEventMark>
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
		/// Типы событий, связанных с действиями в архиве.
		/// </summary>
		private List<Guid> _actionEventIds = new List<Guid>
		{
			typeof (HttpRequestEvent).GUID,
			typeof (DeviceDoorphoneCallEvent).GUID,
			typeof (SetCameraOutputEvent).GUID,
			typeof (DeviceInputSignalLevelChangedEvent).GUID
		};

		/// <summary>
		/// Конструктор для инициализации новых экземпляров с внешними зависимостями для работы с событиями и конфигурацией.
		/// </summary>
		/// <param name="archiveEventsReader">Работа с событиями архива.</param>
		/// <param name="commonConfigReader">Обработка общей конфигурации.</param>
		public ArchiveUnifieldEventsReader(IArchiveEventsReader archiveEventsReader, ICommonConfigReader commonConfigReader)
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
		public int EventsCountLimit => 500;

		/// <summary>
		/// Получает допустимый временной интервал для чтения данных из архива.
		/// </summary>
		public TimeSpan AllowedIntervalTimeSpan { get; }

		/// <summary>
		/// Получает процент времени, зарезервированного для обеспечения буфера для плавного обновления данных.
		/// </summary>
		public int ReservedIntervalInPercent => 0;

		/// <summary>
		/// Получает асинхронно определённые унифицированные события с указанными фильтрами и параметрами.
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

			UnifiedLogEventsSearchParams searchParams = GetLogEventsSearchParams(filters, analystFilters, fromUtcTime, toUtcTime, selectedCameras);

			// A null result makes eventsWithInitiator null through the null-conditional operator,
			// and the method then returns an empty list.
			FindUnifiedLogEventsResult? findResult = await _archiveEventsReader.FindUnifiedLogEventsAsync(searchParams);
			// ToList runs the sequence once before it is copied into the list.
			var eventsWithInitiator = findResult?.EventsWithInitiator.ToList();

			if (eventsWithInitiator != null)
			{
				eventsList.AddRange(eventsWithInitiator);
			}

			return eventsList.Select(e => new TimelineEventMark(e, _commonConfigReader)).ToList();
		}
		
		/// <summary>
		/// Получает набор параметров поиска, выбранной информации для унифицированных событий в архиве.
		/// </summary>
		/// <param name="filters">Фильтры для выбора действий из архива.</param>
		/// <param name="analystFilters">Фильтры на основе действий аналитиков.</param>
		/// <param name="fromUtcTime">Начальная временная метка для фильтра.</param>
		/// <param name="toUtcTime">Конечная временная метка для фильтра.</param>
		/// <param name="selectedCameras">Список идентификаторов камер, для которых нужно читать события.</param>
		/// <returns>Параметры поиска унифицированных событий в архиве.</returns>
		private UnifiedLogEventsSearchParams GetLogEventsSearchParams(
			List<FilterAction> filters,
			List<Guid> analystFilters,
			DateTime fromUtcTime,
			DateTime toUtcTime,
			List<Guid> selectedCameras)
		{
			SelectedItemsStrict<Guid> selectedArchiveSourceIds = SelectedItemsStrict<Guid>
				.CreateStrictSelective(selectedCameras);

			// Without the Alarm filter, the category selection is CreateNothing instead of an
			// empty strict list.
			SelectedItems<EventCategories> eventCategories = filters.Contains(FilterAction.Alarm)
				? SelectedItems<EventCategories>.CreateSelective(EventCategories.Common)
				: SelectedItems<EventCategories>.CreateNothing();

			// Every declared member of EventInitiatorTypes is listed, so a member added to the
			// enum is included automatically.
			List<EventInitiatorTypes> initiatorItemsList = Enum.GetValues(typeof(EventInitiatorTypes))
				.Cast<EventInitiatorTypes>()
				.ToList();

			SelectedItemsStrict<EventInitiatorTypes> selectedEventInitiatorTypes = SelectedItemsStrict<EventInitiatorTypes>
				.CreateStrictSelective(initiatorItemsList);

			SelectedItems<Guid> allInitiatorIds = SelectedItems<Guid>.CreateAll();

			// Type IDs are resolved on each call, because the analyst part asks the events reader
			// for the current event types.
			SelectedItemsStrict<Guid> selectedArchiveEventTypeIds = GetSelectedEventType(filters, analystFilters);

			return new UnifiedLogEventsSearchParams(
				selectedArchiveSourceIds,
				eventCategories,
				selectedArchiveEventTypeIds,
				fromUtcTime,
				toUtcTime,
				selectedEventInitiatorTypes,
				allInitiatorIds,
				false,
				0,
				EventsCountLimit,
				null,
				ComparisonType.Or);
		}
		
		/// <summary>
		/// Получает выбранные идентификаторы типов унифицированных событий с указанными фильтрами.
		/// </summary>
		/// <param name="filters">Фильтры для выбора действий из архива.</param>
		/// <param name="analystFilters">Фильтры на основе действий аналитиков.</param>
		/// <returns>Выбранные значения типов унифицированных событий</returns>
		private SelectedItemsStrict<Guid> GetSelectedEventType(
			List<FilterAction> filters,
			List<Guid> analystFilters)
		{
			List<Guid> archiveEventIds = new List<Guid>();

			// The four fixed action types are added as one block, regardless of camera or analyst
			// filters.
			if (filters.Contains(FilterAction.Action))
			{
				archiveEventIds.AddRange(_actionEventIds);
			}

			if (filters.Contains(FilterAction.Analyst))
			{
				// Keeps a type when any of its EventSourceIds equals any analyst filter ID.
				// Example: with filters [A], a type with sources [A, B] is kept and a type with
				// [C] is dropped. Empty analyst filters add nothing.
				var analystEventsIds = _archiveEventsReader.GetEventTypes(true, true)
					.Where(e => analystFilters.Any(filter => e.EventSourceIds.Contains(filter)))
					.Select(e => e.Id);

				archiveEventIds.AddRange(analystEventsIds);
			}

			// With neither Action nor Analyst selected, this is a strict selection over an empty
			// list. Duplicate IDs from the two sources are not removed.
			return SelectedItemsStrict<Guid>.CreateStrictSelective(archiveEventIds);
		}
	}
}
