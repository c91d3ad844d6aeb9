// Stand-in for the server's GIS configuration: the map provider and the cameras, sensors and relays
// placed on the map, read from the <Gis> element of the local configuration file.
using System;
using System.Xml.Linq;
using Gardalor.Gis;
using Gardalor.Gis.Primitives.Serializable;

namespace Server
{
    internal static class GisConfigReader
    {
        public static GisConfig Read(XElement gis)
        {
            var config = new GisConfig();
            if (gis == null)
            {
                return config;
            }

            config.GisMapProvider = (GisMapProvider)Enum.Parse(typeof(GisMapProvider), (string)gis.Attribute("mapProvider") ?? nameof(GisMapProvider.OpenStreetMap));
            foreach (XElement element in gis.Elements())
            {
                GisObject gisObject;
                switch (element.Name.LocalName)
                {
                    case "Camera":
                        gisObject = new CameraObject { ChannelId = (Guid)element.Attribute("channel") };
                        break;
                    case "Sensor":
                    case "Relay":
                        gisObject = new IoObject
                        {
                            ChannelId = (Guid)element.Attribute("channel"),
                            IoNumber = (int)element.Attribute("number"),
                            IoType = element.Name.LocalName == "Relay" ? IoType.Relay : IoType.Sensor,
                            Name = (string)element.Attribute("name")
                        };
                        break;
                    default:
                        continue;
                }

                gisObject.Id = (Guid)element.Attribute("id");
                gisObject.WorldPosition = new WorldPoint((double)element.Attribute("lat"), (double)element.Attribute("lng"));
                config.GisPlan.Objects.Add(gisObject);
            }
            return config;
        }
    }
}
