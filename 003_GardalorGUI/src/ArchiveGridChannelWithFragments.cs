/*
 * Bundles one archive grid channel's place index, id, name and record fragments into one object
 * whose properties can be set only by its constructor.
 */
using System;
using System.Collections.Generic;

namespace Gardalor.GUI
{
    using System;

    using Gardalor.Archiving;
    using Gardalor.NewArchive;

    public class ArchiveGridChannelWithFragments
    {
        public int PlaceIndex { get; private set; }
        public Guid ChannelId { get; private set; }
        public string ChannelName { get; private set; }
        public List<RecordFragment> Fragments { get; private set; }

        public ArchiveGridChannelWithFragments(int placeIndex, Guid channelId, string channelName, List<RecordFragment> fragments)
        {
            this.PlaceIndex = placeIndex;
            this.ChannelId = channelId;
            this.ChannelName = channelName;
            // Stores the caller's list itself, not a copy, so later changes made through either
            // reference show up in both.
            this.Fragments = fragments;
        }
    }
}
