using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Config;
using Gardalor.GUI;
using Gardalor.Util;
using Server;
using Xunit;

namespace Gardalor.Tests
{
    [Collection(ServerStandInTests.Collection)]
    public class ArchiveMotionFragmentsTests
    {
        private static readonly List<Guid> Cameras = new List<Guid> { new Guid("04456930-cb02-4b12-9e0f-7f15c7b89d8e"), new Guid("4a9f0377-5231-4493-b9d1-10dc77e4dcd1") };

        [Fact]
        public void TheTimelinesMotionReaderShowsTheServersMotionFragmentsOfTheSelectedCamerasInTheWindow()
        {
            var segments = ReceiveMotion("admin");

            // The motion result of 20 December lies outside the window; the alarms and marks are no motion.
            Assert.Equal(new[] { new DateTime(2026, 12, 3, 8, 4, 0, DateTimeKind.Utc), new DateTime(2026, 12, 3, 8, 5, 0, DateTimeKind.Utc) },
                segments.Select(s => s.StartUtcTime));
            Assert.All(segments, s => Assert.Equal(Cameras[1], s.CameraId));
        }

        [Fact]
        public void AUserWithAWrongPasswordIsRefusedAndSeesNoMotion()
        {
            Assert.Empty(ReceiveMotion("wrong"));
        }

        private static List<TimelineMotionDetectorSegment> ReceiveMotion(string password)
        {
            var authentication = new UserAuthenticationService();
            var server = new ServerStandIn(ServerStandInTests.ConfigurationPath, authentication);
            server.ConfigController.SetCommonConfig(server.Configuration.CommonConfig);
            authentication.SetAuthenticated(new ConnectionData { User = server.Configuration.Users.Single(u => u.Name == "admin"),
                PassHash = MD5Helper.MD5HashWithCheckEmpty(password) }, AuthenticationMode.LocalServer);
            Support.AuthBase.Initialize(authentication);
            try
            {
                return new ArchiveMotionDetectorEventsReader(server.ConfigController).ReceiveAsync(new List<FilterAction> { FilterAction.Motion }, new List<Guid>(),
                    Cameras, new DateTime(2026, 12, 1, 0, 0, 0, DateTimeKind.Utc), new DateTime(2026, 12, 10, 0, 0, 0, DateTimeKind.Utc)).Result;
            }
            finally
            {
                Support.AuthBase.Initialize(new UserAuthenticationService());
            }
        }
    }
}
