using System;
using System.Collections.Generic;

namespace Gardalor.GUI
{
    /// <summary>
    /// Каналы и права окна выгрузки архива.
    /// </summary>
    public class GridArchiveExportParams
    {
        public List<Guid> AllowedChannels { get; set; } = new List<Guid>();

        public List<Guid> InitialSelectedChannels { get; set; } = new List<Guid>();

        /// <summary>
        /// Каналы, архив которых выгружается из устройства.
        /// </summary>
        public List<Guid> DvrChannels { get; set; } = new List<Guid>();

        public List<Guid> ChannelsWithSound { get; set; } = new List<Guid>();

        public Dictionary<Guid, Guid> ChannelTypeIds { get; set; } = new Dictionary<Guid, Guid>();

        public bool CanUserChangeIntervalSettings { get; set; } = true;
    }
}
