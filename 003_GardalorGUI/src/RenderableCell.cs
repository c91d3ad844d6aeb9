using System;
using System.Runtime.InteropServices;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Gardalor.DecodingSystem;

namespace Gardalor.GUI
{
    /// <summary>
    /// Ячейка, в которую рисуются декодированные кадры: последний поставленный кадр показывается в изображении
    /// просмотрщика потоком общей отрисовки или, без него, сразу через диспетчер.
    /// </summary>
    public class RenderableCell : IRenderableCell, IDisposable
    {
        private readonly object _locker = new object();
        private readonly Image _image;
        private readonly Func<bool> _isDisableDublicateFramesRendering;

        private IGlobalRenderService _globalRenderService;
        private BufferedFrame _bufferedFrame;
        private DateTime? _lastEnqueuedFrameTime;
        private Int32Size _renderSize = Int32Size.Empty;
        private Int32Size _originalFrameSize = Int32Size.Empty;
        private BitmapSource _lastRenderedImage;
        private DateTime _lastRenderedFrameTime;
        private volatile bool _disposed;

        public RenderableCell(Image image, Func<bool> isDisableDublicateFramesRendering)
        {
            _image = image;
            _isDisableDublicateFramesRendering = isDisableDublicateFramesRendering;
        }

        public event Action StateChanged;

        public event Action FrameRendered;

        public event Action<Int32Size> OriginalFrameSizeChanged;

        public Guid Id { get; } = Guid.NewGuid();

        public IppScaleQuality ScaleQuality { get; set; }

        public bool IsReadyForRendering
        {
            get
            {
                lock (_locker)
                {
                    return _bufferedFrame != null;
                }
            }
        }

        public void Initialize(IGlobalRenderService globalRenderService)
        {
            _globalRenderService?.RemoveFromRendering(this);
            _globalRenderService = globalRenderService;
            _globalRenderService?.AddToRendering(this);
        }

        public void SetRenderingOptions(Int32Size renderSize, Int32Size scaledImageSize)
        {
            lock (_locker)
            {
                _renderSize = renderSize;
            }
        }

        public void EnqueueFrameToRendering(FrameForVisualization frame)
        {
            if (_disposed)
            {
                return;
            }

            DateTime frameTime = frame.GetTimestamp();
            if (_isDisableDublicateFramesRendering() && _lastEnqueuedFrameTime == frameTime)
            {
                return;
            }
            _lastEnqueuedFrameTime = frameTime;

            IVideoFrame videoFrame = frame.VideoFrame;
            var pixels = new byte[videoFrame.Stride * videoFrame.Height];
            using (IUnsafeBytes bytes = videoFrame.LockPixels())
            {
                Marshal.Copy(bytes.Ptr, pixels, 0, pixels.Length);
            }

            lock (_locker)
            {
                _bufferedFrame = new BufferedFrame(videoFrame.Width, videoFrame.Height, videoFrame.Stride, videoFrame.PixelFormat, frameTime, pixels);
            }
            StateChanged?.Invoke();

            if (_globalRenderService == null)
            {
                _image.Dispatcher.BeginInvoke(new Action(() => RenderBufferedVideoFrame(DateTime.UtcNow, null)));
            }
        }

        public void RenderBufferedVideoFrame(DateTime nowUtc, IRenderStatisticCollector renderStatisticCollector)
        {
            BufferedFrame frame;
            Int32Size renderSize;
            lock (_locker)
            {
                frame = _bufferedFrame;
                _bufferedFrame = null;
                renderSize = _renderSize;
            }

            if (frame == null || _disposed || frame.PixelFormat != McPixelFormats.Rgb24)
            {
                return;
            }

            if (_image.Dispatcher.CheckAccess())
            {
                Render(frame, renderSize);
            }
            else
            {
                _image.Dispatcher.BeginInvoke(new Action(() => Render(frame, renderSize)));
            }
            renderStatisticCollector?.Collect(this, nowUtc);
        }

        public BitmapSource TryGetLastRenderedImage(out DateTime frameDisplayedTime)
        {
            lock (_locker)
            {
                frameDisplayedTime = _lastRenderedFrameTime;
                return _lastRenderedImage;
            }
        }

        public void ClearBufferingItems()
        {
            lock (_locker)
            {
                _bufferedFrame = null;
            }
        }

        public void Clear()
        {
            ClearBufferingItems();
            lock (_locker)
            {
                _lastRenderedImage = null;
            }
            _image.Source = null;
        }

        public void Dispose()
        {
            _disposed = true;
            _globalRenderService?.RemoveFromRendering(this);
            _globalRenderService = null;
            ClearBufferingItems();
        }

        private void Render(BufferedFrame frame, Int32Size renderSize)
        {
            if (_disposed)
            {
                return;
            }

            BitmapSource source = BitmapSource.Create(frame.Width, frame.Height, 96, 96, PixelFormats.Rgb24, null, frame.Pixels, frame.Stride);
            if (!renderSize.IsEmpty && (renderSize.Width != frame.Width || renderSize.Height != frame.Height))
            {
                source = new TransformedBitmap(source, new ScaleTransform((double)renderSize.Width / frame.Width, (double)renderSize.Height / frame.Height));
            }
            source.Freeze();

            RenderOptions.SetBitmapScalingMode(_image, ScaleQuality == IppScaleQuality.Bilinear ? BitmapScalingMode.Linear : BitmapScalingMode.NearestNeighbor);
            _image.Source = source;
            lock (_locker)
            {
                _lastRenderedImage = source;
                _lastRenderedFrameTime = frame.Time;
            }

            var frameSize = new Int32Size(frame.Width, frame.Height);
            if (frameSize != _originalFrameSize)
            {
                _originalFrameSize = frameSize;
                OriginalFrameSizeChanged?.Invoke(frameSize);
            }
            FrameRendered?.Invoke();
        }

        private sealed class BufferedFrame
        {
            public BufferedFrame(int width, int height, int stride, McPixelFormats pixelFormat, DateTime time, byte[] pixels)
            {
                Width = width;
                Height = height;
                Stride = stride;
                PixelFormat = pixelFormat;
                Time = time;
                Pixels = pixels;
            }

            public int Width { get; }

            public int Height { get; }

            public int Stride { get; }

            public McPixelFormats PixelFormat { get; }

            public DateTime Time { get; }

            public byte[] Pixels { get; }
        }
    }
}
