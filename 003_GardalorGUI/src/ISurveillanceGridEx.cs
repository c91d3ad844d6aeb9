/*
 * Adds to the surveillance grid a progress bar set in percents and hidden on demand, interactive
 * search with its pattern event, context-menu refresh, channel name labels, layer clearing,
 * archive episode saving, and a switch for size-change handling.
 */
using Gardalor.Config;

namespace Gardalor.GUI
{
    public interface ISurveillanceGridEx : ISurveillanceGrid
    {
        bool SizeChangeHandlersDisabled { get; set; }

        void SetProgress(double percents);

        void HideProgressBar();

        event InteractiveSearchPatternSelectedEventHandler InteractiveSearchPatternSelected;

        void StartInteractiveSearch(int placeIndex);

        void UpdateVideoViewersContextMenu();

        void AttachChannelName(int placeIndex, string channelName);

        void ClearAllAdditionalLayersInViewers();

        void SaveArchiveEpisode(int placeIndex);
    }
}
