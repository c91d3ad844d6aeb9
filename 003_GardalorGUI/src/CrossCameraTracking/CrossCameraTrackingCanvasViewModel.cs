using System;
using System.Collections.ObjectModel;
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

        public ObservableCollection<Pattern> Patterns { get; } = new ObservableCollection<Pattern>();

        public int PlaceIndex { get; private set; }

        public Guid ChannelId { get; private set; }

        public DateTime Time { get; private set; }

        public bool IsSearching
        {
            get { return NotifyPropertyGet(() => IsSearching); }
            private set { NotifyPropertySet(() => IsSearching, value); }
        }

        public bool IsNothingFound
        {
            get { return NotifyPropertyGet(() => IsNothingFound); }
            private set { NotifyPropertySet(() => IsNothingFound, value); }
        }

        public void StartSearch(int placeIndex, Guid channelId, DateTime time)
        {
            PlaceIndex = placeIndex;
            ChannelId = channelId;
            Time = time;
            IsSearching = true;
            Patterns.Clear();
            foreach (var pattern in _controller.FindPatternsInFrame(channelId, time))
            {
                Patterns.Add(pattern);
            }

            IsNothingFound = Patterns.Count == 0;
            IsSearching = false;
        }

        public void SelectPattern(Pattern pattern)
        {
            Close();
            _controller.StartTracking(new CrossCameraStartData { StartPattern = pattern });
        }

        public void Close()
        {
            Patterns.Clear();
            _grid.ClearAllAdditionalLayersInViewers();
        }
    }
}
