using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Gardalor.Archiving.InteractiveSearch;
using Gardalor.Config;
using Gardalor.Network;

namespace Gardalor.Archiving
{
    public class InteractiveSearchServerProcessor
    {
        private readonly object _locker = new object();
        private readonly IFrameDecodingService _frameDecodingService;
        private readonly IMultiServerConfigReader _multiServerConfigReader;
        private readonly Guid _serverId;
        private readonly DataQueue<DataWithReqId> _queue;

        private Guid _requestId;
        private Task<List<FramePartLink>> _search;
        private Queue<FramePartLink> _found;
        private bool _canceled;

        public InteractiveSearchServerProcessor(IFrameDecodingService frameDecodingService, IMultiServerConfigReader multiServerConfigReader,
            Guid serverId, DataQueue<DataWithReqId> queue)
        {
            _frameDecodingService = frameDecodingService;
            _multiServerConfigReader = multiServerConfigReader ?? throw new ArgumentNullException(nameof(multiServerConfigReader));
            _serverId = serverId;
            _queue = queue ?? throw new ArgumentNullException(nameof(queue));
        }

        public void StartNewSearch(Guid requestId, InteractiveSearchParams searchParams, int objectsCount)
        {
            var server = _multiServerConfigReader.GetServer(_serverId);
            lock (_locker)
            {
                _requestId = requestId;
                _canceled = false;
                _found = null;
                _search = Task.Run(() =>
                {
                    if (server == null)
                        throw new InvalidOperationException($"The server {_serverId} is not in the configuration.");

                    var request = new InteractiveSearchRequest(server.GetServerUrls(NetworkProtocol.Tcp), searchParams, objectsCount);
                    return (List<FramePartLink>)request.Execute();
                });
            }
        }

        public void StartCheckingReady(Guid requestId)
        {
            Task<List<FramePartLink>> search;
            lock (_locker)
            {
                if (requestId != _requestId || _canceled || _search == null)
                    return;
                search = _search;
            }

            search.ContinueWith(t => SendNext(requestId, t));
        }

        public void CancelSearch()
        {
            lock (_locker)
            {
                _canceled = true;
            }
        }

        private void SendNext(Guid requestId, Task<List<FramePartLink>> search)
        {
            FramePartWithReqId result;
            lock (_locker)
            {
                if (requestId != _requestId || _canceled)
                    return;

                if (_found == null)
                {
                    if (search.IsFaulted)
                        Logger.LogError(search.Exception, "Interactive search failed on the server");
                    _found = new Queue<FramePartLink>(search.Status == TaskStatus.RanToCompletion ? search.Result : new List<FramePartLink>());
                }

                var link = _found.Count > 0 ? _found.Dequeue() : null;
                result = new FramePartWithReqId
                {
                    reqId = requestId,
                    Link = link,
                    SearchStatus = new InteractiveSearchStatus
                    {
                        Channel = link?.srcid ?? Guid.Empty,
                        LastCheckedTime = link?.timestmp ?? DateTime.MinValue,
                        SearchFinished = link == null
                    }
                };
            }

            _queue.Enqueue(result);
        }
    }
}
