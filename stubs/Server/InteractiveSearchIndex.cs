// Stand-in for the server's object index used by the interactive archive search: the objects
// that the configuration lists inside its archive records (<Record><Object id time class
// category track /></Record>, times in UTC; the track lists the object's positions as "x,y" parts
// of the frame's width and height). A search answers, per requested channel and interval, the
// objects of the requested classes and vehicle categories inside the channel's records whose track
// enters each requested zone and crosses each requested line, after the start object, in time
// order and at most the requested count; each found object carries its index (its class, in the
// form a motion-object index is serialized, with no colours).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using Gardalor.Analysis;
using Gardalor.Archiving;
using Gardalor.Archiving.InteractiveSearch;

namespace Server
{
    public class InteractiveSearchIndex
    {
        private readonly List<IndexedObject> _objects;

        public InteractiveSearchIndex(string configurationFilePath)
        {
            XElement archive = XDocument.Load(configurationFilePath).Root.Element("Archive");
            _objects = archive == null
                ? new List<IndexedObject>()
                : archive.Elements("Record").SelectMany(r => r.Elements("Object").Select(o => new IndexedObject
                {
                    Id = (Guid)o.Attribute("id"),
                    ChannelId = (Guid)r.Attribute("channel"),
                    Time = ParseUtc((string)o.Attribute("time")),
                    ObjectClass = (PossibleClasses)Enum.Parse(typeof(PossibleClasses), (string)o.Attribute("class")),
                    Category = (string)o.Attribute("category") == null
                        ? (VehicleCategories?)null
                        : (VehicleCategories)Enum.Parse(typeof(VehicleCategories), (string)o.Attribute("category")),
                    Track = ((string)o.Attribute("track") ?? string.Empty)
                        .Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                        .Select(p => p.Split(',')).Select(p => new Point(double.Parse(p[0], CultureInfo.InvariantCulture), double.Parse(p[1], CultureInfo.InvariantCulture)))
                        .ToList()
                })).OrderBy(o => o.Time).ToList();
        }

        public List<FramePartLink> Find(InteractiveSearchRequest request)
        {
            var searchParams = request.SearchParams;
            var found = new List<FramePartLink>();
            foreach (var channelParams in searchParams.ChannelParams ?? new List<InteractiveSearchChannelParams>())
            {
                var channelObjects = _objects
                    .Where(o => o.ChannelId == channelParams.Channel && o.Time >= channelParams.FromTime && o.Time <= channelParams.ToTime)
                    .ToList();

                var startIndex = channelObjects.FindIndex(o => o.Id == channelParams.StartObject);
                found.AddRange(channelObjects
                    .Skip(startIndex + 1)
                    .Where(o => IsRequested(searchParams.IndexatorParams, o))
                    .Select(o => new FramePartLink
                    {
                        id = o.Id, srcid = o.ChannelId, ChannelId = o.ChannelId, timestmp = o.Time, index = BitConverter.GetBytes((int)o.ObjectClass)
                    }));
            }

            return found.OrderBy(l => l.timestmp).Take(request.ObjectsCount).ToList();
        }

        private static bool IsRequested(IndexatorSearchParams indexatorParams, IndexedObject indexedObject)
        {
            if (indexatorParams == null)
                return true;

            var classes = indexatorParams.TypeOfObjects;
            if (classes.Count > 0 && !classes.Contains((PossibleClasses)(-1)) && !classes.Contains(indexedObject.ObjectClass))
                return false;

            var categories = indexatorParams.SubTypeOfObjects;
            if (categories.Count > 0 && !(indexedObject.Category.HasValue && categories.Contains((int)indexedObject.Category.Value)))
                return false;

            var track = indexedObject.Track;
            return indexatorParams.Zones.All(zone => track.Any(zone.Contains))
                && indexatorParams.Lines.All(line => track.Zip(track.Skip(1), (a, b) => Crosses(a, b, line[0], line[1])).Any(c => c));
        }

        private static bool Crosses(Point a, Point b, Point c, Point d)
        {
            return Side(c, d, a) * Side(c, d, b) < 0 && Side(a, b, c) * Side(a, b, d) < 0;
        }

        private static double Side(Point from, Point to, Point point)
        {
            return (to.X - from.X) * (point.Y - from.Y) - (to.Y - from.Y) * (point.X - from.X);
        }

        private static DateTime ParseUtc(string text)
        {
            return DateTime.Parse(text, CultureInfo.InvariantCulture,
                DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
        }

        private class IndexedObject
        {
            public Guid Id { get; set; }

            public Guid ChannelId { get; set; }

            public DateTime Time { get; set; }

            public PossibleClasses ObjectClass { get; set; }

            public VehicleCategories? Category { get; set; }

            public List<Point> Track { get; set; }
        }
    }
}
