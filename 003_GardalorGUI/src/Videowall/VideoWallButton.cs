/*
 * Tool panel button whose content is a VideoWallPanel built with the two permission flags. The
 * panel's configurator and controller events are re-raised as the button's own, so owners
 * subscribe to the button and never to the panel.
 */
using System;
using System.Windows.Media;

namespace Gardalor.GUI.Videowall
{
    internal class VideoWallButton : ToolPanelButton
    {
        private readonly bool _canConfigureVideowall;

        private readonly bool _canBrowsingVideowall;
        
        public event Action VideowallConfiguratorOpened;

        public event Action VideowallControllerOpened;

        public override bool CanUnselect => true;

        protected override bool PlaceContentAboutButton => true;

        public VideoWallButton(bool canConfigureVideowall, bool canBrowsingVideowall) : 
            base(Localization.Strings.GUI.Videowall.VideowallName, GUISDK.Themes.PathIconDictionary.GetGeometryByName("VideoWall27Px"))
        {
            _canConfigureVideowall = canConfigureVideowall;
            _canBrowsingVideowall = canBrowsingVideowall;
        }

        /// <summary>
        /// Clears both events before the base disposal, so the button keeps no references to its
        /// subscribers afterwards.
        /// </summary>
        public override void Dispose()
        {
            VideowallConfiguratorOpened = null;
            VideowallControllerOpened = null;
            base.Dispose();
        }

        /// <summary>
        /// An existing ContentInstance is returned as it is. Otherwise a new panel is built and its
        /// two events are forwarded through the Raise handlers below.
        /// </summary>
        protected override IUndockableContent TryGetContentInternal()
        {
            base.TryGetContentInternal();
            if (ContentInstance != null)
            {
                return ContentInstance;
            }
            var panel = new VideoWallPanel(_canConfigureVideowall, _canBrowsingVideowall);
            panel.VideowallConfiguratorOpened += RaiseVideowallConfiguratorOpened;
            panel.VideowallControllerOpened += RaiseVideowallControllerOpened;
            return panel;
        }

        private void RaiseVideowallControllerOpened()
        {
            VideowallControllerOpened?.Invoke();
        }

        private void RaiseVideowallConfiguratorOpened()
        {
            VideowallConfiguratorOpened?.Invoke();
        }
    }
}
