using System.Collections.Generic;
using System.Drawing;

namespace Gardalor.Analysis.TrackerNS
{
    /// <summary>
    /// Tracker settings of one channel: its alerts and the smallest and largest object zones
    /// (fractions of the frame) the detector reacts to.
    /// </summary>
    public class ChannelSettings
    {
        private RectangleF _maxZone = new RectangleF(0.25f, 0.25f, 0.5f, 0.5f);

        public ChannelSettings()
        {
            Alerts = new List<AlertSettings>();
            MinZone = new RectangleF(0.45f, 0.45f, 0.1f, 0.1f);
        }

        public List<AlertSettings> Alerts { get; set; }

        public RectangleF MinZone { get; set; }

        public RectangleF MaxZone
        {
            get { return _maxZone; }
            set { _maxZone = value; }
        }

        public float MaxIxObjWidth
        {
            get { return _maxZone.Width; }
            set { _maxZone.Width = value; }
        }

        public float MaxIxObjHeight
        {
            get { return _maxZone.Height; }
            set { _maxZone.Height = value; }
        }
    }
}
