/*
 * A tool-panel button that opens a channel selection panel. On first request it builds a
 * ChannelsInGridSelector from the external data and the time-zone provider. The selector is
 * wrapped in dark-themed undockable content, placed level with the button inside its ToolPanel.
 * Cancel requests from the selector are passed on through the button's own Cancelling event. Later
 * requests return the content that already exists.
 */
namespace Gardalor.GUI
{
    using System;
    using System.Windows;
    
    using GUISDK.Helpers;

    using Gardalor.GUI.Common;
    using Gardalor.RealTimeFrameProviding;

    using GUISDK;
    using Security.DigitalSignature;
    using Localization;

    internal class ChannelsSelectorButton : ToolPanelButton {

        private IToolPanelExternalData _externalData;
        private readonly ITimeZoneSettingsProvider _timeZoneSettingsProvider;


        /// <summary>
        /// The selection on this button can be cleared.
        /// </summary>
        public override bool CanUnselect {
            get { return true; }
        }
        public event Action Cancelling;

        protected override bool UseHorizontalAligmentStretch {
            get { return false; }
        }


        /// <summary>
        /// The time-zone provider must be a concrete TimeZoneSettingsProvider, because
        /// TryGetContentInternal casts it. Any other implementation throws InvalidCastException
        /// there.
        /// </summary>
        public ChannelsSelectorButton(IToolPanelExternalData externalData, ITimeZoneSettingsProvider timeZoneSettingsProvider)
            : base(Strings.GUI.ToolPanel.Channels, "Camera") {

            _externalData = externalData;
            _timeZoneSettingsProvider = timeZoneSettingsProvider;
            PlaceContentAboutButton = false;
        }
        /// <summary>
        /// Clears the external data and removes every Cancelling subscriber, so the button no
        /// longer holds references to them.
        /// </summary>
        public override void Dispose() {
            _externalData = null;
            this.Cancelling = null;
            base.Dispose();
        }

        /// <summary>
        /// The base call and the scroll viewer setup happen on every request, even when the
        /// existing content is returned.
        /// </summary>
        protected override IUndockableContent TryGetContentInternal() {
            base.TryGetContentInternal();
            SdkGui.InitializeDarkScrollViewer();

            if (this.ContentInstance != null) {
                return this.ContentInstance;
            }

            // Both casts need the concrete types, or an InvalidCastException is thrown. The
            // selector's Cancelling is forwarded through RaiseCancelling.
            var channelsInGridSelector = new ChannelsInGridSelector(_externalData, (FrameDecodingService)_externalData.FrameDecodingService, _externalData.RootSecObject, (TimeZoneSettingsProvider)_timeZoneSettingsProvider);
            channelsInGridSelector.Cancelling += RaiseCancelling;

            // Stays at (0,0) if finding the ToolPanel or translating the point throws, so the
            // content then has a top margin of 0.
            Point cameraMenuPosition = new Point();
            try {
                var toolPanel = AncestorHelper.FindVisualParent<ToolPanel>(this);
                // The button's top-left corner in ToolPanel coordinates. For example, a button 120
                // pixels down the panel gives a top margin of 120, so the content lines up with
                // the button.
                cameraMenuPosition = this.TranslatePoint(new Point(0, 0), toolPanel);
            }
            catch (Exception ex) {
                Logger.LogError(ex, "Failed to determine the position of the camera selection buttons relative to ToolPanel");
            }

            return new UndockableContent(Strings.GUI.MainWindow.ChannelSelectionDialogTitle, false, true, channelsInGridSelector) {
                IsLightTheme = false,

                VerticalAlignment = VerticalAlignment.Top,
                Margin = new Thickness(0.0, cameraMenuPosition.Y, 0.0, 0.0),

                HorizontalAlignment = HorizontalAlignment.Stretch,
                HorizontalContentAlignment = HorizontalAlignment.Stretch,
            };
        }
        private void RaiseCancelling() {
            this.Cancelling?.Invoke();
        }
    }
}
