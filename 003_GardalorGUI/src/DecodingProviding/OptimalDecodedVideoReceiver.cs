using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Gardalor.DecoderService;
using Gardalor.DecodingSystem;
using Gardalor.GUI;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.DecodingProviding
{
    /// <summary>
    /// Принимает кадры канала, декодирует их и отдаёт просмотрщику; параметры декодирования подбирает калькулятор по запрошенным.
    /// </summary>
    public class OptimalDecodedVideoReceiver : IDisposable
    {
        private readonly object _locker = new object();
        private readonly ObjectKeeper<SharedMemoryVideoFrame> _lastDecodedFrame = new ObjectKeeper<SharedMemoryVideoFrame>(null);

        private Action<DecodedFrameStatus, FrameForVisualization> _renderableFrameDecoded;
        private Action<DecodedVideoParams> _decodedVideoParamsChanged;

        private IRawFramesProvider _rawFramesProvider;
        private AdditionalDecodingInfo _additionalDecodingInfo;
        private IOptimalDecodedVideoCalculator _optimalDecodedVideoCalculator;
        private RequestedVideoParams _requestedVideoParams = RequestedVideoParams.Default;
        private DecodedVideoParams _decodedVideoParams;
        private Int32Size _renderedFrameSize = Int32Size.Empty;

        public DecodedVideoParams DecodedVideoParamsOrDefault => _decodedVideoParams;

        public void SetRenderableFrameDecodedEvent(Action<DecodedFrameStatus, FrameForVisualization> renderableFrameDecoded)
        {
            _renderableFrameDecoded = renderableFrameDecoded;
        }

        public void RemoveRenderableFrameDecodedEvent(Action<DecodedFrameStatus, FrameForVisualization> renderableFrameDecoded)
        {
            if (_renderableFrameDecoded == renderableFrameDecoded)
            {
                _renderableFrameDecoded = null;
            }
        }

        public void AddDecodedVideoParamsChangedEvent(Action<DecodedVideoParams> decodedVideoParamsChanged)
        {
            _decodedVideoParamsChanged += decodedVideoParamsChanged;
        }

        public void RemoveDecodedVideoParamsChangedEvent(Action<DecodedVideoParams> decodedVideoParamsChanged)
        {
            _decodedVideoParamsChanged -= decodedVideoParamsChanged;
        }

        public void StartReceiveVideo(DecodedVideoProvider decodedVideoProvider, IRawFramesProvider rawFramesProvider,
            AdditionalDecodingInfo additionalDecodingInfo, IOptimalDecodedVideoCalculator optimalDecodedVideoCalculator)
        {
            if (rawFramesProvider == null)
            {
                throw new ArgumentNullException(nameof(rawFramesProvider));
            }
            if (additionalDecodingInfo == null)
            {
                throw new ArgumentNullException(nameof(additionalDecodingInfo));
            }

            ClearProviders();
            lock (_locker)
            {
                _rawFramesProvider = rawFramesProvider;
                _additionalDecodingInfo = additionalDecodingInfo;
                _optimalDecodedVideoCalculator = optimalDecodedVideoCalculator;
                if (_optimalDecodedVideoCalculator != null)
                {
                    _optimalDecodedVideoCalculator.CalculatorStateChanged += UpdateDecodedVideoParams;
                }
                _rawFramesProvider.NewRawFrame += OnNewRawFrame;
            }
            UpdateDecodedVideoParams();
            rawFramesProvider.Start();
        }

        public void SetRequestVideoParams(RequestedVideoParams requestedVideoParams)
        {
            _requestedVideoParams = requestedVideoParams ?? RequestedVideoParams.Default;
            UpdateDecodedVideoParams();
        }

        public void ClearProviders()
        {
            IRawFramesProvider rawFramesProvider;
            lock (_locker)
            {
                rawFramesProvider = _rawFramesProvider;
                if (rawFramesProvider != null)
                {
                    rawFramesProvider.NewRawFrame -= OnNewRawFrame;
                }
                if (_optimalDecodedVideoCalculator != null)
                {
                    _optimalDecodedVideoCalculator.CalculatorStateChanged -= UpdateDecodedVideoParams;
                }
                _rawFramesProvider = null;
                _additionalDecodingInfo = null;
                _optimalDecodedVideoCalculator = null;
            }
            rawFramesProvider?.Stop();
        }

        public Int32Size GetRenderedFrameSize()
        {
            return _renderedFrameSize;
        }

        /// <summary>
        /// Последний декодированный кадр, пропущенный через преобразователь, и его время.
        /// </summary>
        public Task<Tuple<Bitmap, DateTime>> CaptureLastFrameScreenAndTimeAsync(IViewerTransformer viewerTransformer)
        {
            return Task.Run(() =>
            {
                using (SharedMemoryVideoFrame lastFrame = _lastDecodedFrame.GetObjectCopy())
                {
                    if (lastFrame == null)
                    {
                        throw new GardalorException("No decoded frame to capture");
                    }
                    using (IVideoFrame frame = viewerTransformer.TryTransformFrame(lastFrame))
                    {
                        return Tuple.Create(ToBitmap(frame), lastFrame.Timestamp);
                    }
                }
            });
        }

        public void Dispose()
        {
            ClearProviders();
            _lastDecodedFrame.ClearObject();
            _renderableFrameDecoded = null;
            _decodedVideoParamsChanged = null;
        }

        private void UpdateDecodedVideoParams()
        {
            IOptimalDecodedVideoCalculator calculator = _optimalDecodedVideoCalculator;
            if (calculator == null)
            {
                return;
            }

            DecodedVideoParams decodedVideoParams = calculator.GetOptimalDecodedVideoParams(_requestedVideoParams);
            DecodedVideoParams oldParams = _decodedVideoParams;
            _decodedVideoParams = decodedVideoParams;
            if (oldParams == null || decodedVideoParams == null || oldParams.Size != decodedVideoParams.Size ||
                oldParams.StreamType != decodedVideoParams.StreamType || oldParams.RotationMode != decodedVideoParams.RotationMode)
            {
                _decodedVideoParamsChanged?.Invoke(decodedVideoParams);
            }
        }

        private void OnNewRawFrame(object sender, NewRawFrameEventArgs e)
        {
            AdditionalDecodingInfo additionalDecodingInfo = _additionalDecodingInfo;
            if (additionalDecodingInfo == null || !ReferenceEquals(sender, _rawFramesProvider) || !(e.Frame is RawVideoFrame))
            {
                return;
            }

            DateTime receiveTime = DateTime.UtcNow;
            Stopwatch decodeWatch = Stopwatch.StartNew();
            SharedMemoryVideoFrame decodedFrame = additionalDecodingInfo.FrameDecodingService.DecodeVideoFrame(e.Frame, additionalDecodingInfo.ViewerId);
            decodeWatch.Stop();

            Action<DecodedFrameStatus, FrameForVisualization> renderableFrameDecoded = _renderableFrameDecoded;
            if (decodedFrame == null)
            {
                renderableFrameDecoded?.Invoke(DecodedFrameStatus.NotDecoded, null);
                return;
            }

            ZoomRect digitalZoomRect = _requestedVideoParams.DigitalZoomRect;
            if (!digitalZoomRect.IsNormalRect())
            {
                using (SharedMemoryVideoFrame wholeFrame = decodedFrame)
                {
                    decodedFrame = CropFrame(wholeFrame, digitalZoomRect);
                }
            }

            _lastDecodedFrame.SetObject(decodedFrame);
            _renderedFrameSize = new Int32Size(decodedFrame.Width, decodedFrame.Height);
            int dataSize = e.Frame.Data?.Length ?? 0;
            using (var frame = new FrameForVisualization(decodedFrame, e.Frame.EncodingFormat, dataSize, receiveTime, DateTime.UtcNow,
                decodedFrame.Width, decodedFrame.Height, decodeWatch.Elapsed.TotalMilliseconds))
            {
                renderableFrameDecoded?.Invoke(DecodedFrameStatus.Decoded, frame);
            }
        }

        /// <summary>
        /// Часть кадра под цифровым увеличением (прямоугольник в долях кадра).
        /// </summary>
        internal static SharedMemoryVideoFrame CropFrame(SharedMemoryVideoFrame frame, ZoomRect zoomRect)
        {
            int bytesPerPixel = Utils.BitPerPixelFromFormat(frame.PixelFormat) / 8;
            int left = Math.Max(0, Math.Min(frame.Width - 1, (int)(zoomRect.X * frame.Width)));
            int top = Math.Max(0, Math.Min(frame.Height - 1, (int)(zoomRect.Y * frame.Height)));
            int width = Math.Max(1, Math.Min(frame.Width - left, (int)Math.Round(zoomRect.Width * frame.Width)));
            int height = Math.Max(1, Math.Min(frame.Height - top, (int)Math.Round(zoomRect.Height * frame.Height)));
            int stride = AlignUtils.Const32Align(width, bytesPerPixel * 8);
            var pixels = new byte[stride * height];
            using (IUnsafeBytes source = frame.LockPixels())
            {
                for (int y = 0; y < height; y++)
                {
                    Marshal.Copy(source.Ptr + (top + y) * frame.Stride + left * bytesPerPixel, pixels, y * stride, width * bytesPerPixel);
                }
            }
            return new SharedMemoryVideoFrame(frame.ViewerId, width, height, stride, frame.PixelFormat, frame.Timestamp, pixels);
        }

        private static Bitmap ToBitmap(IVideoFrame frame)
        {
            if (frame.PixelFormat != McPixelFormats.Rgb24)
            {
                throw new NotSupportedException("Only RGB24 frames are captured");
            }

            var bitmap = new Bitmap(frame.Width, frame.Height, PixelFormat.Format24bppRgb);
            BitmapData data = bitmap.LockBits(new Rectangle(0, 0, frame.Width, frame.Height), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
            try
            {
                using (IUnsafeBytes pixels = frame.LockPixels())
                {
                    var sourceRow = new byte[frame.Stride];
                    var destinationRow = new byte[Math.Abs(data.Stride)];
                    for (int y = 0; y < frame.Height; y++)
                    {
                        Marshal.Copy(pixels.Ptr + y * frame.Stride, sourceRow, 0, sourceRow.Length);
                        for (int x = 0; x < frame.Width; x++)
                        {
                            destinationRow[x * 3] = sourceRow[x * 3 + 2];
                            destinationRow[x * 3 + 1] = sourceRow[x * 3 + 1];
                            destinationRow[x * 3 + 2] = sourceRow[x * 3];
                        }
                        Marshal.Copy(destinationRow, 0, data.Scan0 + y * data.Stride, destinationRow.Length);
                    }
                }
            }
            finally
            {
                bitmap.UnlockBits(data);
            }
            return bitmap;
        }
    }
}
