/*
 * Declares the contract for a channel settings control. It draws recognition, cluster and count
 * results and receives raw frames, raises settings changes, and imitates a dialog window through
 * Closed, DialogResult and ShowDialog. Init supplies the channel id and both settings objects.
 */
namespace Gardalor.GUI
{
    using System;
    using Gardalor.Analysis.TrackerNS;

    public interface ISettingsChannelControl
    {
        void DrawRecogRes(RecogResult res);

        void DrawClusterRes(System.Windows.Size clusterSize);

        void DrawCountRes(int inCount, int outCount);

        void ShowFpsMessage(bool warning, double fps);

        /// <summary>
        /// Frame pixels arrive as a raw byte buffer, described by width, height, offset, stride and
        /// bpp.
        /// </summary>
        void OnNewFrameCame(int width, int height, int offset, int stride, Byte[] pixels, int bpp);

        event ChannelSettingsBaseHandler ChannelSettingsChanged;

        /// <summary>
        /// Simulation of original window closing. Is invoked from code behind.
        /// </summary>
        event EventHandler Closed;
        
        /// <summary>
        /// Simulation of original window closing. Is invoked from code behind.
        /// Set instead of System.Windows.Window.Result
        /// </summary>
        bool? DialogResult { get; set; }

        void Init(Guid channelId, ChannelSettings channelSettings, Gardalor.Analysis.TrackerNS.GeneralSettings generalSettings);

        ChannelSettings Settings { get; }

        Gardalor.Analysis.TrackerNS.GeneralSettings GeneralSettings { get; }

        bool? ShowDialog();

        void ResetCounters();
    }
}
