using System;
using Gardalor.Archiving;
using Gardalor.Archiving.Sequences;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.GUI.LocalViews;
using Gardalor.GUI.Messenger;
using Gardalor.Gis.Primitives.Serializable;

namespace Gardalor.GUI
{
    public interface IToolPanelExternalData : IChannelsInViewController, IPanelLogoExternalData, IDoorphoneExternalData, IExitButtonExternalData, IInteractiveWindowsProvider
    {
        ChannelsConfig ChannelsConfig { get; }

        ISecObjectDescription RootSecObject { get; }

        GisConfig GisConfig { get; }

        Guid SelectedChannel { get; }

        ArchiveServiceSettings ArchiveServiceSettings { get; }

        GuardController GuardController { get; }

        IFrameDecodingService FrameDecodingService { get; }

        IArchiveIntervalsProvider ArchiveIntervalsProvider { get; }

        IArchiveEpisodesGuiService ArchiveEpisodesGuiService { get; }

        IArchiveRecordsReader SequencesArchiveDaysProvider { get; }

        DecodedVideoProvider DecodedVideoProvider { get; }

        IPluginClientToolSet PluginClientToolSet { get; }

        MessengerClient MessengerClient { get; }

        CloudUserConnectionInformationProvider CloudUserConnectionInformationProvider { get; }

        User CurrentUser { get; }

        ConnectionCredentials CurrentCredentials { get; }

        bool ReloginAvaliable { get; }

        string ReloginToolTip { get; }

        bool CanConfigure { get; }

        bool CanConfigureWorkplace { get; }

        bool CanChangePassword { get; }

        bool CanAccessArchiveMarks { get; }

        bool CanAccessArchiveEpisodes { get; }

        bool DoorphoneShouldNotifyMissedCalls { get; }

        MotionObjectsSearchConfig GetInteractiveSearchConfig();

        User GetUserByName(string name);

        void ReloginByUser();

        void ReloadByUser();

        void ExitByUser();

        void ChangeUserPassword();

        void LaunchConfigurator();
    }
}
