// Stand-in for the server's motion fragments service: answers the client's request
// (<server url>/motionfragments?fromtime=..&totime=..&limit=..&responsetype=json&camerasids=A+B, times as JSON)
// in-process, to a user the configuration knows (name and password hash as the request's basic
// credentials), with one fragment per configured motion-detection result (<Event motion="true" />)
// of the asked cameras of that server in the range, in time order, up to the limit, as JSON.
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Gardalor;
using Gardalor.Archiving;
using Gardalor.ClientServer;
using Gardalor.ClientServer.RawProcessors.MotionFragments;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;

namespace Server
{
    internal class MotionFragmentsServer : HttpMessageHandler
    {
        private readonly ServerConfiguration _configuration;
        private readonly IArchiveEventsReader _archiveEventsReader;

        public MotionFragmentsServer(ServerConfiguration configuration, IArchiveEventsReader archiveEventsReader)
        {
            _configuration = configuration;
            _archiveEventsReader = archiveEventsReader;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            SecServer server = _configuration.FindServer(new ServerUrls(request.RequestUri.GetLeftPart(UriPartial.Authority)))
                ?? throw new HttpRequestException($"No server answers at {request.RequestUri}.");
            if (request.RequestUri.AbsolutePath != "/motionfragments")
                return new HttpResponseMessage(HttpStatusCode.NotFound);
            string[] user = Encoding.UTF8.GetString(Convert.FromBase64String(request.Headers.Authorization?.Parameter ?? string.Empty)).Split(new[] { ':' }, 2);
            if (user.Length < 2 || _configuration.FindUser(user[0], user[1]) == null)
                return new HttpResponseMessage(HttpStatusCode.Unauthorized);

            var query = request.RequestUri.Query.TrimStart('?').Split('&').Select(p => p.Split(new[] { '=' }, 2))
                .ToDictionary(p => p[0], p => Uri.UnescapeDataString(p.Length > 1 ? p[1] : string.Empty));
            var cameras = query["camerasids"].Split(new[] { '+' }, StringSplitOptions.RemoveEmptyEntries).Select(Guid.Parse)
                .Where(c => _configuration.CommonConfig.GetServerByChannel(c)?.Id == server.Id).ToList();
            var found = await _archiveEventsReader.FindSpecialEventsAndGroupsAsync(new SpecialEventsSearchParams(SelectedItemsStrict<Guid>.CreateStrictSelective(cameras),
                typeof(MotionDetectionEvent).GUID, SelectedItems<EventCategories>.CreateAll(), JsonHelper.Deserialize<DateTime>(query["fromtime"]),
                JsonHelper.Deserialize<DateTime>(query["totime"]), true, 0, int.Parse(query["limit"]), null, null));
            var fragments = found.Events.Select(e => new MotionFragment { ChannelId = e.ChannelId, StartTimeUtc = e.RawEvent.EventTime, EndTimeUtc = e.RawEvent.EventTime });
            return new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(JsonHelper.Serialize(fragments), Encoding.UTF8, "application/json") };
        }
    }
}
