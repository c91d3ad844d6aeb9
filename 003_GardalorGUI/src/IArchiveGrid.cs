/*
 * Archive playback grid that joins surveillance-grid features with time navigation: it plays
 * recorded video, shows interactive search results and extra layers in cells, and keeps a time
 * zone. The navigator part below raises PlayTimeChanged as PlayTimeUtc moves and needs config and
 * authentication services to set up its timeline controller.
 */
using System;
using System.Windows;
using Gardalor.Config;
using Gardalor.GUI.InputControllers;

namespace Gardalor.GUI
{
    public interface IArchiveGrid : IDisposable, IArchiveTimeNavigator, ISurveillanceGridEx
    {
        void RaiseOnSelectedChannelsChanged();

        void RaiseOnArchiveGridCellModeChanged();

        TimeZoneInfo TimeZone { get; set; }

        void StopPlaying();

        void ShowInteractiveSearchResult(int placeIndex, DateTime time, Rect position);

        void StartHumanSearch(int placeIndex);

        void ClearVisualizers();

        void SetAdditionalLayerForViewer(FrameworkElement additionalLayerContent, int placeIndex);
    }

    public interface IArchiveTimeNavigator
    {
        event Action PlayTimeChanged;

        DateTime PlayTimeUtc { get; }

        void FindFramesAndFragments(DateTime? findTime = null);

        void InitTimelineController(
            ICommonConfigReader commonConfigReader,
            IUserAuthenticationService userAuthenticationService);
    }
}
