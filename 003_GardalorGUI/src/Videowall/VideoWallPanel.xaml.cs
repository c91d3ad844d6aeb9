/*
 * Content panel for the video wall button. It offers a configurator button and a controller
 * button, each added only when its flag is true. Selecting either button first raises Closed and
 * then the matching opened event, so the host closes the panel before the next view opens. The
 * panel cannot be undocked and always agrees to close.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace Gardalor.GUI.Videowall
{
    public partial class VideoWallPanel : IDisposable, GUISDK.ICloseableContent, IUndockableContent
    {
        public bool IsUndockable => false;

        public event Action Closed;

        public event Action Undocked;

        public event Action VideowallConfiguratorOpened;

        public event Action VideowallControllerOpened;

        /// <summary>
        /// Buttons are added after InitializeComponent because Panel is created from the XAML. With
        /// both flags false the panel shows no buttons.
        /// </summary>
        internal VideoWallPanel(bool canConfigureVideowall, bool canBrowsingVideowall)
        {
            InitializeComponent();
            if (canConfigureVideowall)
            {
                var configureButton = new ToolPanelButton(Localization.Strings.GUI.Videowall.Configurator, GUISDK.Themes.PathIconDictionary.GetGeometryByName("Settings24Px"));
                configureButton.SelectedByUser += ConfigureButtonOnSelected;
                Panel.AddButton(configureButton, Panel);
            }
            if (canBrowsingVideowall)
            {
                var controlButton = new ToolPanelButton(Localization.Strings.GUI.Videowall.Controller, GUISDK.Themes.PathIconDictionary.GetGeometryByName("WallControl27Px"));
                controlButton.SelectedByUser += ControlButtonOnSelected;
                Panel.AddButton(controlButton, Panel);
            }
        }

        /// <summary>
        /// Only detaches subscribers from all four events. No other state is released.
        /// </summary>
        public void Dispose()
        {
            VideowallConfiguratorOpened = null;
            VideowallControllerOpened = null;
            Closed = null;
            Undocked = null;
        }

        public bool TryClose()
        {
            return true;
        }

        /// <summary>
        /// Matches IsUndockable returning false: undocking is unsupported and always throws.
        /// </summary>
        public void Undock(Window owner)
        {
            throw new NotSupportedException();
        }

        private void ConfigureButtonOnSelected()
        {
            RaiseClose();
            RaiseVideowallConfiguratorOpened();
        }

        private void ControlButtonOnSelected()
        {
            RaiseClose();
            RaiseVideowallControllerOpened();
        }

        private void RaiseVideowallControllerOpened()
        {
            VideowallControllerOpened?.Invoke();
        }

        private void RaiseVideowallConfiguratorOpened()
        {
            VideowallConfiguratorOpened?.Invoke();
        }

        private void RaiseClose()
        {
            Closed?.Invoke();
        }
    }
}
