/*
 * Once per second after Start, a timer queues work on an AsyncExecutor that pushes the locally
 * configured view to the remote monitor last set through SetViewInfo. The queued step reads the
 * monitor id under _syncRoot and fetches the local view. It then checks again under the lock that
 * the id is unchanged and that the view differs from the last one sent. A grid with no channels is
 * sent only if that monitor already lists a view with the same id. After a send, the view becomes
 * the new baseline and NewerViewInfoDetected is raised with it.
 */
using System;
using System.Linq;
using System.Timers;
using Gardalor.ClientServer.RemoteClientControl;
using Gardalor.Util;

namespace Gardalor.GUI.Videowall
{
	internal class LocalViewInfoWatcher : IDisposable
	{
		/// <summary>
		/// Raised after a view has been sent to a monitor, carrying the sent view; Dispose clears
		/// all handlers.
		/// </summary>
		public event Action<ViewInfo> NewerViewInfoDetected;

		private readonly AsyncExecutor _asyncExecutor = new AsyncExecutor("LocalGridInfoWatcher", 1, 128);

		/// <summary>
		/// Guid.Empty, the default, means no target yet, so each tick returns early.
		/// </summary>
		private Guid _lastChangedRemoteMonitorId;
		/// <summary>
		/// Baseline for CanChange; null lets any local view be sent.
		/// </summary>
		private ViewInfo _lastChangedRemoteViewInfo;

		private readonly IConnectedMonitorsManager _connectedMonitorsManager;
		private readonly IVideowallLocalViewManipulator _videowallLocalViewManipulator;
		private readonly Timer _timer;

		private volatile bool _disposed;

		private readonly object _syncRoot = new object();


		public LocalViewInfoWatcher(IVideowallLocalViewManipulator videowallLocalViewManipulator,
			IConnectedMonitorsManager connectedMonitorsManager)
		{
			_videowallLocalViewManipulator = videowallLocalViewManipulator;
			_connectedMonitorsManager = connectedMonitorsManager;

			// Elapsed fires every 1000 ms once Start is called, since AutoReset defaults to true.
			_timer = new Timer(1000);
			_timer.Elapsed += SendViewInfoOnMonitor;
		}

		/// <summary>
		/// Sets both target and baseline, so a local view similar to newViewInfo is not sent back
		/// on the next tick.
		/// </summary>
		public void SetViewInfo(Guid newMonitorId, ViewInfo newViewInfo)
		{
			lock (_syncRoot)
			{
				_lastChangedRemoteMonitorId = newMonitorId;
				_lastChangedRemoteViewInfo = newViewInfo;
			}
		}

		public void Start()
		{
			if (_disposed)
				return;

			_timer.Start();
		}

		public void Dispose()
		{
			_lastChangedRemoteViewInfo = null;
			_timer.Dispose();
			NewerViewInfoDetected = null;
			_disposed = true;
		}

		/// <summary>
		/// Only queues the send, so ticks that overlap are handed to the executor.
		/// </summary>
		private void SendViewInfoOnMonitor(object sender, EventArgs eventArgs)
		{
			if (_disposed)
			{
				return;
			}

			_asyncExecutor.ExecuteAsync(SendRemoteClientView);
		}

		private void SendRemoteClientView()
		{
			if (_disposed)
				return;

			Guid monitorId;
			lock (_syncRoot)
			{
				monitorId = _lastChangedRemoteMonitorId;
			}

			if (monitorId == Guid.Empty)
				return;

			var currentViewInfo = _videowallLocalViewManipulator.GetViewInfo();
			// SetViewInfo may switch the monitor while GetViewInfo runs, so a stale result is
			// dropped here.
			lock (_syncRoot)
			{
				if (monitorId != _lastChangedRemoteMonitorId || !CanChange(currentViewInfo))
					return;
			}

			// True only when the connected monitor with this id lists a view with the same
			// ViewInfoId; any missing link in the chain gives false.
			var hasSpecViewOnMonitor = _connectedMonitorsManager.GetConnectedMonitors()
				.FirstOrDefault(mon => mon.MonitorId == monitorId)
				?.NullableMonitorInfo
				?.ViewInfos?.FirstOrDefault(view => view.ViewInfoId == currentViewInfo.ViewInfoId) != null;

			// All returns true for an empty cell list as well.
			var isEmptyViewForMonitor = currentViewInfo.GridCells.All(cell => cell.ChannelId == Guid.Empty);
			if (!hasSpecViewOnMonitor && isEmptyViewForMonitor)
				return;

			_connectedMonitorsManager.SetViewInfoOnConnectedMonitor(monitorId, currentViewInfo);
			StartWaitingSendedViewInfo(currentViewInfo);
		}

		/// <summary>
		/// Storing the sent view makes later ticks skip it until the local view changes.
		/// </summary>
		private void StartWaitingSendedViewInfo(ViewInfo currentViewInfo)
		{
			lock (_syncRoot)
			{
				_lastChangedRemoteViewInfo = currentViewInfo;
			}

			RaiseNewerViewInfo();
		}

		private void RaiseNewerViewInfo()
		{
			NewerViewInfoDetected?.Invoke(_lastChangedRemoteViewInfo);
		}

		/// <summary>
		/// Called under _syncRoot: true when nothing is stored or when the stored view is not
		/// similar to the local one.
		/// </summary>
		private bool CanChange(ViewInfo configuredViewInfo)
		{
			if (_lastChangedRemoteViewInfo == null)
				return true;

			return !_lastChangedRemoteViewInfo.IsSimilar(configuredViewInfo);
		}
	}
}
