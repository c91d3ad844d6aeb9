/*
 * Three channel-facing contracts: a grid whose layout type can be read and set; a provider of
 * allowed and selected channel ids that signals config changes; and a controller extending that
 * provider to select, focus, place and remove channels.
 */
using System;
using System.Collections.Generic;
using Gardalor.Config;

namespace Gardalor.GUI
{
    public interface IChannelsGrid : IDisposable
    {
        /// <summary>
        /// Тип камерной сетки
        /// </summary>
        GridTypes GridType { get; set; }
    }

    public interface IChannelsInGridController : IChannelsProvider
    {
        event Action<Guid> ChannelFocused;

        void SelectChannels(List<Guid> channels);

        void FocuseChannel(Guid channel);

        void PutChannel(Guid channel);

        void RemoveChannel(Guid channel);

        void RaiseOnSelectedChannelsChanged();
    }

    public interface IChannelsProvider
    {
        event Action ChannelsConfigChanged;

        List<Guid> GetAllowedChannels();

        List<Guid> GetSelectedChannels();
    }
}
