/*
 * Pairs a grid place index with the ArchiveViewer shown there, plus a writable slot for that
 * channel's fragment data, which stays null until assigned.
 */
using System;

namespace Gardalor.GUI
{
    public class ArchiveGridSyncChannel
    {
        public readonly int PlaceIndex;
        public readonly ArchiveViewer ArcViewer;
        public ArchiveGridChannelWithFragments ArchiveGridChannelWithFragments;

        public ArchiveGridSyncChannel(int placeIndex, ArchiveViewer arcViewer)
        {
            // A missing viewer fails here at construction, not at some later use.
            if (arcViewer == null)
            {
                throw new ArgumentNullException("arcViewer");
            }

            this.PlaceIndex = placeIndex;
            this.ArcViewer = arcViewer;
        }
    }
}
