/*
 * Extends the channel provider and grid controller contracts with placing a list of channel Guids
 * into an optimal view.
 */
using System;
using System.Collections.Generic;

namespace Gardalor.GUI.LocalViews
{
    public interface IChannelsInViewController : IChannelsProvider, IChannelsInGridController
    {
        void SetChannelsInOptimalView(List<Guid> channels);
    }
}
