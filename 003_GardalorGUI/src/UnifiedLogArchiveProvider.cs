using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Archiving;
using Gardalor.RealTimeFrameProviding;
using GUISDK;

namespace Gardalor.GUI
{
    /// <summary>
    /// Провайдер архива событий единого журнала.
    /// </summary>
    internal class UnifiedLogArchiveProvider : IDisposable, IScrollableListViewArchiveProvider
    {
        private readonly IArchiveEventsReader _archiveEventsReader;

        private UnifiedLogEventsSearchParams _options;

        private UnifiedLogHelper _unifiedLogHelper;

        /// <summary>
        /// Событие, возникающие при получении данных из архива.
        /// </summary>
        public event Action<List<IScrollableListViewItem>> NewItemsFromArchive;


        /// <summary>
        /// Событие, возникающие об окончании получения данных из архива.
        /// </summary>
        public event Action<StatusOfArchiveRequest> EndOfItems;


        /// <summary>
        /// Максимальное количество событий в логике из архива.
        /// </summary>
        public int MaxItemsCountInLogic => 1000;

        ///<summary>
        /// Количество запрашиваемых записей из одного запроса.
        ///</summary>
        public int ArchiveRequestCount => 100;

        /// <summary>
		/// Количество запрашиваемых записей из одного запроса данных с архива чтением в оффлайн.
		/// </summary>
		public static int UnifiedLogArchiveRequestCount => 100; 


        /// <summary>
		/// Конструктор.
		/// </summary>
		public UnifiedLogArchiveProvider(IArchiveEventsReader archiveEventsReader)
        {
            if (archiveEventsReader == null)
            {
                throw new ArgumentNullException(nameof(archiveEventsReader));
            }

            _archiveEventsReader = archiveEventsReader;
        }

        /// <summary>
		/// Освобождение ресурсов.
		/// </summary>
		public void Dispose()
        {
            NewItemsFromArchive = null;
            EndOfItems = null;
        }

        /// <summary>
        /// Установка параметров для получения архива событий.
        /// </summary>
        /// <param name="options">Параметры.</param>
        /// <param name="helper">Хелпер.</param>
        public void SetParams(UnifiedLogEventsSearchParams options, UnifiedLogHelper helper)
        {
            _options = options;
            _unifiedLogHelper = helper;
        }

        /// <summary>
		/// Получить из архива события, находящиеся раньше выбранного времени. (Desc)
		/// </summary>
        public void GetArchiveItemsSortByDesc(DateTime? maxTime, int count)
        {
            var maxTimeFromArchive = maxTime?.ToUniversalTime();

            var realFromTime = _options.FinishTime ?? maxTimeFromArchive;
            var realToTime = maxTimeFromArchive.HasValue && maxTimeFromArchive < realFromTime
                ? maxTimeFromArchive
                : realFromTime;

            SendResults(count, _options.StartTime, realToTime, true);
        }

        /// <summary>
		/// Получить из архива события, находящиеся позже выбранного времени. (Asc)
		/// </summary>
		public void GetArchiveItemsSortByAsc(DateTime? minTime, int count)
        {
            var minTimeFromArchive = minTime?.ToUniversalTime();

            var realFromTime = _options.StartTime ?? minTimeFromArchive;
            var realToTime = minTimeFromArchive.HasValue && minTimeFromArchive > realFromTime
                ? minTimeFromArchive
                : realFromTime;

            SendResults(count, realToTime, _options.FinishTime, false);
        }

        /// <summary>
        /// Запрашивает события из архива и посылает их в таблицу логики.
        /// </summary>
        private async void SendResults(int count, DateTime? fromTime, DateTime? toTime, bool sortByDesc)
        {
            Logger.Get("UnifiedLog").LogInfo("Start search from archive");
            var resultFromArchive = await _archiveEventsReader.FindUnifiedLogEventsAsync(
                new UnifiedLogEventsSearchParams(
                    _options.SelectedChannels,
                    _options.SelectedCategories,
                    _options.SelectedEventTypes,
                    fromTime,
                    toTime,
                    _options.SelectedInitiatorTypes,
                    _options.SelectedInitiators,
                    !sortByDesc,
                    0,
                    _options.Limit + 1
                ));


            var events = new List<IArchiveEventWithInitiator>();
            if (resultFromArchive != null
                && resultFromArchive.EventsWithInitiator != null)
            {
                events.AddRange(resultFromArchive.EventsWithInitiator);
            }

            var items = new List<IScrollableListViewItem>();
            foreach (var archiveEvent in events)
            {
                try
                {
                    var ev = _unifiedLogHelper.GetUnifiedLogItem(archiveEvent);
                    items.Add(ev);
                }
                catch (Exception ex)
                {
                    ex.LogError($@"Bought data from the archive entered the event log: {archiveEvent.RawEvent.GetType().Name}");
                }
            }
            
            if (sortByDesc)
            {
                items.Sort();
            }
            else
            {
                items.Sort();
                items.Reverse();
            }

            Logger.Get("UnifiedLog").LogInfo("Finished search from archive");

            NewItemsFromArchive?.Invoke(items);

            var statusOfArchiveRequest =
                events.Count <= 1
                    ? StatusOfArchiveRequest.NotEnoughItems
                    : StatusOfArchiveRequest.ItemsRetrievedSuccessfully;
            EndOfItems?.Invoke(statusOfArchiveRequest);
        }
    }
}
