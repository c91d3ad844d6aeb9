using System;
using GUISDK.Controls.Trees.ViewModels.Gis;

namespace Gardalor.GUI.Gis.ChannelsSelector
{
    public interface IChannelsSelectorController
    {
        event EventHandler<Guid> NeedCreateIoOnChannel;

        event EventHandler<Guid> NeedEditIoOnChannel;

        void TryAddIoToChannel(IoTreeViewModelContent ioChannelTreeItem);

        void EditIo(IoTreeViewModelContent ioChannelTreeItem);

        void RemoveIo(Guid ioId);

        void SelectElement(BaseObjectModel baseObjectModel);

        void ClearSelection();
    }
}
