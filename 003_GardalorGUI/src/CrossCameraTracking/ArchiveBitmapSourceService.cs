namespace Gardalor.GUI.CrossCameraTracking
{
	using Gardalor.Archiving;
	using System;
    using System.Threading.Tasks;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// Сервис для получения кадров видео из архива для отображения в слайд-шоу.
    /// </summary>
    internal class ArchiveBitmapSourceService : IArchiveBitmapSourceService
    {
        /// <summary>
        /// Сервис декодирования кадров видео.
        /// </summary>
        private readonly IFrameDecodingService _frameDecodingService;

        /// <summary>
        /// Сервис содержимого архивов.
        /// </summary>
        private readonly IArchiveEventsReader _archiveEventsReader;

        /// <summary>
        /// Задача для получения источника изображения для одного кадра видео из архива.
        /// </summary>
        private Task<GetArchiveFrameResult> _getArchiveBitmapSourceTask;
    
        /// <summary>
        /// Возникает, когда получен источник изображения одного кадра видео из архива.
        /// </summary>
        public event Action<BitmapSource> ArchiveBitmapSourceReceived;

        /// <summary>
        /// Создает новый экземпляр класса <see cref="ArchiveBitmapSourceService"/>.
        /// </summary>
        /// <param name="frameDecodingService">Сервис декодирования кадров видео.</param>
        /// <param name="archiveEventsReader">Сервис для получения содержимого архивов.</param>
        public ArchiveBitmapSourceService(IFrameDecodingService frameDecodingService, IArchiveEventsReader archiveEventsReader)
        {
            if (frameDecodingService == null)
            {
                throw new ArgumentNullException("frameDecodingService");
            }

            if (archiveEventsReader == null)
            {
                throw new ArgumentNullException("archiveEventsReader");
            }

            _frameDecodingService = frameDecodingService;
            _archiveEventsReader = archiveEventsReader;
        }

        /// <summary>
        /// Получает из архива кадр видео для отображения в слайд-шоу.
        /// </summary>
        /// <param name="channelId">Идентификатор канала видео в архиве.</param>
        /// <param name="timeUtc">Время записи требуемого кадра видео в архиве, в формате UTC.</param>
        public void ReceiveFrameFromArchiveAsync(Guid channelId, DateTime timeUtc)
        {
            // Only one request runs at a time: while a task is pending, new calls return at once
            // and the requested time is dropped, not queued.
            var task = _getArchiveBitmapSourceTask;
            if (task != null)
            {
                return;
            }

            // The task is created unstarted so it can be stored in the field before it runs.
            // LongRunning gives the blocking archive read and decode its own thread instead of a
            // pool thread.
            task = new Task<GetArchiveFrameResult>(() =>
            {
                try
                {
                    // Получаем кадр информации о кадре для отображения.
                    int codec;
                    int width;
                    int height;
                    int frameOffsetInChunk;
                    DateTime? timestampUtc;
                    byte[] chunkBody;
                    // Looks for the frame nearest to timeUtc, not an exact match. The timestamp
                    // and offset it returns are not used here.
                    bool found = _archiveEventsReader.FindVideoFrameNearest(
                        channelId, timeUtc, out codec, out width, out height, out frameOffsetInChunk, out chunkBody, out timestampUtc);

                    return new GetArchiveFrameResult(
                        _frameDecodingService, found, width, height, width * 3, chunkBody);

                }
                catch (Exception ex)
                {
                    ex.LogException("Ошибка при получении кадра из архива для слайд-шоу в режиме межкамерного трекинга");
                    return null;
                }
            }, TaskCreationOptions.LongRunning);

            // The field is set before Start, so a call that arrives while the task runs sees it as
            // pending.
            _getArchiveBitmapSourceTask = task;

            #pragma warning disable 4014
            task.Start(TaskScheduler.Default);
            #pragma warning restore 4014

            // Отображение полученного кадра на панели.
                        #pragma warning disable 4014
            task.ContinueWith(
                (Task<GetArchiveFrameResult> task1) =>
                {
                    // Clearing the field first, before any early return, is what allows the next
                    // request to start; if it were left set, every later call would be ignored.
                    // This runs on the caller's synchronization context, the same one that set the
                    // field.
                    _getArchiveBitmapSourceTask = null;

                    // Проверяем, получен ли кадр
                    var result = task1.Result;

                    // A null result means the read or decode threw and was logged inside the task,
                    // so no image is raised. When found is false, a result is still built and
                    // passed on.
                    if (result == null)
                    {
                        return;
                    }

                    // Отображение полученного кадра на панели.
                    var archiveBitmapSource = BitmapSource.Create(
                            result.Width,
                            result.Height,
                            96,
                            96,
                            System.Windows.Media.PixelFormats.Bgr24,
                            null,
                            result.Data,
                            result.Stride);
                    // Created on the captured context, so handlers get a BitmapSource owned by
                    // that thread. For example, 640x480 Bgr24 at 96 dpi needs a stride of at least
                    // 1920 bytes.
                    RaiseArchiveBitmapSourceReceived(archiveBitmapSource);
                },
                TaskScheduler.FromCurrentSynchronizationContext());
            #pragma warning restore 4014
        }
        
        /// <summary>
        /// Вызывает событие <see cref="ArchiveBitmapSourceReceived"/>.
        /// </summary>
        /// <param name="image">Источник изображения для отображения полученного кадра видео из архива.</param>
        private void RaiseArchiveBitmapSourceReceived(BitmapSource image)
        {
            var handler = ArchiveBitmapSourceReceived;
            if (handler != null)
            {
                handler(image);
            }
        }
    }
}
