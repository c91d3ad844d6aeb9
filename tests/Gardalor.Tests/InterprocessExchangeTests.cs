using System;
using System.IO;
using System.Threading;
using Gardalor.GUI;
using Gardalor.Network;
using Xunit;

namespace Gardalor.Tests
{
    public class InterprocessExchangeTests
    {
        [Fact]
        public void EventsReachOtherClientsButNotTheSender()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var paths = new IpcExchangePathProvider(folder);
            var first = new InterproccessEventsExchange(paths, "icexchange.bin");
            var second = new InterproccessEventsExchange(paths, "icexchange.bin");
            var received = new ManualResetEventSlim();
            InterprocessEventBase firstGot = null;
            first.EventReceived += (s, e) => firstGot = e.Value;
            second.EventReceived += (s, e) => { if (e.Value is InterClientEventSelectMonitor) received.Set(); };
            try
            {
                first.StartListen(InterprocessEventsListenOption.ReadLastEventAsync);
                second.StartListen(InterprocessEventsListenOption.ReadLastEventAsync);
                first.SendEvent(new InterClientEventSelectMonitor(2, ViewerSelectType.SelectFirst));

                Assert.True(received.Wait(5000));
                Assert.Null(firstGot);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
