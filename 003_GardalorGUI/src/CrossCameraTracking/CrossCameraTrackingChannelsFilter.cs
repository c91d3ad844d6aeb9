/*
 * Holds the channels allowed for cross-camera tracking and the subset the user has selected, and
 * offers a modal settings window to change that subset. ShowSettings wires a view model and a view
 * into a styled window. Each selection change copies the view's selected channels into
 * _selectedChannels and raises ChannelsConfigChanged, so consumers can reread GetSelectedChannels.
 * Until the dialog changes anything, the selection is the allowed list itself.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using GUISDK.Controls;
using GUISDK.Themes;
using Localization;


namespace Gardalor.GUI.CrossCameraTracking
{
    internal class CrossCameraTrackingChannelsFilter : IDisposable, IChannelsProvider, ILPanelSettingsController
    {
        private readonly ISecObjectDescription _rootSecObjectDescription;
        private readonly List<Guid> _allowedChannels;
        private readonly FrameDecodingService _frameDecodingService;

        private List<Guid> _selectedChannels;

        public event Action ChannelsConfigChanged;

        public PathGeometry SettingsIcon
        {
            get { return PathIconDictionary.GetGeometryByName("CrossCamera32Px"); }
        }

        public string SettingsDescription
        {
            get { return Strings.GUI.CrossCameraTracking.CameraFilter; }
        }

        internal CrossCameraTrackingChannelsFilter(
            ISecObjectDescription rootSecObjectDescription,
            List<Guid> allowedChannels,
            FrameDecodingService frameDecodingService)
        {
            if (rootSecObjectDescription == null)
            {
                throw new ArgumentNullException("rootSecObjectDescription");
            }
            if (allowedChannels == null)
            {
                throw new ArgumentNullException("allowedChannels");
            }
            if (frameDecodingService == null)
            {
                throw new ArgumentNullException("frameDecodingService");
            }

            _rootSecObjectDescription = rootSecObjectDescription;
            _allowedChannels = allowedChannels;
            _frameDecodingService = frameDecodingService;

            // Starts out as the same list instance as _allowedChannels, so everything allowed
            // counts as selected.
            _selectedChannels = allowedChannels;
        }

        public void Dispose()
        {
            // Dropping all subscribers stops later selection changes from reaching them.
            ChannelsConfigChanged = null;
        }

        public void ShowSettings()
        {
            var viewModel = new CrossCameraChannelsFilterViewModel(this, _frameDecodingService, _rootSecObjectDescription);
            var view = new CrossCameraChannelsFilterView()
            {
                DataContext = viewModel,
                ChannelsSelector =
                {
                    ChannelsProvider = viewModel.ChannelsProvider
                }
            };

            var window = new McStyledWindow()
            {
                Content = view,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                Title = Strings.GUI.CrossCameraTracking.ChannelsFilterTitle
            };

            // Fires while the dialog is still open, so subscribers can react to each change before
            // the window closes.
            viewModel.ChannelsSelectedChanged +=
                () =>
                {
                    _selectedChannels = view.ChannelsSelector.GetSelectedChannels();

                    RaiseChannelsConfigChanged();
                };

            // The view model closes the window through this callback; ShowDialog below blocks
            // until then.
            viewModel.Closed +=
                () =>
                {
                    window.Close();
                };

            window.ShowDialog();
        }

        public List<Guid> GetAllowedChannels()
        {
            // Returns the stored list itself rather than a copy, so changes made by callers are
            // seen here too.
            return _allowedChannels;
        }

        public List<Guid> GetSelectedChannels()
        {
            return _selectedChannels;
        }

        protected virtual void RaiseChannelsConfigChanged()
        {
            Action handler = ChannelsConfigChanged;
            if (handler != null)
            {
                handler();
            }
        }
    }
}
