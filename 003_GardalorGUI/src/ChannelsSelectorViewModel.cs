/*
 * Carries the frame decoding service, the root security object description and the time zone
 * settings a channel selector needs. The constructor stores them as read-only properties and does
 * no checks.
 */
using Gardalor.GUI.Timeline;

namespace Gardalor.GUI
{
    internal class ChannelsSelectorViewModel
    {
        public FrameDecodingService FrameDecodingService { get; }
        public ISecObjectDescription RootSecObjectDescription { get; }
        public TimeZoneSettingsProvider TimeZoneSettingsProvider { get; }


        public ChannelsSelectorViewModel(FrameDecodingService frameDecodingService,
            ISecObjectDescription rootSecObject,
            TimeZoneSettingsProvider timeZoneSettingsProvider = null)
        {
            FrameDecodingService = frameDecodingService;
            RootSecObjectDescription = rootSecObject;
            TimeZoneSettingsProvider = timeZoneSettingsProvider; 
        }
    }
}
