/*
 * Carries the name, channel count and header flag of a newly created local view; the header flag
 * is true when the caller omits it.
 */
using System;

namespace Gardalor.GUI.LocalViews
{
    internal class LocalViewCreatedEventArgs: EventArgs
    {
        public LocalViewCreatedEventArgs(string name, int channelsCount, bool useHeader = true)
        {
            UseHeader = useHeader;
            Name = name;
            ChannelsCount = channelsCount;
        }

        public string Name { get; }
        public int ChannelsCount { get; }
        public bool UseHeader { get; }
    }
}
