using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Gardalor.Config;
using GUISDK.Helpers;

namespace Gardalor.GUI.Doorphone.ViewModels
{
    /// <summary>
    /// Журнал звонков домофонов: последние звонки первыми.
    /// </summary>
    internal class DoorphoneLogViewModel : BaseViewModel
    {
        private readonly global::ArchiveFramesReceiverFabric _archiveFramesReceiverFabric;
        private readonly IChannelsConfigReader _channelsConfigReader;
        private readonly IMultiServerConfigReader _multiServerConfigReader;
        private ArchiveViewerSettings _archiveSetting;
        private ICommand _closeCommand;

        public DoorphoneLogViewModel(global::ArchiveFramesReceiverFabric archiveFramesReceiverFabric,
            IChannelsConfigReader channelsConfigReader, IMultiServerConfigReader multiServerConfigReader)
        {
            _archiveFramesReceiverFabric = archiveFramesReceiverFabric;
            _channelsConfigReader = channelsConfigReader;
            _multiServerConfigReader = multiServerConfigReader;
        }

        public event Action SelectedCallRemoved;

        public event Action NewCallCame;

        public event EventHandler Closing;

        /// <summary>
        /// Настройки архивного просмотрщика журнала: кадры архива каналов конфигурации.
        /// </summary>
        public ArchiveViewerSettings ArchiveSetting => _archiveSetting ?? (_archiveSetting = new ArchiveViewerSettings(
            new ArchiveViewerPresentationFabric(_archiveFramesReceiverFabric, _channelsConfigReader, _multiServerConfigReader)));

        public ObservableCollection<DoorphoneCallViewModel> Events { get; } = new ObservableCollection<DoorphoneCallViewModel>();

        public DoorphoneCallViewModel SelectedEvent
        {
            get { return NotifyPropertyGet(() => SelectedEvent); }
            set { NotifyPropertySet(() => SelectedEvent, value); }
        }

        public ICommand CloseCommand => _closeCommand ?? (_closeCommand = new RelayCommand(o => Closing?.Invoke(this, EventArgs.Empty)));

        public void PushEvent(DoorphoneCallViewModel callViewModel)
        {
            if (callViewModel == null)
                throw new ArgumentNullException(nameof(callViewModel));

            Events.Insert(0, callViewModel);
            NewCallCame?.Invoke();
        }

        public void SelectFirstEvent()
        {
            SelectedEvent = Events.FirstOrDefault();
        }

        public void SetAllEventsOutOfDate(Guid channelId)
        {
            foreach (DoorphoneCallViewModel callViewModel in Events.Where(e => e.ChannelId == channelId))
                callViewModel.IsOutOfDate = true;
        }

        public void HangupLastEvent()
        {
            DoorphoneCallViewModel lastEvent = Events.FirstOrDefault();
            if (lastEvent != null && !lastEvent.IsOutOfDate)
                lastEvent.HangupCommand.Execute(this);
        }

        public void RemoveSelectedEventViewModel()
        {
            DoorphoneCallViewModel selectedEvent = SelectedEvent;
            if (selectedEvent == null)
                return;

            Events.Remove(selectedEvent);
            SelectedEvent = null;
            SelectedCallRemoved?.Invoke();
        }
    }
}
