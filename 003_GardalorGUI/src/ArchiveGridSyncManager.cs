using System;
using System.Collections.Generic;
using System.Linq;

namespace Gardalor.GUI
{
    /// <summary>
    /// Просмотрщики архивной сетки, которые воспроизводятся синхронно, по номерам ячеек.
    /// </summary>
    public class ArchiveGridSyncManager
    {
        private readonly SortedDictionary<int, ArchiveGridSyncChannel> _syncChannels = new SortedDictionary<int, ArchiveGridSyncChannel>();

        /// <summary>
        /// Синхронные каналы в порядке ячеек.
        /// </summary>
        public IReadOnlyCollection<ArchiveGridSyncChannel> SyncChannels => _syncChannels.Values.ToList();

        public void PutChannel(int placeIndex, ArchiveViewer archiveViewer)
        {
            _syncChannels[placeIndex] = new ArchiveGridSyncChannel(placeIndex, archiveViewer);
        }

        public void RemoveChannel(int placeIndex)
        {
            _syncChannels.Remove(placeIndex);
        }

        public ArchiveGridSyncChannel FindSyncChannel(int placeIndex)
        {
            ArchiveGridSyncChannel syncChannel;
            return _syncChannels.TryGetValue(placeIndex, out syncChannel) ? syncChannel : null;
        }

        /// <summary>
        /// Каналы ячеек сетки в порядке ячеек (канал, показанный в нескольких ячейках, повторяется).
        /// </summary>
        public List<Guid> GetSelectedChannels()
        {
            return _syncChannels.Values.Select(syncChannel => syncChannel.ArcViewer.ChannelId).ToList();
        }

        /// <summary>
        /// Забывает полученные фрагменты всех каналов (перед запросом фрагментов за новый интервал).
        /// </summary>
        public void ClearFragmensForAllChannels()
        {
            foreach (ArchiveGridSyncChannel syncChannel in _syncChannels.Values)
            {
                syncChannel.ArchiveGridChannelWithFragments = null;
            }
        }
    }
}
