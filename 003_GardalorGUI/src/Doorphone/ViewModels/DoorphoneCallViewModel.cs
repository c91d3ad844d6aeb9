using System;
using System.Windows.Input;
using Gardalor.RealTimeFrameProviding;
using GUISDK.Helpers;

namespace Gardalor.GUI.Doorphone.ViewModels
{
    /// <summary>
    /// Звонок домофона в журнале: ответ на него и завершение.
    /// </summary>
    internal class DoorphoneCallViewModel : DoorphoneGenericEventViewModel
    {
        private readonly IRtChannelsProvider _rtChannelsProvider;
        private readonly Guid _acceptorId;
        private ICommand _answerCommand;
        private ICommand _hangupCommand;

        public DoorphoneCallViewModel(IRtChannelsProvider rtChannelsProvider, Guid acceptorId, CoreEventModel coreEventModel, string channelName)
        {
            if (rtChannelsProvider == null)
                throw new ArgumentNullException(nameof(rtChannelsProvider));
            if (coreEventModel == null)
                throw new ArgumentNullException(nameof(coreEventModel));

            _rtChannelsProvider = rtChannelsProvider;
            _acceptorId = acceptorId;
            ChannelId = coreEventModel.ChannelId;
            ChannelName = channelName;
            CallTimeUtc = DateTime.UtcNow;
        }

        public Guid ChannelId { get; }

        public string ChannelName { get; }

        public DateTime CallTimeUtc { get; }

        public DateTime CallAcceptedTimeUtc
        {
            get { return NotifyPropertyGet(() => CallAcceptedTimeUtc); }
            private set { NotifyPropertySet(() => CallAcceptedTimeUtc, value); }
        }

        public bool IsOutOfDate
        {
            get { return NotifyPropertyGet(() => IsOutOfDate); }
            set { NotifyPropertySet(() => IsOutOfDate, value); }
        }

        public bool AreWeTryingToAnswer
        {
            get { return NotifyPropertyGet(() => AreWeTryingToAnswer); }
            private set { NotifyPropertySet(() => AreWeTryingToAnswer, value); }
        }

        public bool IsCallReceivedByAnotherClient
        {
            get { return NotifyPropertyGet(() => IsCallReceivedByAnotherClient); }
            set { NotifyPropertySet(() => IsCallReceivedByAnotherClient, value); }
        }

        public ICommand AnswerCommand => _answerCommand ?? (_answerCommand = new RelayCommand(o => Answer()));

        public ICommand HangupCommand => _hangupCommand ?? (_hangupCommand = new RelayCommand(Hangup));

        private void Answer()
        {
            if (IsOutOfDate || IsCallReceivedByAnotherClient || AreWeTryingToAnswer)
                return;

            AreWeTryingToAnswer = true;
            CallAcceptedTimeUtc = DateTime.UtcNow;
            _rtChannelsProvider.GetRealTimeCameraChannel(ChannelId)?.SendCommand(new RawAcceptDoorphoneCallCommand(_acceptorId));
        }

        private void Hangup(object o)
        {
            AreWeTryingToAnswer = false;
            _rtChannelsProvider.GetRealTimeCameraChannel(ChannelId)?.SendCommand(new RawHangupDoorphoneCallCommand());
            (o as DoorphoneLogViewModel)?.SetAllEventsOutOfDate(ChannelId);
        }
    }
}
