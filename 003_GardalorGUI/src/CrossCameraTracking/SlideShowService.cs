/*
 * Walks the user's checked patterns as a looping slide show. Each request picks a pattern index,
 * wrapping at either end, and asks the archive bitmap service for that pattern's frame by channel
 * id and UTC time. The frame arrives later through ArchiveBitmapSourceReceived. Only then are the
 * published position and count updated and SlideShowImageModelCame raised with the channel name,
 * the local time and the image.
 */
namespace Gardalor.GUI.CrossCameraTracking
{
    using System;
    using System.Linq;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// Класс, представляющий мультиплекс по работе с данными для слайд-шоу
    /// </summary>
    internal class SlideShowService : ISlideShowService
    {
        /// <summary> Событие, извещающее о получении кадра </summary>
        public event Action<SlideShowImageModel> SlideShowImageModelCame;

        private readonly IRepository<CrossCameraMotionObjectViewModel> _checkedPatternsService;

        private readonly IArchiveBitmapSourceService _archiveBitmapSourceService;

        /// <summary>
        /// Index of the most recently requested frame. It is copied into SlideShowCurrentPosition
        /// only when a frame arrives and a subscriber exists.
        /// </summary>
        private int _slideShowCurrentPosition;

        /// <summary> Позиция текущего кадра </summary>
        public int SlideShowCurrentPosition { get; private set; }

        /// <summary> Количество кадров, обходимых слайд-шоу </summary>
        public int SlideShowImagesCount { get; private set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        public SlideShowService(IRepository<CrossCameraMotionObjectViewModel> checkedPatternsService,
                                IArchiveBitmapSourceService archiveBitmapSourceService)
        {
            _checkedPatternsService     = checkedPatternsService;
            _archiveBitmapSourceService = archiveBitmapSourceService;
            _archiveBitmapSourceService.ArchiveBitmapSourceReceived += RaiseBitmapSourceCame;
        }

        /// <summary>
        /// Команда перейти к первому кадру
        /// </summary>
        public void GetFirstFrameAsync()
        {
            GetRequestedFrame(0);
        }

        /// <summary>
        /// Команда перейти к следующему кадру
        /// </summary>
        public void GetNextFrameAsync()
        {
            // Steps from SlideShowCurrentPosition, the last delivered position, not from the
            // pending request. Two calls made before a frame arrives therefore request the same
            // index.
            GetRequestedFrame(SlideShowCurrentPosition + 1);
        }

        /// <summary>
        /// Команда перейти к предыдущему кадру
        /// </summary>
        public void GetPrevFrameAsync()
        {
            GetRequestedFrame(SlideShowCurrentPosition - 1);
        }

        private void GetRequestedFrame(int requestedObjectNumber)
        {
            var patterns = _checkedPatternsService.GetElements().ToList();
            // With no checked patterns nothing is requested, and the position stays as it was.
            if (patterns.Count < 1)
                return;

            _slideShowCurrentPosition = CalculateSlideShowPosition(requestedObjectNumber, patterns.Count);
            var patternModel          = patterns[_slideShowCurrentPosition];
            
            _archiveBitmapSourceService.ReceiveFrameFromArchiveAsync(patternModel.Model.ChannelId,
                                                                     patternModel.Model.TimeUtc);
        }

        /// <summary>
        /// Wraps by one step past either end. With 5 patterns, 5 gives 0, -1 gives 4 and 2 stays 2;
        /// any larger value maps to 0 and any smaller one to 4.
        /// </summary>
        private int CalculateSlideShowPosition(int requestedObjectNumber, int patternsCount)
        {
            if (requestedObjectNumber > patternsCount - 1)
                return 0;
            if (requestedObjectNumber < 0)
                return patternsCount - 1;
            return requestedObjectNumber;
        }

        private void RaiseBitmapSourceCame(BitmapSource image)
        {
            var imageReceived = SlideShowImageModelCame;
            // Without subscribers the frame is dropped, and the published position and count stay
            // unchanged.
            if(imageReceived == null)
                return;

            // The pattern list is re-read when the frame arrives, so the count reflects the
            // repository at that moment. The frame is labelled with the pattern at the stored
            // index in that list.
            var patterns = _checkedPatternsService.GetElements().ToList();
            SlideShowImagesCount = patterns.Count;
            SlideShowCurrentPosition = _slideShowCurrentPosition;
            var patternModel = patterns[_slideShowCurrentPosition];
            imageReceived(new SlideShowImageModel(patternModel.Model.ChannelName, patternModel.LocalTime, image));
        }
    }
}
