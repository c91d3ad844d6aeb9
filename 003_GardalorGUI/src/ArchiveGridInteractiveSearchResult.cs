/*
 * Holds one interactive search hit in the archive grid: the request id, the place index, the time
 * and a WPF Rect position, all fixed at construction.
 */
namespace Gardalor.GUI
{
    using System;
    using System.Windows;

    internal class ArchiveGridInteractiveSearchResult
    {
        public readonly int PlaceIndex;

        public readonly Guid ReqId;

        public readonly Rect Position;

        public readonly DateTime Time;

        /// <summary>
        /// The request id comes first here, unlike the field order.
        /// </summary>
        public ArchiveGridInteractiveSearchResult(Guid reqId, int placeIndex, DateTime time, Rect position)
        {
            this.PlaceIndex = placeIndex;

            this.ReqId = reqId;

            this.Position = position;

            this.Time = time;
        }
    }
}
