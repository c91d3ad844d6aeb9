// Stand-in for the PTZ mechanism of a channel's device: the served configuration gives a device type
// the PTZ functions it supports (<DeviceType ptz="ZoomSupports, HomePositionSupports, ..."/>); each
// channel of such a type takes the PTZ commands the client sends, keeps the state they set, and
// answers a capabilities query with the functions of its type.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Gardalor;
using Gardalor.IpDevices.Commands;
using Gardalor.IpDevices.PTZ;
using Gardalor.RealTimeFrameProviding;

namespace Server
{
    public class PtzDevice
    {
        public PtzDevice(PtzCapabilities capabilities)
        {
            Capabilities = capabilities;
        }

        public PtzCapabilities Capabilities { get; }

        public int PanSpeed { get; private set; }

        public int TiltSpeed { get; private set; }

        public int ZoomSpeed { get; private set; }

        /// <summary>
        /// The preset the device last went to; 0 is its home position, null while no command moved it there.
        /// </summary>
        public int? Preset { get; private set; }

        public bool IsInfraredLightOn { get; private set; }

        public bool IsWiperOn { get; private set; }

        public PtzCommand LastCommand { get; private set; }

        /// <summary>
        /// The devices of the configured channels whose device type names PTZ functions, attached to their channels.
        /// </summary>
        public static Dictionary<Guid, PtzDevice> Attach(string configurationFilePath, IRtChannelsProvider rtChannelsProvider)
        {
            XElement root = XDocument.Load(configurationFilePath).Root;
            Dictionary<Guid, string> ptzTypes = (root.Element("DeviceTypes")?.Elements("DeviceType") ?? Enumerable.Empty<XElement>())
                .Where(d => d.Attribute("ptz") != null)
                .ToDictionary(d => (Guid)d.Attribute("id"), d => (string)d.Attribute("ptz"));
            var devices = new Dictionary<Guid, PtzDevice>();
            foreach (XElement c in root.Element("Channels").Elements("Channel"))
            {
                RealTimeCameraChannel channel = rtChannelsProvider.GetRealTimeCameraChannel((Guid)c.Attribute("id"));
                if (channel == null || !ptzTypes.TryGetValue((Guid?)c.Attribute("devType") ?? Guid.Empty, out string functions))
                    continue;

                var device = new PtzDevice(ReadCapabilities(functions));
                devices[channel.ChDef.Id] = device;
                channel.PtzCommandSink = command =>
                {
                    RawChannelEvent answer = device.Apply(command);
                    if (answer != null)
                        channel.OnPtzEvent(answer);
                };
            }
            return devices;
        }

        private static PtzCapabilities ReadCapabilities(string functions)
        {
            var capabilities = new PtzCapabilities();
            foreach (string name in functions.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries))
                typeof(PtzCapabilities).GetField(name).SetValue(capabilities, true);
            return capabilities;
        }

        private RawChannelEvent Apply(PtzCommand command)
        {
            lock (this)
            {
                LastCommand = command;
                switch (command)
                {
                    case GetCapabilitiesPtzCommand _:
                        return new RawChEv_PtzCapabilities(Capabilities);
                    case StartMovePtzCommand move:
                        PanSpeed = move.PanSpeed;
                        TiltSpeed = move.TiltSpeed;
                        break;
                    case StartZoomPtzCommand zoom:
                        ZoomSpeed = zoom.Speed;
                        break;
                    case StopPtzCommand _:
                        PanSpeed = TiltSpeed = ZoomSpeed = 0;
                        break;
                    case GoHomePtzCommand _:
                        Preset = 0;
                        break;
                    case GoToPresetPtzCommand preset:
                        Preset = preset.PresetIndex;
                        break;
                    case SwitchInfraredLightPtzCommand _:
                        IsInfraredLightOn = !IsInfraredLightOn;
                        break;
                    case SwitchWiperPtzCommand _:
                        IsWiperOn = !IsWiperOn;
                        break;
                }
                return null;
            }
        }
    }
}
