using System;
using GUISDK.Helpers;

namespace Gardalor.GUI.CrossCameraTracking
{
    /// <summary>
    /// Слой поверх ячейки сетки: поиск объектов в кадре канала и выбор объекта для сопровождения.
    /// </summary>
    public class CrossCameraTrackingCanvasViewModel : BaseViewModel
    {
        private readonly CrossCameraTrackingInGridController _controller;
        private readonly ISurveillanceGridEx _grid;

        public CrossCameraTrackingCanvasViewModel(CrossCameraTrackingInGridController controller, ISurveillanceGridEx grid)
        {
            _controller = controller ?? throw new ArgumentNullException(nameof(controller));
            _grid = grid ?? throw new ArgumentNullException(nameof(grid));
        }

        public int PlaceIndex { get; private set; }

        public Guid ChannelId { get; private set; }

        public DateTime Time { get; private set; }

        public bool IsSearching
        {
            get { return NotifyPropertyGet(() => IsSearching); }
            private set { NotifyPropertySet(() => IsSearching, value); }
        }

        public void StartSearch(int placeIndex, Guid channelId, DateTime time)
        {
            PlaceIndex = placeIndex;
            ChannelId = channelId;
            Time = time;
            IsSearching = true;
        }

        public void Close()
        {
            IsSearching = false;
            _grid.ClearAllAdditionalLayersInViewers();
        }
    }
}
