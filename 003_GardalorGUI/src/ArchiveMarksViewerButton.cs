/*
 * Tool panel button that builds the archive marks viewer on request and wraps it in undockable
 * content. The viewer gets the channel configuration, a channel name provider built from it, and
 * the shared archive frame provider. Which interactive windows provider it receives depends on the
 * current grid mode. The base class's ContentInstance is the shared state checked first: when it
 * is set, creation is skipped.
 */
using GUIcommon.RealTimeFrameProviding;

using GUISDK;
using GUISDK.Themes;

namespace Gardalor.GUI
{
    internal class ArchiveMarksViewerButton : ToolPanelButton
    {
        private readonly IToolPanelExternalData _externalData;
        private readonly IGridModesController _gridModesController;

        public ArchiveMarksViewerButton(IToolPanelExternalData externalData, IGridModesController gridModesController)
            : base(Localization.Strings.GUI.MainWindow.EventsLogButton, PathIconDictionary.GetTemplateByName("Log32Px"))
        {
            _externalData = externalData;
            _gridModesController = gridModesController;
        }

        protected override IUndockableContent TryGetContentInternal()
        {
            var content = ContentInstance;
            // When the base already holds content, it is returned unchanged and nothing below is
            // created.
            if (ContentInstance != null)
            {
                return content;
            }

            var clientConfigsProvider = _externalData.GuardController.ClientConfigsProvider;
            var channelNameProvider = new ChannelNameProvider(clientConfigsProvider.ChannelsConfig);
            var archiveEventsReader = AOManager.ClientsDataProxy.FrameProvider;

            // In user grid mode the viewer keeps the locally created
            // FakeInteractiveWindowsProvider. In every other mode the external data object is
            // passed in its place.
            IInteractiveWindowsProvider localInteractiveWindowsProvider = new ArchiveMarks.Viewer.FakeInteractiveWindowsProvider();

            if (_gridModesController.CurrentGridMode != Config.GridModes.UserMode)
            {
                localInteractiveWindowsProvider = _externalData;
            }

            var viewer = ArchiveMarks.ArchiveMarksCreator.Create(clientConfigsProvider, 
                                                                 channelNameProvider, 
                                                                 archiveEventsReader,
                                                                 localInteractiveWindowsProvider,
                                                                 _externalData.SequencesArchiveDaysProvider);

            content = new UndockableContent(Localization.Strings.GUI.ArchiveMarksViewer.Title, true, true, viewer);
            return content;
        }
    }
}
