/*
 * Carries one export progress update: a percentage, a visibility, and either a target channel or a
 * flag marking the update as independent of any channel.
 */
using System;
using System.Windows;

namespace Gardalor.GUI
{
    internal class ExportingProgressParams
    {
        public readonly int PercentProgress;
        public readonly Visibility Visibility;
        public readonly Guid ChannelId;
        public readonly bool IngoreChannelId;

        public ExportingProgressParams(Guid channelId, int percentProgress, Visibility visibility)
            : this(channelId, false, percentProgress, visibility)
        {
        }

        /// <summary>
        /// Defaults visibility to Visible, so (id, 40) gives 40 percent shown for that channel with
        /// IngoreChannelId false.
        /// </summary>
        public ExportingProgressParams(Guid channelId, int percentProgress)
            : this(channelId, percentProgress, Visibility.Visible)
        {
        }

        /// <summary>
        /// Channel-less form: sets ChannelId to Guid.Empty and IngoreChannelId to true.
        /// </summary>
        public ExportingProgressParams(int percentProgress, Visibility visibility)
            : this(Guid.Empty, true, percentProgress, visibility)
        {
        }

        private ExportingProgressParams(Guid channelId, bool ingoreChannelId, int percentProgress, Visibility visibility)
        {
            ChannelId = channelId;
            PercentProgress = percentProgress;
            Visibility = visibility;
            IngoreChannelId = ingoreChannelId;
        }
    }
}
