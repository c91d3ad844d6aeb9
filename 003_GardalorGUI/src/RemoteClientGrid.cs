/*
 * A grid for the remote client that adds no members to RealtimeGrid and only passes its thirteen
 * services on to the base constructor.
 */
namespace Gardalor.GUI
{
	using System;
	using Gardalor.GUI;
	using Gardalor.Config;
	using Gardalor.GUI.ArchiveEpisodes;
	using Gardalor.GUI.Security.DigitalSignature;
	using Gardalor.GUI.InputControllers;

	/// <summary>
	/// The class declares no members of its own, so every listed interface must be implemented by
	/// members inherited from RealtimeGrid.
	/// </summary>
	internal class RemoteClientGrid : RealtimeGrid, IDisposable, IRemoteClientGrid, ISurveillanceGridEx, IDraggableViewersGrid, IChannelsGrid, ISurveillanceGrid, IInputControllerActionsProcessor
	{
		#region constructors

		/// <summary>
		/// Passes each dependency to RealtimeGrid unchanged and in the same order, and the body is
		/// empty, so any null checks or setup happen in the base constructor if anywhere. Adding or
		/// reordering a parameter means changing both lists to match the base signature.
		/// </summary>
		public RemoteClientGrid(
			IGridConfigsProvider gridConfigsProvider,
			IArchiveExportService archiveExportService,
			IArchiveFramesReceiverFabric archiveFramesReceiverFabric,
			IChannelsConfigReader channelsConfigReader,
			IMultiServerConfigReader multiServerConfigReader,
			ICommonConfigReader commonConfigReader,
			ClientConfigsProvider clientConfigsProvider,
			Archiving.IArchiveEventsReader archiveEventsReader,
			IDigitalSignatureService digitalSignatureService,
			ITimeZoneSettingsProvider timeZoneSettingsProvider,
			IArchiveEpisodesGuiService archiveEpisodesGuiService,
			Archiving.IArchiveIntervalsProvider archiveIntervalsProvider,
			IUserAuthenticationService userAuthenticationService)
			: base(
				gridConfigsProvider,
				archiveExportService,
				archiveFramesReceiverFabric,
				channelsConfigReader,
				multiServerConfigReader,
				commonConfigReader,
				clientConfigsProvider,
				archiveEventsReader,
				digitalSignatureService,
				timeZoneSettingsProvider,
				archiveEpisodesGuiService,
				archiveIntervalsProvider,
				userAuthenticationService)
		{ }

		#endregion constructors
	}
}
