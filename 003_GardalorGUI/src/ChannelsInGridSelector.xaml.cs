/*
 * Hosts a channel selector and connects it to a grid controller. The selector gets its allowed and
 * preselected channel lists by calling back into this control as IChannelsProvider, and the
 * controller's ChannelsConfigChanged is passed on to the selector through the same interface. The
 * set-channels command reads the selector's checked channels and hands them to
 * SetChannelsInOptimalView on the controller. The cancel command only raises Cancelling for the
 * host to handle. The owner must call Dispose, because that is the only place the subscription to
 * the controller is removed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Input;
using Gardalor.GUI.LocalViews;
using GUISDK;
using JetBrains.Annotations;
using System.Collections.Generic;

namespace Gardalor.GUI
{
	/// <summary>
	/// Interaction logic for ChannelsInGridSelector.xaml
	/// </summary>
	public partial class ChannelsInGridSelector : IDisposable, ICloseableContent, INotifyPropertyChanged, IChannelsProvider
	{
		public event Action Closed;
		public event Action Cancelling;

		private readonly IChannelsInViewController _channelsController;
		private ICommand _setChannelsInViewCommand;
		private ICommand _cancelCommand;
		/// <summary>
		/// Private backing event for the explicit IChannelsProvider.ChannelsConfigChanged, so only
		/// code holding the provider interface can subscribe to it.
		/// </summary>
		private event Action ChannelsConfigChanged;

		event Action IChannelsProvider.ChannelsConfigChanged
		{
			add { ChannelsConfigChanged += value; }
			remove { ChannelsConfigChanged -= value; }
		}

		public event PropertyChangedEventHandler PropertyChanged;

		internal ChannelsInGridSelector(IChannelsInViewController channelsController, FrameDecodingService frameDecodingService, ISecObjectDescription rootSecObjectDescription, TimeZoneSettingsProvider timeZoneSettingsProvider)
        {
            // Runs before anything else so the named ChannelsSelector element exists when its
            // DataContext and ChannelsProvider are set below.
            InitializeComponent();

			if (channelsController == null)
				throw new GardalorException("EXTERNAL DATA for camera selection compotent in grid = null");

            if (rootSecObjectDescription == null)
               throw new ArgumentNullException("rootSecObjectDescription");
			_channelsController = channelsController;
			ChannelsSelector.DataContext = new ChannelsSelectorViewModel(frameDecodingService, rootSecObjectDescription, timeZoneSettingsProvider);
			// From here on the selector calls back into GetAllowedChannels and GetSelectedChannels
			// below, which both read from the controller.
			ChannelsSelector.ChannelsProvider = this;

			SetChannelsInViewCommand = new RelayCommand(SetChannelsInView);
			CancelCommand = new RelayCommand(Cancel);
			// The controller holds a reference to this control through this handler until Dispose
			// unsubscribes it.
			channelsController.ChannelsConfigChanged += ExternalDataOnGridModeChanged;
		}

		public bool CreateViewsAvailable
		{
			get { return Gardalor.Support.AuthBase.CurrentUser.Group.CanCreateViews; }
		}

		public ICommand CancelCommand
		{
			get { return _cancelCommand; }
			private set
			{
				if (_cancelCommand == value)
				{
					return;
				}
				_cancelCommand = value;
				OnPropertyChanged("CancelCommand");
			}
		}

		public ICommand SetChannelsInViewCommand
		{
			get { return _setChannelsInViewCommand; }
			private set
			{
				if (_setChannelsInViewCommand == value)
				{
					return;
				}
				_setChannelsInViewCommand = value;
				OnPropertyChanged("SetChannelsInViewCommand");
			}
		}

		[NotifyPropertyChangedInvocator]
		public void OnPropertyChanged(string propertyName)
		{
			var handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Without the unsubscribe at the end, later controller changes would still reach a
		/// disposed selector.
		/// </summary>
		public void Dispose()
		{
			ChannelsSelector.Dispose();
			PropertyChanged = null;
			Closed = null;
			Cancelling = null;
			_channelsController.ChannelsConfigChanged -= ExternalDataOnGridModeChanged;
		}

		public bool TryClose()
		{
			// Closing is always allowed; there is nothing to confirm.
			return true;
		}

		private void Cancel(object o)
		{
			if (Cancelling != null)
				Cancelling();
		}

		/// <summary>
		/// Re-raises the controller's notification unchanged, and does nothing when no selector has
		/// subscribed.
		/// </summary>
		private void ExternalDataOnGridModeChanged()
		{
			var handler = ChannelsConfigChanged;
			if (handler != null)
			{
				handler();
			}
		}

		private void SetChannelsInView(object o)
		{
			List<Guid> selectedChannels =  ChannelsSelector.GetSelectedChannels();
			_channelsController.SetChannelsInOptimalView(selectedChannels);
		}

		List<Guid> IChannelsProvider.GetAllowedChannels()
		{
			return _channelsController.GetAllowedChannels();
		}

		List<Guid> IChannelsProvider.GetSelectedChannels()
		{
			return _channelsController.GetSelectedChannels();
		}
    }
}
