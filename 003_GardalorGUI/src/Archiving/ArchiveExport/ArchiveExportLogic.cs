using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Gardalor.Avi;
using Gardalor.Client.Services;
using Gardalor.Client.Services.ArchiveExport;
using Gardalor.Client.Services.VideoOperation;
using Gardalor.Frames.Sound;
using Gardalor.GUI;
using Gardalor.RealTimeFrameProviding;
using AviConverterStrings = Localization.Strings.GUI.AviConverter;

namespace Gardalor.Archiving.ArchiveExport
{
    /// <summary>
    /// Выгрузка архива выбранных каналов за интервал в файлы AVI: несжатые кадры RGB с частотой из
    /// настроек (промежутки между кадрами архива заполняются повтором кадра) и звук PCM.
    /// Каждый канал пишется в свой файл; файл больше <see cref="MaxFileLength"/> продолжается в следующем.
    /// </summary>
    internal class ArchiveExportLogic : IDisposable
    {
        public const long MaxFileLength = 1L << 30;

        private const double DefaultFps = 30;

        private static readonly TimeSpan ProgressInterval = TimeSpan.FromMilliseconds(250);

        private readonly IFrameDecodingService _frameDecodingService;

        private readonly IArchiveProviderCreator _archiveProviderCreator;

        private readonly double _fps;

        private volatile bool _isTerminateRequested;

        private Task _exportTask;

        private SynchronizationContext _eventsContext;

        private Image _watermark;

        public ArchiveExportLogic(IFrameDecodingService frameDecodingService, IArchiveProviderCreator archiveProviderCreator, IAviExportSettings settings)
        {
            _frameDecodingService = frameDecodingService ?? throw new ArgumentNullException(nameof(frameDecodingService));
            _archiveProviderCreator = archiveProviderCreator ?? throw new ArgumentNullException(nameof(archiveProviderCreator));
            _fps = settings != null && settings.FpsVideoAvi > 0 ? settings.FpsVideoAvi : DefaultFps;
        }

        public ArchiveExportLogic(IFrameDecodingService frameDecodingService, IArchiveProviderCreator archiveProviderCreator, IAviExportSettings settings, string outFileName)
            : this(frameDecodingService, archiveProviderCreator, settings)
        {
            OutFileName = outFileName;
        }

        public event Action ExportFinished;

        public event Action<FrameRef> PreviewVideoFrame;

        public event Action ExportTerminated;

        public event Action OnTerminateExportEvent;

        public event Action<ExportArchiveRepresentFrameEventArgs> OnRepresentFrameEvent;

        public event Action PortablePlayerCopying;

        public event Action<ExportArchiveFinishEventArgs> ExportFinishedSuccessfully;

        public event Action<ExportArchiveErrorType> OnExportErrorEvent;

        public event Action<Guid> OnFinishedExportOneChannelEvent;

        public event Action<Guid> OnStartedExportOneChannelEvent;

        public event Action<string> OnShowInfo;

        public ExportType ExportType { get; set; } = ExportType.Avi;

        public string OutFileName { get; private set; }

        public bool IsExporting => _exportTask != null && !_exportTask.IsCompleted;

        /// <summary>
        /// Начинает выгрузку в фоне. Файл первого канала - <paramref name="outFileName"/>, остальных и
        /// продолжения - с номером после имени.
        /// </summary>
        public Task StartExport(IList<ChannelForExport> channels, string outFileName, DateTime fromUtcTime, DateTime toUtcTime)
        {
            return StartExport(channels.Select(channel => (channel, fromUtcTime, toUtcTime)).ToList(), outFileName);
        }

        /// <summary>
        /// Выгрузка каждого канала за его интервал в файл, заданный при создании. Водяной знак рисуется на кадрах
        /// в левом верхнем углу в своем размере; пароль шифрования в AVI не записывается.
        /// </summary>
        public Task StartExport(List<Channel> channels, bool flag1, string text, bool flag2, WatermarkParameters watermarkParameters,
            ArchiveEncryptionSettings encryptionSettings, bool flag3, bool flag4, bool flag5, TimeZoneInfo timeZone)
        {
            if (watermarkParameters.IsEnabled)
            {
                using (Image logo = Image.FromFile(watermarkParameters.PathToWatermark))
                {
                    _watermark = new Bitmap(logo, (int)watermarkParameters.WatermarkSize.Width, (int)watermarkParameters.WatermarkSize.Height);
                }
            }

            return StartExport(channels.Select(channel => (channel.ToChannelForExport(), channel.TimeInterval.TimeFrom, channel.TimeInterval.TimeTo)).ToList(), OutFileName);
        }

