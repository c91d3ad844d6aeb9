/*
 * Runs an interactive archive search across several servers and merges their results into one
 * time-ordered page of at most objectsNum frames. Channels are grouped by the server they are
 * bound to in the common config, and each server gets its own processor that writes results into
 * one shared queue, which DataCame drains on the synchronization context captured at construction.
 * Results are buffered per channel and released in timestamp order to the parent's visualize
 * callback; an earlier frame replaces the latest shown one once the page is full. Each page resets
 * all per-search state, and the stop callback receives the last link per channel so that a later
 * page can resume from it.
 */
using Gardalor.Archiving;
using Gardalor.Archiving.InteractiveSearch;
using Gardalor.Config;
using Gardalor.Search;
using Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Gardalor.GUI {
	public class InteractiveSearch : IDisposable {
		private readonly DataQueue<Archiving.DataWithReqId> _queueReader;

		/// <summary>
		/// The per-server dictionaries below share the same server keys and are filled together in
		/// Initialize.
		/// </summary>
		private Dictionary<Guid, List<Guid>> _serverChannels;
		private Dictionary<Guid, InteractiveSearchServerProcessor> _serverProcessors;
		private Dictionary<Guid, bool> _serverFinished;
		private Dictionary<Guid, InteractiveSearchParams> _serverSearchParams;
		private Dictionary<Guid, Guid> _serverRequestId;
		private Dictionary<Guid, DateTime> _serverLastChekedTimes;

		/// <summary>
		/// Per-channel buffers of results that have arrived but are not yet visualized, keyed by
		/// channel id.
		/// </summary>
		private Dictionary<Guid, Queue<FramePartWithReqId>> _channelsResult;
		private Dictionary<Guid, FramePartLink> _channelsLastResult;
		/// <summary>
		/// Inter-camera start time per channel; when non-null, only channels listed here are
		/// searched.
		/// </summary>
		private Dictionary<Guid, DateTime> _startTime;

		private float _prevProgress;
		private DateTime _prevProgressTime;

		private List<Guid> _checkedChannelsList;

		private int _totalVisualized;
		private DateTime _maxVisualizedFrameTime;
		private int _totalWantToVisualize;
		private InteractiveSearchParams _currentSearchParams;
		/// <summary>
		/// Stays -1 for a search started from parameters, or holds the page number passed by the
		/// caller.
		/// </summary>
		private int _pageNumber;

		private readonly ITimeSolver _timeSolver;
		private readonly ICommonConfigReader _commonConfigReader;
		private readonly IMultiServerConfigReader _multiServerConfigReader;

		private bool _canceled;
		private bool _stopped;

		private readonly IFrameDecodingService _frameDecodingService;

		//Эти свойства нужны для взаимодействия с методами родительского класса
		private readonly VisualizeFramePartHandler _visualizeFramePart;
		private readonly StopInteractiveSearchHandler _interactiveSearchFinished;
		private readonly RemoveMaxTimeFramePartHandler _removeFramePartWithMaxTime;

		public InteractiveSearch(IFrameDecodingService frameDecodingService, VisualizeFramePartHandler visualizeFramePart, StopInteractiveSearchHandler interactiveSearchFinished,
			RemoveMaxTimeFramePartHandler removeFramePartWithMaxTime,ITimeSolver timeSolver, ICommonConfigReader commonConfigReader, IMultiServerConfigReader multiServerConfigReader) {
			if (commonConfigReader == null) {
				throw new ArgumentNullException(nameof(commonConfigReader));
			}
			_frameDecodingService = frameDecodingService;
			_visualizeFramePart = visualizeFramePart;
			_interactiveSearchFinished = interactiveSearchFinished;
			_removeFramePartWithMaxTime = removeFramePartWithMaxTime;
			_commonConfigReader = commonConfigReader;

			_queueReader = new DataQueue<Archiving.DataWithReqId>(2048, false, false);
			// Each enqueue schedules DataCame through the context that is current when the object
			// is constructed.
			_queueReader.SetNotifyData(SynchronizationContext.Current, DataCame, false);

			_timeSolver = timeSolver;
			_commonConfigReader = commonConfigReader;
			_multiServerConfigReader = multiServerConfigReader;

			List<SecPlan> plans = null;
			// With no config, the time solver is initialized with a null plan list.
			if (commonConfigReader.ConfigExists) {
				plans = commonConfigReader.GetCommonConfig().Plans;
			}
			_timeSolver.Initialize(plans);
		}

		/// <summary>
		/// Also called at the start of every page and on stop, so it must tolerate repeated calls;
		/// nulling _serverProcessors is what DataCame and VisualizeAll check afterwards.
		/// </summary>
		public void Dispose() {
			if (_serverProcessors != null) {
				foreach (var pair in _serverProcessors) {
					if (pair.Value != null) {
						pair.Value.CancelSearch();
					}
				}
				_serverProcessors = null;
			}

			while (_queueReader.Count != 0) {
				var data = _queueReader.Dequeue();
				var frame = (FramePartWithReqId)data;
				frame?.Dispose();
			}

			if (_channelsResult != null) {
				foreach (var queue in _channelsResult.Values) {
					while (queue.Count != 0) {
						queue.Dequeue()?.Dispose();
					}
				}
			}
		}

		/// <summary>
		/// Starts a fresh search: inter-camera start times are computed only here, so the page
		/// overload reuses whatever _startTime this call left.
		/// </summary>
		public void BeginDownload(List<Guid> channels, SearchParams searchParamsDefault) {
			var searchParams = (InteractiveSearchParams)searchParamsDefault;
			_checkedChannelsList = channels;

			_currentSearchParams = new InteractiveSearchParams(searchParams);
			_totalWantToVisualize = searchParams.objectsNum;
			_pageNumber = -1;

			PrepareToStartSearchOnePage();
			PrepareFirstTimesForInterCameraSearch();
			BeginDownloadInternal();
		}

		private void PrepareToStartSearchOnePage() {
			// Cancels the previous page's processors and disposes buffered frames before the
			// dictionaries are replaced.
			Dispose();
			_totalVisualized = 0;
			_maxVisualizedFrameTime = DateTime.MinValue;

			_canceled = false;
			_stopped = false;

			_serverChannels = new Dictionary<Guid, List<Guid>>();
			_serverProcessors = new Dictionary<Guid, InteractiveSearchServerProcessor>();
			_serverSearchParams = new Dictionary<Guid, InteractiveSearchParams>();
			_serverRequestId = new Dictionary<Guid, Guid>();
			_serverFinished = new Dictionary<Guid, bool>();
			_serverLastChekedTimes = new Dictionary<Guid, DateTime>();

			_channelsResult = new Dictionary<Guid, Queue<FramePartWithReqId>>();
			_channelsLastResult = new Dictionary<Guid, FramePartLink>();

			Initialize(_checkedChannelsList);
			_prevProgress = 0.0F;
		}

		/// <summary>
		/// Only channels that have a binding in the common config are searched; requested channels
		/// without a binding are silently dropped.
		/// </summary>
		private void Initialize(List<Guid> channels) {
			if (_commonConfigReader.ConfigExists && _commonConfigReader.GetCommonConfig().ChannelsBindings != null) {
				foreach (var pair in _commonConfigReader.GetCommonConfig().ChannelsBindings) {
					Guid channel = pair.Key;
					if (!channels.Contains(channel)) {
						continue;
					}
					if (!_serverChannels.ContainsKey(pair.Value.ServerId)) {
						_serverChannels.Add(pair.Value.ServerId, new List<Guid>());
					}

					_serverChannels[pair.Value.ServerId].Add(channel);
					_channelsResult.Add(channel, new Queue<FramePartWithReqId>());
					_channelsLastResult.Add(channel, null);
				}
			}

			foreach (var pair in _serverChannels) {
				Guid server = pair.Key;
				InteractiveSearchServerProcessor sender = new InteractiveSearchServerProcessor(_frameDecodingService, _multiServerConfigReader, server, _queueReader);
				_serverProcessors.Add(server, sender);
				_serverSearchParams.Add(server, null);
				_serverRequestId.Add(server, Guid.Empty);
				_serverFinished.Add(server, false);
				_serverLastChekedTimes.Add(server, DateTime.MinValue);
			}
		}

		private void PrepareFirstTimesForInterCameraSearch() {
			_startTime = null;
			var searchParamsIndex = _currentSearchParams.IndexatorParams;
			if (searchParamsIndex == null ||
				searchParamsIndex.ObjectPatternsInterCameraSearchOfLastSearch == null ||
				searchParamsIndex.ObjectPatternsInterCameraSearchOfLastSearch.Count == 0) {
				return;
			}

			List<Tuple<Guid, DateTime>> intercamerasearchTimes = new List<Tuple<Guid, DateTime>>();
			foreach (var obj in searchParamsIndex.ObjectPatternsInterCameraSearchOfLastSearch) {
				// Each pattern's timestamp is moved back one tick, so that channel's search starts
				// just before the pattern object.
				intercamerasearchTimes.Add(new Tuple<Guid, DateTime>(obj.ChannelId, obj.TimeStamp.AddTicks(-1)));
			}

			var result = _timeSolver.UseGlobalTime(intercamerasearchTimes);
			_startTime = new Dictionary<Guid, DateTime>();
			foreach (var pair in result) {
				_startTime.Add(pair.Key, pair.Value);
			}
		}

		/// <summary>
		/// Continues a search on another page, resuming each channel after the link the caller
		/// supplies.
		/// </summary>
		public void BeginDownload(Dictionary<Guid, FramePartLink> lastObjectsForPage, int pageNumber) {
			_pageNumber = pageNumber;

			PrepareToStartSearchOnePage();

			if (lastObjectsForPage != null) {
				foreach (var pair in lastObjectsForPage) {
					_channelsLastResult[pair.Key] = pair.Value;
				}
			}

			BeginDownloadInternal();
		}

		private void BeginDownloadInternal() {
			foreach (var pair in _serverProcessors) {
				// Each server gets its own copy of the parameters, because SetStartParams
				// overwrites ChannelParams.
				var searchParams = new InteractiveSearchParams(_currentSearchParams);

				Guid serverId = pair.Key;
				if (SetStartParams(searchParams, serverId)) {
					_serverSearchParams[serverId] = searchParams;
					// A new request id per server and page lets DataCame discard results of any
					// earlier request.
					_serverRequestId[serverId] = Guid.NewGuid();
					_serverFinished[serverId] = false;

					var server = pair.Value;
					server.StartNewSearch(_serverRequestId[serverId], searchParams, searchParams.objectsNum);
					server.StartCheckingReady(_serverRequestId[serverId]);
				} else {
					_serverFinished[serverId] = true;
					// All servers start unfinished, so this holds only once every server has been
					// marked finished here.
					if (IsFinishedAll()) {
						OnStop(false);
						return;
					}
				}
			}
		}

		/// <summary>
		/// Per channel the start is the latest of fromTime, the last shown result and the
		/// inter-camera time; for example, a last result at 10:05 with an inter-camera time of
		/// 10:20 gives 10:20 and clears StartObject. Returns false when no channel of the server
		/// qualifies.
		/// </summary>
		private bool SetStartParams(InteractiveSearchParams searchParams, Guid server) {
			searchParams.ChannelParams = new List<InteractiveSearchChannelParams>();
			foreach (var channel in _serverChannels[server]) {
				DateTime startTime = searchParams.fromTime;
				FramePartLink globalStartFrameLink = null;

				var localIndexObject = _channelsLastResult[channel];
				if (localIndexObject != null) {
					startTime = localIndexObject.timestmp;
					globalStartFrameLink = localIndexObject;
				}

				var have = false;
				if (_startTime != null) {
					if (_startTime.ContainsKey(channel)) {
						var needTime = _startTime[channel];
						if (needTime > startTime) {
							startTime = needTime;
							globalStartFrameLink = null;
						}
						have = true;
					}
				} else {
					have = true;
				}

				if (have) {
					InteractiveSearchChannelParams channelParams = new InteractiveSearchChannelParams
					{
						Channel = channel,
						FromTime = startTime,
						ToTime = searchParams.toTime,
						StartObject = globalStartFrameLink == null ? Guid.Empty : globalStartFrameLink.id
					};
					searchParams.ChannelParams.Add(channelParams);
				}
			}

			return searchParams.ChannelParams.Count > 0;
		}

		private bool IsFinishedAll() {
			return _serverFinished.Values.All(b => b);
		}

		/// <summary>
		/// Handles one queued item per notification.
		/// </summary>
		private void DataCame(object state) {
			try {
				if (_queueReader.Count == 0 || _canceled) {
					return;
				}

				var data = _queueReader.Dequeue();
				FramePartWithReqId resultWind = null;
				var serverGuid = Guid.Empty;
				foreach (var pair in _serverRequestId) {
					if (pair.Value == data.reqId) {
						resultWind = data as FramePartWithReqId;
						serverGuid = pair.Key;
					}
				}
				// Items whose request id matches no current server request are disposed and
				// ignored.
				if (resultWind == null) {
					(data as IDisposable)?.Dispose();
					return;
				}

				if (resultWind.SearchStatus.LastCheckedTime != DateTime.MinValue) {
					_serverLastChekedTimes[serverGuid] = resultWind.SearchStatus.LastCheckedTime;
					CheckProgress();
				}

				if (resultWind.Link != null) {
					var global = resultWind.SearchStatus.Channel;
					_channelsResult[global].Enqueue(resultWind);
				}
				if (resultWind.SearchStatus.SearchFinished) {
					_serverFinished[serverGuid] = true;
				}

				if (_serverProcessors != null) {
					// Asks the same server for its next batch under the same request id.
					_serverProcessors[serverGuid].StartCheckingReady(data.reqId);
				}

				VisualizeAll();
			} catch (Exception exc) {
				OnStop(false);
				Logger.Error(exc, "");
			}
		}
		/// <summary>
		/// Averages per-server progress over the time range: a finished server counts as 1, one
		/// that has not reported yet as 0, and one that finished without ever reporting is skipped.
		/// Example over 0–10 h: one server checked to 5 h gives 0.5, another finished gives 1.0, so
		/// the average is 0.75; the larger of this and visualized/wanted (3/10 = 0.3) is kept, here
		/// 0.75.
		/// </summary>
		private void CheckProgress() {
			var endDateTime = _currentSearchParams.toTime;
			var startDateTime = _currentSearchParams.fromTime;

			var minTime = DateTime.MaxValue;
			int count = 0;
			float progressServers = 0.0F;

			foreach (var pair in _serverSearchParams) {
				Guid server = pair.Key;
				var checkedTime = _serverLastChekedTimes[server];
				if (checkedTime == DateTime.MinValue && _serverFinished[server]) {
					continue;
				}

				if (_serverFinished[server]) {
					checkedTime = endDateTime;
				}
				if (checkedTime == DateTime.MinValue) {
					checkedTime = startDateTime;
				}

				if (checkedTime < minTime) {
					minTime = checkedTime;
				}

				float progress = (float)(checkedTime - startDateTime).Ticks / (endDateTime - startDateTime).Ticks;
				progressServers += progress;
				++count;
			}

			if (count != 0) {
				progressServers /= count;
			}

			float fullProgress = Math.Max((float)_totalVisualized / _totalWantToVisualize, progressServers);
			// A zero-length range or zero wanted objects can give 0/0.
			if (float.IsNaN(fullProgress)) {
				fullProgress = 0.0F;
			}

			// The stored values change only when progress moves by more than 0.001 or the earliest
			// checked time changes.
			if (Math.Abs(_prevProgress - fullProgress) > 0.001f || _prevProgressTime != minTime) {
				if (minTime == DateTime.MaxValue) {
					minTime = startDateTime;
				}
				_prevProgress = fullProgress;
				_prevProgressTime = minTime;
			}
		}

		/// <summary>
		/// Releases buffered frames in time order until every channel buffer is empty, and stops
		/// once all servers are finished and nothing is left.
		/// </summary>
		private void VisualizeAll() {
			if (_serverProcessors == null) {
				OnStop(false);
				return;
			}

			while (true) {
				if (IsFinishedAll() && _channelsResult.Values.All(q => q.Count == 0)) {
					OnStop(false);
					return;
				}
				var resultWind = DequeueFrameWithMinTime();
				if (resultWind == null) {
					if (IsFinishedAll()) {
						OnStop(false);
					}
					return;
				}

				CheckFrameForVisualize(resultWind);
			}
		}

		/// <summary>
		/// Picks the earliest head among non-empty channel buffers; on equal timestamps the first
		/// channel enumerated wins. The dequeue relies on Link.srcid naming the same channel that
		/// SearchStatus.Channel named at enqueue.
		/// </summary>
		private FramePartWithReqId DequeueFrameWithMinTime() {
			FramePartWithReqId resultWind = null;
			var minTime = DateTime.MaxValue;
			foreach (var pair in _channelsResult) {
				if (pair.Value.Count > 0) {
					var windFromQueue = pair.Value.Peek();
					if (windFromQueue.Link.timestmp < minTime) {
						minTime = windFromQueue.Link.timestmp;
						resultWind = windFromQueue;
					}
				}
			}

			if (resultWind != null) {
				_channelsResult[resultWind.Link.srcid].Dequeue();
			}
			return resultWind;
		}
		/// <summary>
		/// Keeps the earliest objectsNum frames. With 3 wanted and shown times 1, 4, 7, a frame at
		/// 5 makes the parent drop 7 and return the new maximum, and 5 is shown; a frame at 9
		/// instead cancels its server.
		/// </summary>
		private void CheckFrameForVisualize(FramePartWithReqId frame) {
			var channel = frame.Link.srcid;
			var server = GetServerByChannel(channel);
			if (_totalVisualized < _totalWantToVisualize) {
				Visualize(frame);
			} else if (frame.Link.timestmp < _maxVisualizedFrameTime) {
				_maxVisualizedFrameTime = _removeFramePartWithMaxTime();
				_totalVisualized--;
				Visualize(frame);
			} else {
				_serverProcessors[server].CancelSearch();
				_serverFinished[server] = true;
				frame.Dispose();
			}
		}
		private Guid GetServerByChannel(Guid channel) {
			foreach (var pair in _serverChannels) {
				if (pair.Value.Contains(channel)) {
					return pair.Key;
				}
			}

			return Guid.Empty;
		}
		private void Visualize(FramePartWithReqId frame) {
			var channel = frame.Link.srcid;
			// Recorded even if the parent rejects the frame, so the next page resumes after it.
			_channelsLastResult[channel] = frame.Link;
			if (_visualizeFramePart(frame)) {
				_totalVisualized++;
				if (_maxVisualizedFrameTime < frame.Link.timestmp) {
					_maxVisualizedFrameTime = frame.Link.timestmp;
				}
			}
		}

		/// <summary>
		/// Runs once per page (PrepareToStartSearchOnePage resets _stopped); lackOfFrames tells the
		/// parent the page ended with fewer frames than requested.
		/// </summary>
		private void OnStop(bool byUser) {
			if (_stopped) {
				return;
			}
			_stopped = true;

			var lackOfFrames = _totalVisualized < _totalWantToVisualize;
			_interactiveSearchFinished(byUser, lackOfFrames, _channelsLastResult, _pageNumber);
			Dispose();
		}

		public void StopSearch() {
			// Setting _canceled makes later DataCame notifications return without dequeuing.
			_canceled = true;
			OnStop(true);
		}
	}
}
