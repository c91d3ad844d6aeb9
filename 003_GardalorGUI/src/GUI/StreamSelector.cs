using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Gardalor.Config;

namespace Gardalor.GUI
{
    internal class StreamSelector
    {
        private readonly List<StreamTypes> _availableStreamTypes;
        private readonly CameraStreamResolutions<Size> _displaySizes;
        private readonly CameraStreamResolutions<Int32Size> _requestedRenderSizes;

        private StreamSelector(List<StreamTypes> availableStreamTypes, CameraStreamResolutions<Size> displaySizes,
            CameraStreamResolutions<Int32Size> requestedRenderSizes)
        {
            _availableStreamTypes = availableStreamTypes;
            _displaySizes = displaySizes;
            _requestedRenderSizes = requestedRenderSizes;
        }

        public static StreamSelector CreateStreamSelector(IEnumerable<StreamTypes> availableStreamTypes,
            CameraStreamResolutions<Size> displaySizes, CameraStreamResolutions<Int32Size> requestedRenderSizes,
            RealtimeVideoParams videoParams)
        {
            return new StreamSelector((availableStreamTypes ?? Enumerable.Empty<StreamTypes>()).ToList(), displaySizes, requestedRenderSizes);
        }

        public StreamTypes SelectStream()
        {
            if (_availableStreamTypes.Count == 0)
            {
                return StreamTypes.RealtimeMain;
            }

            var known = _availableStreamTypes.Where(streamType => !IsEmpty(_displaySizes[streamType])).ToList();
            if (known.Count == 0)
            {
                return _availableStreamTypes[0];
            }

            var covering = known.Where(Covers).ToList();
            return covering.Count > 0
                ? covering.OrderBy(Area).First()
                : known.OrderByDescending(Area).First();
        }

        private bool Covers(StreamTypes streamType)
        {
            Size display = _displaySizes[streamType];
            Int32Size requested = _requestedRenderSizes[streamType];
            return display.Width >= requested.Width && display.Height >= requested.Height;
        }

        private double Area(StreamTypes streamType)
        {
            Size display = _displaySizes[streamType];
            return display.Width * display.Height;
        }

        private static bool IsEmpty(Size size)
        {
            return size.IsEmpty || size.Width <= 0 || size.Height <= 0;
        }
    }
}
