using System;
using Gardalor.Gis;

namespace GUISDK.Controls.Trees.ViewModels.Gis
{
    public class IoTreeViewModelContent
    {
        public Guid ChannelId { get; set; }

        public IoType IoType { get; set; }

        public string Name { get; set; }

        public int IoNumber { get; set; }

        public Guid ObjectId { get; set; }
    }
}
