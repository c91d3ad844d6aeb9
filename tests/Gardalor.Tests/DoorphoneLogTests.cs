using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.GUI.Doorphone.Models;
using Gardalor.GUI.Doorphone.ViewModels;
using Gardalor.RealTimeFrameProviding;
using Server;
using Xunit;

namespace Gardalor.Tests
{
    [Collection(ServerStandInTests.Collection)]
    public class DoorphoneLogTests
    {
        private static readonly Guid Entrance = new Guid("04456930-cb02-4b12-9e0f-7f15c7b89d8e");
        private static readonly Guid Parking = new Guid("4a9f0377-5231-4493-b9d1-10dc77e4dcd1");

        [Fact]
        public void TheLogHearsTheCallsOfItsDoorphoneChannelsOnly()
        {
            var server = new ServerStandIn(ServerStandInTests.ConfigurationPath, new UserAuthenticationService());
            var doorphones = server.Configuration.CommonConfig.ChannelsConfig.SecChannels.Where(c => c.Id == Entrance);
            var log = new DoorphoneLogModel(server.RtChannelsProvider, doorphones);
            var other = new DoorphoneLogModel(server.RtChannelsProvider, doorphones);
            var heard = new List<CoreEventModel>();
            log.EventReceived += (s, e) => heard.Add(e.Value);
            var devices = server.RealTimeCameraChannelListener;

            devices.RaiseDeviceEvent(Entrance, new DeviceDoorphoneCallEvent());
            devices.RaiseDeviceEvent(Entrance, new DeviceNoDataConnectionEvent());
            devices.RaiseDeviceEvent(Parking, new DeviceDoorphoneCallEvent());
            devices.RaiseDeviceEvent(Entrance, new DoorphoneCallProcessedEvent { AcceptorId = other.Id, EventTime = DateTime.UtcNow });
            devices.RaiseDeviceEvent(Entrance, new DeviceDoorphoneEndOfCallEvent());

            Assert.Equal(new[] { typeof(DeviceDoorphoneCallEvent), typeof(DoorphoneCallProcessedEvent), typeof(DeviceDoorphoneEndOfCallEvent) },
                heard.Select(e => e.GetTypeOfIEvent()));
            Assert.All(heard, e => Assert.Equal(Entrance, e.ChannelId));
            Assert.NotEqual(log.Id, ((DoorphoneCallProcessedEvent)heard[1].RawEvent).AcceptorId);

            log.Dispose();
            devices.RaiseDeviceEvent(Entrance, new DeviceDoorphoneCallEvent());
            Assert.Equal(3, heard.Count);
        }
    

        [Fact]
        public void AnsweringACallTellsTheOtherClientsAndHangingUpEndsItInTheLog()
        {
            var server = new ServerStandIn(ServerStandInTests.ConfigurationPath, new UserAuthenticationService());
            var doorphones = server.Configuration.CommonConfig.ChannelsConfig.SecChannels.Where(c => c.Id == Entrance);
            var model = new DoorphoneLogModel(server.RtChannelsProvider, doorphones);
            var log = new DoorphoneLogViewModel(server.ArchiveFramesReader, server.ChannelsConfigReader, null);
            var heard = new List<CoreEventModel>();
            model.EventReceived += (s, e) =>
            {
                heard.Add(e.Value);
                if (e.Value.RawEvent is DeviceDoorphoneEndOfCallEvent)
                    log.SetAllEventsOutOfDate(e.Value.ChannelId);
                else if (e.Value.RawEvent is DeviceDoorphoneCallEvent)
                    log.PushEvent(new DoorphoneCallViewModel(server.RtChannelsProvider, model.Id, e.Value, "Entrance"));
            };
            var newCalls = 0;
            log.NewCallCame += () => newCalls++;

            server.RealTimeCameraChannelListener.RaiseDeviceEvent(Entrance, new DeviceDoorphoneCallEvent());
            log.SelectFirstEvent();
            DoorphoneCallViewModel call = log.SelectedEvent;
            call.AnswerCommand.Execute(null);

            var processed = (DoorphoneCallProcessedEvent)heard.Last().RawEvent;
            Assert.Equal(model.Id, processed.AcceptorId);
            Assert.True(call.AreWeTryingToAnswer);
            Assert.True(processed.EventTime >= call.CallAcceptedTimeUtc);

            log.HangupLastEvent();
            Assert.IsType<DeviceDoorphoneEndOfCallEvent>(heard.Last().RawEvent);
            Assert.True(call.IsOutOfDate);
            Assert.False(call.AreWeTryingToAnswer);
            call.AnswerCommand.Execute(null);
            Assert.Equal(3, heard.Count);
            Assert.Equal(1, newCalls);
            model.Dispose();
        }

        [Fact]
        public void RemovingACallRowRemovesThatRow()
        {
            var server = new ServerStandIn(ServerStandInTests.ConfigurationPath, new UserAuthenticationService());
            var doorphones = server.Configuration.CommonConfig.ChannelsConfig.SecChannels.Where(c => c.Id == Entrance);
            var model = new DoorphoneLogModel(server.RtChannelsProvider, doorphones);
            var log = new DoorphoneLogViewModel(server.ArchiveFramesReader, server.ChannelsConfigReader, null);
            model.EventReceived += (s, e) => log.PushEvent(new DoorphoneCallViewModel(server.RtChannelsProvider, model.Id, e.Value, "Entrance"));
            var removed = 0;
            log.SelectedCallRemoved += () => removed++;
            server.RealTimeCameraChannelListener.RaiseDeviceEvent(Entrance, new DeviceDoorphoneCallEvent());
            server.RealTimeCameraChannelListener.RaiseDeviceEvent(Entrance, new DeviceDoorphoneCallEvent());
            DoorphoneCallViewModel older = log.Events[1];
            log.SelectFirstEvent();
            DoorphoneCallViewModel newer = log.SelectedEvent;

            older.RemoveCommand.Execute(log);

            Assert.Same(newer, Assert.Single(log.Events));
            Assert.Equal(1, removed);
            model.Dispose();
        }
    }
}