        private Task StartExport(List<(ChannelForExport Channel, DateTime From, DateTime To)> channels, string outFileName)
        {
            if (IsExporting)
            {
                throw new InvalidOperationException("Export is already running");
            }

            OutFileName = outFileName;
            _isTerminateRequested = false;
            _eventsContext = SynchronizationContext.Current;
            _exportTask = Task.Run(() => Export(channels, outFileName));
            return _exportTask;
        }

        public void TerminateExport()
        {
            _isTerminateRequested = true;
        }

        public void Dispose()
        {
            TerminateExport();
        }

        private void Export(List<(ChannelForExport Channel, DateTime From, DateTime To)> channels, string outFileName)
        {
            var stopwatch = Stopwatch.StartNew();
            var exportedFramesCount = 0;
            var fileNumber = 0;
            try
            {
                foreach ((ChannelForExport channel, DateTime fromUtcTime, DateTime toUtcTime) in channels)
                {
                    Raise(() => OnStartedExportOneChannelEvent?.Invoke(channel.Id));
                    exportedFramesCount += ExportChannel(channel, outFileName, ref fileNumber, fromUtcTime, toUtcTime, stopwatch);
                    if (_isTerminateRequested)
                    {
                        break;
                    }

                    Raise(() => OnFinishedExportOneChannelEvent?.Invoke(channel.Id));
                }
            }
            catch (IOException exception)
            {
                Logger.Error(exception, "Archive export: the file cannot be written");
                var isLocked = (exception.HResult & 0xFFFF) == 32;
                Raise(() => OnExportErrorEvent?.Invoke(isLocked ? ExportArchiveErrorType.FileIsLocked : ExportArchiveErrorType.CantWriteFile));
                if (isLocked)
                {
                    Raise(() => OnShowInfo?.Invoke(AviConverterStrings.FileLockedError));
                }

                _isTerminateRequested = true;
            }
            catch (Exception exception)
            {
                Logger.Error(exception, "Archive export failed");
                Raise(() => OnExportErrorEvent?.Invoke(ExportArchiveErrorType.WhenConvertation));
                _isTerminateRequested = true;
            }

            if (_isTerminateRequested)
            {
                Raise(() => ExportTerminated?.Invoke());
            }
            else
            {
                Raise(() => OnRepresentFrameEvent?.Invoke(new ExportArchiveRepresentFrameEventArgs(Guid.Empty, 100, stopwatch.Elapsed.TotalSeconds, 0, true)));
                Raise(() => ExportFinished?.Invoke());
                Raise(() => ExportFinishedSuccessfully?.Invoke(new ExportArchiveFinishEventArgs(exportedFramesCount, outFileName, false)));
            }

            _watermark?.Dispose();
            _watermark = null;
            Raise(() => OnTerminateExportEvent?.Invoke());
        }

