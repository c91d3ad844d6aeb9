using System;
using System.Collections.Generic;
using System.Linq;
using GUISDK;

namespace Gardalor.GUI
{
	/// <summary>
	/// Провайдер, который обеспечивает работу в реальном времени для прокручиваемой таблицы.
	/// </summary>
	internal class ScrollableListViewRealTimeProvider : IScrollableListViewRealTimeProvider
	{
        /// <summary>
        /// Сгенерировать элемент для окна событий.
        /// </summary>
        public void GenerateEventsWindowItem(List<UnifiedLogListViewItem> ev, UnifiedLogHelper helper)
        {
            var eventItems = ev.Cast<IScrollableListViewItem>().ToList();
            eventItems.Sort();
            NewItemCame?.Invoke(eventItems);
        }

        /// <summary>
        /// Событие, возникающие при появлении новых сообщений.
        /// </summary>
        public event Action<List<IScrollableListViewItem>> NewItemCame;
	}
}
