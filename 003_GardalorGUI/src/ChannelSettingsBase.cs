/*
 * Declares the callback type that carries a channel's ChannelSettings object.
 */
namespace Gardalor.GUI
{
    using System.Windows;
    using Gardalor.Analysis.TrackerNS;
    
    public delegate void ChannelSettingsBaseHandler(ChannelSettings settings);
}