        private int ExportChannel(ChannelForExport channel, string outFileName, ref int fileNumber, DateTime fromUtcTime, DateTime toUtcTime, Stopwatch stopwatch)
        {
            var framesCount = 0;
            long nextSlot = 0;
            var lastProgress = -ProgressInterval;
            AviSoundFormat soundFormat = null;
            var pendingSound = new List<byte[]>();
            AviFileWriter writer = null;
            Size frameSize = Size.Empty;
            var totalSeconds = Math.Max((toUtcTime - fromUtcTime).TotalSeconds, double.Epsilon);

            using (IDecodingFrameProcessor soundDecoder = _frameDecodingService.GetDecodingFrameProcessor(false))
            {
                try
                {
                    foreach (RawFrame frame in _archiveProviderCreator.ReadArchiveFrames(channel.Id, fromUtcTime, toUtcTime))
                    {
                        if (_isTerminateRequested)
                        {
                            break;
                        }

                        if (frame is RawSoundFrame)
                        {
                            if (!channel.IsSoundEnabled())
                            {
                                continue;
                            }

                            ImageDecodingResult sound = soundDecoder.DecodeSoundFrame(new FrameRef(new RawFrameWrapper(frame)));
                            byte[] pcm = sound.GetData_Raw();
                            if (pcm == null || sound.Format == null)
                            {
                                continue;
                            }

                            if (writer == null)
                            {
                                soundFormat = soundFormat ?? new AviSoundFormat(sound.Format.nChannels, (int)sound.Format.nSamplesPerSec, sound.Format.wBitsPerSample);
                                pendingSound.Add(pcm);
                            }
                            else
                            {
                                writer.WriteSound(pcm);
                            }

                            continue;
                        }

                        byte[] image = DecodeImage(frame, ref frameSize);
                        if (image == null)
                        {
                            continue;
                        }

                        var slot = (long)Math.Floor((frame.TimeStamp - fromUtcTime).TotalSeconds * _fps);
                        if (writer != null && slot < nextSlot)
                        {
                            // В этот кадр выходного видео уже записан кадр архива.
                            continue;
                        }

                        if (writer == null)
                        {
                            writer = new AviFileWriter(GetFileName(outFileName, fileNumber++), frameSize.Width, frameSize.Height, _fps, soundFormat);
                            pendingSound.ForEach(writer.WriteSound);
                            pendingSound.Clear();
                            nextSlot = slot;
                        }
                        else if (writer.Length + (slot - nextSlot) * 24 + writer.FrameSize > MaxFileLength)
                        {
                            writer.Dispose();
                            writer = new AviFileWriter(GetFileName(outFileName, fileNumber++), frameSize.Width, frameSize.Height, _fps, soundFormat);
                            nextSlot = slot;
                        }

                        for (; nextSlot < slot; nextSlot++)
                        {
                            writer.RepeatVideoFrame();
                        }

                        writer.WriteVideoFrame(image);
                        nextSlot++;
                        framesCount++;

                        if (stopwatch.Elapsed - lastProgress >= ProgressInterval)
                        {
                            lastProgress = stopwatch.Elapsed;
                            var preview = new FrameRef(new RawFrameWrapper(frame));
                            Raise(() => PreviewVideoFrame?.Invoke(preview));
                            var percent = Math.Min(100, Math.Max(0, (frame.TimeStamp - fromUtcTime).TotalSeconds / totalSeconds * 100));
                            var progress = new ExportArchiveRepresentFrameEventArgs(channel.Id, percent, stopwatch.Elapsed.TotalSeconds, framesCount / Math.Max(stopwatch.Elapsed.TotalSeconds, 0.001), false);
                            Raise(() => OnRepresentFrameEvent?.Invoke(progress));
                        }
                    }
                }
                finally
                {
                    writer?.Dispose();
                }
            }

            return framesCount;
        }

        /// <summary>
        /// События выгрузки приходят в поток, который ее начал (поток окна), в порядке возникновения.
        /// </summary>
        private void Raise(Action raise)
        {
            if (_eventsContext == null)
            {
                raise();
            }
            else
            {
                _eventsContext.Post(_ => raise(), null);
            }
        }

        private static string GetFileName(string outFileName, int fileNumber)
        {
            if (fileNumber == 0)
            {
                return outFileName;
            }

            var directory = Path.GetDirectoryName(outFileName) ?? string.Empty;
            return Path.Combine(directory, Path.GetFileNameWithoutExtension(outFileName) + "_" + fileNumber + Path.GetExtension(outFileName));
        }

        /// <summary>
        /// Кадр MJPEG в BGR 24 бит сверху вниз; размер задает первый кадр, другие приводятся к нему.
        /// </summary>
        private byte[] DecodeImage(RawFrame frame, ref Size frameSize)
        {
            if (!(frame is RawMJPEGFrame) || frame.Data == null)
            {
                return null;
            }

            try
            {
                using (var stream = new MemoryStream(frame.Data.GetBytesCopy()))
                using (var image = Image.FromStream(stream))
                {
                    if (frameSize.IsEmpty)
                    {
                        frameSize = image.Size;
                    }

                    using (var bitmap = new Bitmap(frameSize.Width, frameSize.Height, PixelFormat.Format24bppRgb))
                    {
                        using (Graphics graphics = Graphics.FromImage(bitmap))
                        {
                            graphics.DrawImage(image, 0, 0, frameSize.Width, frameSize.Height);
                            if (_watermark != null)
                            {
                                graphics.DrawImage(_watermark, 0, 0, _watermark.Width, _watermark.Height);
                            }
                        }

                        BitmapData data = bitmap.LockBits(new Rectangle(Point.Empty, frameSize), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
                        try
                        {
                            var rowLength = frameSize.Width * 3;
                            var result = new byte[rowLength * frameSize.Height];
                            for (var row = 0; row < frameSize.Height; row++)
                            {
                                Marshal.Copy(data.Scan0 + row * data.Stride, result, row * rowLength, rowLength);
                            }

                            return result;
                        }
                        finally
                        {
                            bitmap.UnlockBits(data);
                        }
                    }
                }
            }
            catch (ArgumentException exception)
            {
                Logger.Error(exception, "Archive export: undecodable MJPEG frame");
                return null;
            }
        }
    }
}
