using System;

namespace Gardalor.Archiving.ArchiveExport
{
    public class ExportArchiveRepresentFrameEventArgs : EventArgs
    {
        public ExportArchiveRepresentFrameEventArgs(Guid channelId, double percentProgress, double time, double fps, bool endProcessing)
        {
            ChannelId = channelId;
            PercentProgress = percentProgress;
            Time = time;
            Fps = fps;
            EndProcessing = endProcessing;
        }

        public Guid ChannelId { get; }

        /// <summary>
        /// Доля выгруженного интервала канала, в процентах.
        /// </summary>
        public double PercentProgress { get; }

        /// <summary>
        /// Время с начала выгрузки, в секундах.
        /// </summary>
        public double Time { get; }

        public double Fps { get; }

        public bool EndProcessing { get; }
    }
}
