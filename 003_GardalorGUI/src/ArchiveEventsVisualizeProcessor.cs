/*
 * Raises EventForVisualize for archive events, either at once or after the archive visualizer
 * stops waiting for a frame. Each request writes a fresh Guid into _requestId under _objLocker,
 * and checks it again after every wait or archive query. A request that finds another Guid there
 * returns silently, so only the newest request raises the event, and none do after Clear. The
 * frame wait polls every 100 ms and gives up with TimeoutException after 15 s. The Guid-based
 * overloads look up the event description, skip types saved without a frame, and fetch the single
 * matching archive event through GetEventsToVisualize.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using Gardalor.Archiving;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.GUI
{
    internal class ArchiveEventsVisualizeProcessor
    {
        #region Events

        /// <summary>
        /// Subscribers get either a CoreEvent built from a RawEvent or the first archive event
        /// found by the reader; apart from VisualizeEventImmidiate, it fires only while the
        /// request's Guid still matches _requestId.
        /// </summary>
        public event Action<IArchiveEvent> EventForVisualize;

        #endregion



        #region Constructors

        public ArchiveEventsVisualizeProcessor(IArchiveEventsReader archiveEventsReader, IArchiveVisualizer archiveVisualizer)
        {
            _archiveVisualizer = archiveVisualizer;
            _archiveEventsReader = archiveEventsReader;
        }

        #endregion



        #region Public Methods

        /// <summary>
        /// Returns a Task, so the TimeoutException and any other failure reach the caller, unlike
        /// the Guid overload, which is async void and catches everything itself.
        /// </summary>
        public async Task VisualizeEventAfterFrameCameAsync(RawEvent ev, Guid channelId)
        {
            // Taking over _requestId makes any earlier call still polling return at its next
            // check.
            Guid localRequestId = Guid.NewGuid();
            lock (_objLocker)
            {
                _requestId = localRequestId;
            }

            var sw = Stopwatch.StartNew();
            try
            {
                // With a null visualizer the wait is skipped, and the event is then never raised.
                while (_archiveVisualizer != null && _archiveVisualizer.IsWaitingForFrame())
                {
                    lock (_objLocker)
                    {
                        if (localRequestId != _requestId)
                        {
                            return;
                        }
                    }

                    // Elapsed time is checked before each 100 ms delay, so the throw comes after
                    // roughly 150 polls.
                    if (sw.ElapsedMilliseconds > 15000)
                    {
                        throw new TimeoutException("VisualizeAsync-> did not wait for the arrival of the frame from the archive");
                    }

                    await Task.Delay(100);
                }
            }
            finally
            {
                sw.Stop();
            }

            // Checked again after the loop because a newer request or Clear may have run during
            // the last delay.
            lock (_objLocker)
            {
                if (localRequestId != _requestId)
                {
                    return;
                }
            }

            var coreEvent = CoreEvent.CreateChannelEvent(channelId, ev, null, EventCategories.None);
            // The visualizer decides from the event time whether this event is still wanted.
            if (_archiveVisualizer != null && _archiveVisualizer.IsNeedVisualizeEvent(coreEvent.RawEvent.EventTime))
            {
                EventForVisualize?.Invoke(coreEvent);
            }
        }

        /// <summary>
        /// Async void: failures, the timeout included, go to ProcessExceptionCantBeCrashed and
        /// never reach the caller.
        /// </summary>
        public async void VisualizeEventAfterFrameCameAsync(Guid channelId, Guid eventTypeId, DateTime eventTime)
        {
            try
            {
                // An unknown event type returns before _requestId is touched, so an earlier
                // pending request stays current.
                if (!MediaClientApplication.Instance().EventDescriptions.TryGetValue(eventTypeId, out var eventDescription))
                {
                    return;
                }
                
                var eventViewSettings = EventViewSettings.CompileDefault(eventDescription);
                // Only event types saved with a frame are looked up in the archive.
                if (eventViewSettings.SaveMode != EventSaveMode.FrameAvaliable && eventViewSettings.SaveMode != EventSaveMode.FrameInterframeAvaliable)
                {
                    return;
                }

                Guid localRequestId = Guid.NewGuid();
                lock (_objLocker)
                {
                    _requestId = localRequestId;
                }

                var sw = Stopwatch.StartNew();
                try
                {
                    while (_archiveVisualizer != null && _archiveVisualizer.IsWaitingForFrame())
                    {
                        lock (_objLocker)
                        {
                            if (localRequestId != _requestId)
                            {
                                return;
                            }
                        }

                        if (sw.ElapsedMilliseconds > 15000)
                        {
                            throw new TimeoutException("VisualizeAsync-> did not wait for the arrival of the frame from the archive");
                        }

                        await Task.Delay(100);
                    }
                }
                finally
                {
                    sw.Stop();
                }

                // Passing true makes the final raise depend on IsNeedVisualizeEvent.
                await GetEventsToVisualize(channelId, eventTypeId, eventTime, localRequestId, true);
            }
            catch (Exception exception)
            {
                ClientApplication.ProcessExceptionCantBeCrashed(exception, "ArchiveViewer -> VisualizeEvent in VisualizeEventAfterFrameCameAsync");
            }
        }

        /// <summary>
        /// Stores a Guid that no call holds, so every pending request drops out at its next check.
        /// </summary>
        public void Clear()
        {
            lock (_objLocker)
            {
                _requestId = Guid.NewGuid();
            }
        }

        /// <summary>
        /// Leaves _requestId alone, so pending requests are not cancelled, and raises regardless of
        /// event time whenever a visualizer is set.
        /// </summary>
        public void VisualizeEventImmidiate(RawEvent ev, Guid channelId)
        {
            var coreEvent = CoreEvent.CreateChannelEvent(channelId, ev, null, EventCategories.None);
            if (_archiveVisualizer != null)
            {
                EventForVisualize?.Invoke(coreEvent);
            }
        }

        /// <summary>
        /// No frame wait; passing false raises the found event without the visualizer's time check.
        /// </summary>
        public async void VisualizeEventImmidiateAsync(Guid channelId, Guid eventTypeId, DateTime eventTime)
        {
            try
            {
                if (!MediaClientApplication.Instance().EventDescriptions.TryGetValue(eventTypeId, out var eventDescription))
                {
                    return;
                }
                
                var eventViewSettings = EventViewSettings.CompileDefault(eventDescription);
                if (eventViewSettings.SaveMode != EventSaveMode.FrameAvaliable && eventViewSettings.SaveMode != EventSaveMode.FrameInterframeAvaliable)
                {
                    return;
                }

                var localRequestId = Guid.NewGuid();
                lock (_objLocker)
                {
                    _requestId = localRequestId;
                }

                await GetEventsToVisualize(channelId, eventTypeId, eventTime, localRequestId, false);
            }
            catch (Exception exception)
            {
                ClientApplication.ProcessExceptionCantBeCrashed(exception, "ArchiveViewer -> VisualizeEvent in VisualizeEventImmidiateAsync");
            }
        }

        #endregion



        #region Private Methods

        /// <summary>
        /// Searches one channel and one event type over all categories with eventTime as both
        /// bounds, and uses only Events[0].
        /// </summary>
        private async Task GetEventsToVisualize(Guid channelId, Guid eventTypeId, DateTime eventTime, Guid localRequestId, bool needCheckTimeFromVisualizedEvent)
        {
            var archiveEvents = await _archiveEventsReader.FindFilteredSpecialEventsAsync(new SpecialEventsSearchParams(new List<Guid> { channelId }.ToSelectedItemsStrict(), eventTypeId, SelectedItems<EventCategories>.CreateAll(), eventTime, eventTime, true, 0, 1, null, null, true, null));

            if (archiveEvents != null && archiveEvents.Events != null && archiveEvents.Events.Length > 0)
            {
                var archiveEvent = archiveEvents.Events[0];

                // This check follows the awaited search, so a newer request started during the
                // query wins.
                lock (_objLocker)
                {
                    if (localRequestId != _requestId)
                    {
                        return;
                    }
                }

                if (!needCheckTimeFromVisualizedEvent)
                {
                    EventForVisualize?.Invoke(archiveEvent);
                }
                else if (_archiveVisualizer != null && _archiveVisualizer.IsNeedVisualizeEvent(archiveEvent.RawEvent.EventTime))
                {
                    EventForVisualize?.Invoke(archiveEvent);
                }
            }
        }

        #endregion



        #region Private Members

        /// <summary>
        /// Guards every read and write of _requestId.
        /// </summary>
        private readonly object _objLocker = new object();

        private readonly IArchiveEventsReader _archiveEventsReader;

        private readonly IArchiveVisualizer _archiveVisualizer;

        /// <summary>
        /// Guid of the newest request; Guid.Empty until the first request.
        /// </summary>
        private Guid _requestId;

        #endregion
    }
}
