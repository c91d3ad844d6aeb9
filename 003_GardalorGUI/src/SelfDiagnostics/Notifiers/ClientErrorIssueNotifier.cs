using System;
using System.Collections.Generic;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.GUI.SelfDiagnostics.Notifiers
{
    public abstract class ClientErrorIssueNotifier : IIssueRaiser, IDisposable
    {
        private readonly IChannelsConfigReader _channelsConfigReader;

        protected ClientErrorIssueNotifier(
            IChannelsConfigReader channelsConfigReader,
            IRtChannelsProvider rtChannelsProvider,
            IRtChannelsController rtChannelsController,
            IRealTimeCameraChannelListener realTimeCameraChannelListener)
        {
            _channelsConfigReader = channelsConfigReader ?? throw new ArgumentNullException(nameof(channelsConfigReader));
            RtChannelsProvider = rtChannelsProvider ?? throw new ArgumentNullException(nameof(rtChannelsProvider));
            RtChannelsController = rtChannelsController ?? throw new ArgumentNullException(nameof(rtChannelsController));
            RealTimeCameraChannelListener = realTimeCameraChannelListener ?? throw new ArgumentNullException(nameof(realTimeCameraChannelListener));
        }

        public event Action<IIssue> IssueHasBeenDetected;

        public event Action<IIssue> IssueHasBeenResolvedItself;

        protected IRtChannelsProvider RtChannelsProvider { get; }

        protected IRtChannelsController RtChannelsController { get; }

        protected IRealTimeCameraChannelListener RealTimeCameraChannelListener { get; }

        protected IEnumerable<ChannelFullConfig> ChannelFullConfigs => _channelsConfigReader.GetAllConfigs();

        public virtual void Dispose()
        {
            IssueHasBeenDetected = null;
            IssueHasBeenResolvedItself = null;
        }

        protected void AddIssue(IssueInfo issueInfo)
        {
            if (issueInfo == null)
                return;

            IssueHasBeenDetected?.Invoke(issueInfo);
        }

        protected void ResolveIssue(IssueInfo issueInfo)
        {
            if (issueInfo == null)
                return;

            IssueHasBeenResolvedItself?.Invoke(issueInfo);
        }
    }
}
