/*
 * Applies the currently enabled video transformer to incoming shared-memory frames and returns a
 * new frame sized to the viewer's transformation size, or the original frame when nothing is
 * transformed. Each frame passed to TryTransformFrame is remembered, so TryTransformWhenNoframes
 * can re-run the transform on that frame after a transformer reports changed parameters. Before
 * transforming, a frame whose pixel format differs from what the transformer needs (YUV420P or
 * RGB24) is converted with a cached FFmpeg converter. Output and conversion buffers come from a
 * byte storage that is replaced when a larger size is requested. The transformer list, active
 * transformer and target sizes are guarded by _objLocker, while the storage uses _storageLock.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using Gardalor.Analysis;
using Gardalor.RealTimeFrameProviding;
using Gardalor.VideoDecoding;
using GUISDK;

// ReSharper disable InconsistentlySynchronizedField
namespace Gardalor.GUI
{
    public class ViewerTransfromer : VideoTransformerBase, IViewerTransformer
    {
        private readonly object _objLocker = new object();
        private readonly Func<IFrameDecodingService> _frameDecodingServiceGetter;
        private readonly List<IVideoTransformer> _videoTransformers = new List<IVideoTransformer>();
        /// <summary>
        /// Holds the last frame given to TryTransformFrame, so the transform can be repeated when
        /// no new frame arrives.
        /// </summary>
        private readonly ObjectKeeper<SharedMemoryVideoFrame> _lastTransformedFrame = new ObjectKeeper<SharedMemoryVideoFrame>(null);

        /// <summary>
        /// Reassigned in ClearTransformers, so it is disposed and rebuilt whenever the transformer
        /// set is cleared or replaced.
        /// </summary>
        private FFmpegCachedConvertor _fFmpegCachedConvertor = new FFmpegCachedConvertor(false);

        private IVideoTransformer _activeVideoTransformer;
        private int _transformedWidth;
        private int _transformedHeight;

        /// <summary>
        /// Volatile because it is set under _objLocker in the parameter-change handler but read and
        /// cleared on the transform path without the lock. It is cleared when there is nothing to
        /// transform with, when the transformer reports no change, or when no last frame exists.
        /// </summary>
        private volatile bool _wantRepeatLastFrameTransform;
        /// <summary>
        /// Ensures the conversion warning is logged at most once per instance.
        /// </summary>
        private bool _additionalConversionReported;

        private readonly object _storageLock = new object();
        private IBytesMemoryManager _storage;
        private int _storageBytesCount;

        /// <summary>
        /// In design mode a null getter is swallowed, which leaves _frameDecodingServiceGetter
        /// null.
        /// </summary>
        public ViewerTransfromer(Func<IFrameDecodingService> frameDecodingServiceGetter)
        {
            try
            {
                if (frameDecodingServiceGetter == null)
                {
                    throw new ArgumentNullException(nameof(frameDecodingServiceGetter));
                }
                _frameDecodingServiceGetter = frameDecodingServiceGetter;
            }
            catch (Exception)
            {
                if (!SdkGui.IsInDesignMode)
                {
                    throw;
                }
            }
        }

        public event Action TransformerChanged;

        public IVideoTransformer ActiveVideoTransformer
        {
            get
            {
                return _activeVideoTransformer;
            }
        }

        /// <summary>
        /// Both values are read together under the lock by TryTransformInternal. A zero or negative
        /// value turns transformation off and passes frames through.
        /// </summary>
        public void SetTransformationSizes(int transformedWidth, int transformedHeight)
        {
            lock (_objLocker)
            {
                _transformedWidth = transformedWidth;
                _transformedHeight = transformedHeight;
            }
        }

        public IVideoFrame TryTransformFrame(SharedMemoryVideoFrame sharedMemoryVideoFrame)
        {
            if (sharedMemoryVideoFrame == null)
            {
                throw new ArgumentNullException(nameof(sharedMemoryVideoFrame));
            }
            return TryTransformInternal(sharedMemoryVideoFrame);
        }

        /// <summary>
        /// Returns null unless a transformer change has asked for the last frame to be transformed
        /// again.
        /// </summary>
        public IVideoFrame TryTransformWhenNoframes()
        {
            return TryTransformInternal(null);
        }

        public bool HasAnyTransformers
        {
            get
            {
                lock (_objLocker)
                {
                    return _videoTransformers.Any();
                }
            }
        }

        /// <summary>
        /// ClearTransformers disposes and unsubscribes from the previous transformers first;
        /// nesting that lock is fine because Monitor locks are reentrant. The first enabled
        /// transformer becomes active, or none if none are enabled.
        /// </summary>
        public void SetTransformers(ReadOnlyCollection<IVideoTransformer> videoTransformers)
        {
            lock (_objLocker)
            {
                ClearTransformers();
                _videoTransformers.AddRange(videoTransformers);
                foreach (IVideoTransformer videoTransformer in _videoTransformers)
                {
                    videoTransformer.TransformationParamsChanged += VideoTransformerOnTransformationParamsChanged;
                }
                _activeVideoTransformer = _videoTransformers.FirstOrDefault(transformer => transformer.IsEnabled);
            }
        }

        public void ClearLastTransformedFrame()
        {
            lock (_objLocker)
            {
                _lastTransformedFrame.ClearObject();
            }
        }

        public void ClearTransformers()
        {
            lock (_objLocker)
            {
                foreach (IVideoTransformer videoTransformer in _videoTransformers)
                {
                    videoTransformer.TransformationParamsChanged -= VideoTransformerOnTransformationParamsChanged;
                    videoTransformer?.Dispose();
                }
                _videoTransformers.Clear();
                _activeVideoTransformer = null;
                _lastTransformedFrame.ClearObject();
                lock (_storageLock)
                {
                    // An empty using block disposes the old storage if there is one; a null
                    // _storage is allowed and skipped.
                    using (_storage)
                    {
                    }
                    _storage = null;
                }
                _fFmpegCachedConvertor.Dispose();
                _fFmpegCachedConvertor = new FFmpegCachedConvertor(false);
            }
        }

        public bool IsTranformerEnabled
        {
            get
            {
                lock (_objLocker)
                {
                    return _activeVideoTransformer != null && _activeVideoTransformer.IsEnabled;
                }
            }
        }

        /// <summary>
        /// IsTranformerEnabled takes _objLocker again, which is legal because the lock is
        /// reentrant. A result of 0 means no transformer is enabled.
        /// </summary>
        public float GetTransformedAspectRatio()
        {
            lock (_objLocker)
            {
                if (IsTranformerEnabled)
                {
                    return _activeVideoTransformer.TransformedAspectRatio;
                }
            }
            return 0f;
        }

        /// <summary>
        /// The frame from TryCreateFrameForTransfromation carries an extra reference that this
        /// using releases. Every frame returned comes from a call that adds its own reference.
        /// </summary>
        private IVideoFrame TryTransformInternal(SharedMemoryVideoFrame sharedMemoryVideoFrameOrDefault)
        {
            using (SharedMemoryVideoFrame frameForTransfromation = TryCreateFrameForTransfromation(sharedMemoryVideoFrameOrDefault))
            {
                if (frameForTransfromation == null)
                {
                    return null;
                }
                IVideoTransformer activeVideoTransformer;
                int activeWidth, activeHeight;
                // Takes a snapshot under the lock so the costly transform runs without holding it.
                lock (_objLocker)
                {
                    activeVideoTransformer = _activeVideoTransformer;
                    activeWidth = _transformedWidth;
                    activeHeight = _transformedHeight;
                }
                // With no active transformer or no usable size, the frame is passed through and
                // any pending repeat is dropped.
                if (activeVideoTransformer == null || activeWidth <= 0 || activeHeight <= 0)
                {
                    _wantRepeatLastFrameTransform = false;
                    return frameForTransfromation.GetFrameShareAddRef();
                }
                return CreateTransformedFrame(frameForTransfromation, activeWidth, activeHeight, activeVideoTransformer);
            }
        }

        /// <summary>
        /// A sender that is not in the list only raises TransformerChanged. An enabled sender
        /// becomes active even if another one is already active. A disabled sender that was active
        /// hands over to the first enabled transformer, or to null. In both of these cases the last
        /// frame is queued to be transformed again.
        /// </summary>
        private void VideoTransformerOnTransformationParamsChanged(object sender, EventArgs eventArgs)
        {
            lock (_objLocker)
            {
                IVideoTransformer reportedChangedTransformer = _videoTransformers.Find(transformer => transformer == sender);
                if (reportedChangedTransformer == null)
                {
                    TransformerChanged?.Invoke();
                    return;
                }
                if (reportedChangedTransformer.IsEnabled)
                {
                    _activeVideoTransformer = reportedChangedTransformer;
                    _wantRepeatLastFrameTransform = true;
                }
                else if (_activeVideoTransformer == reportedChangedTransformer)
                {
                    _activeVideoTransformer = _videoTransformers.FirstOrDefault(transformer => transformer.IsEnabled);
                    _wantRepeatLastFrameTransform = true;
                }
                TransformerChanged?.Invoke();
            }
        }

        /// <summary>
        /// A real frame is stored as the last frame and returned with an added reference. A null
        /// input yields a frame only when a repeat is pending. The copy from the keeper is released
        /// after AddReference, so the caller owns its own reference.
        /// </summary>
        private SharedMemoryVideoFrame TryCreateFrameForTransfromation(SharedMemoryVideoFrame videoFrameOrNull)
        {
            if (videoFrameOrNull != null)
            {
                _lastTransformedFrame.SetObject(videoFrameOrNull);
                return videoFrameOrNull.AddReference();
            }
            if (!_wantRepeatLastFrameTransform)
            {
                return null;
            }
            using (SharedMemoryVideoFrame frame = _lastTransformedFrame.GetObjectCopy())
            {
                if (frame == null)
                {
                    _wantRepeatLastFrameTransform = false;
                    return null;
                }
                return frame.AddReference();
            }
        }

        private SharedMemoryVideoFrame CreateTransformedFrame(SharedMemoryVideoFrame sharedMemoryVideoFrame, int activeWidth, int activeHeight, IVideoTransformer activeVideoTransformer)
        {
            return DecodedBaseVideoFrame(sharedMemoryVideoFrame, activeWidth, activeHeight, activeVideoTransformer);
        }

        private SharedMemoryVideoFrame DecodedBaseVideoFrame(SharedMemoryVideoFrame sharedMemoryVideoFrame, int activeWidth, int activeHeight, IVideoTransformer activeVideoTransformer)
        {
            // Dimensions are rounded down to even values, e.g. 641x481 becomes 640x480, which the
            // 2x2 chroma subsampling of YUV420P requires.
            int transfromedHeight = (activeHeight / 2) * 2;
            int transfromedWidth = (activeWidth / 2) * 2;
            McPixelFormats destFormat = activeVideoTransformer.WorksWithYuv ? McPixelFormats.Yuv420P : McPixelFormats.Rgb24;
            using (IReferencedImage originalReferencedImage = GetOriginalReferencedImage(sharedMemoryVideoFrame, destFormat))
            {
                int bitPerPixel = originalReferencedImage.BitPerPixel;
                // The row stride comes from AlignUtils.Const32Align for this width and bit depth.
                // The destination buffer is that stride times the even height.
                int alignedTransformedWidth = AlignUtils.Const32Align(transfromedWidth, bitPerPixel);
                using (IReferencedBytes bytes = CreateBytesForTransformation(alignedTransformedWidth * transfromedHeight))
                {
                    using (VideoFrameImage referencedImage = new VideoFrameImage(sharedMemoryVideoFrame.ViewerId, new Size(transfromedWidth, transfromedHeight),
                        alignedTransformedWidth, bitPerPixel, bytes))
                    {
                        // If the transformer reports a change, a new shared-memory frame is built
                        // from the destination image bits with the source frame passed alongside.
                        // Otherwise the source frame is returned and the pending repeat is
                        // cleared.
                        return activeVideoTransformer.TransformFrame(originalReferencedImage, referencedImage).WasTransfromed
                            ? _frameDecodingServiceGetter().CreateSharedMemoryVideoFrameFromImageBits(referencedImage, sharedMemoryVideoFrame, destFormat)
                            : WithoutTransformation();
                    }
                }
            }
            SharedMemoryVideoFrame WithoutTransformation()
            {
                _wantRepeatLastFrameTransform = false;
                return sharedMemoryVideoFrame.AddReference();
            }
        }

        /// <summary>
        /// When the frame already has the target format, it is wrapped directly with its own
        /// stride. Otherwise its pixels are converted into a buffer taken from the shared storage.
        /// </summary>
        private IReferencedImage GetOriginalReferencedImage(SharedMemoryVideoFrame sharedMemoryVideoFrame, McPixelFormats destFormat)
        {
            if (sharedMemoryVideoFrame.PixelFormat == destFormat)
            {
                return new SharedMemoryFrameImage(sharedMemoryVideoFrame.ViewerId, new Size(sharedMemoryVideoFrame.Width, sharedMemoryVideoFrame.Height),
                    sharedMemoryVideoFrame.Stride, Utils.BitPerPixelFromFormat(sharedMemoryVideoFrame.PixelFormat), sharedMemoryVideoFrame);
            }
            if (!_additionalConversionReported)
            {
                Logger.Info("Additional conversion from RGB to Yuv required. Client application performance may be reduced.");
                _additionalConversionReported = true;
            }
            int destBitPerPixel = Utils.BitPerPixelFromFormat(destFormat);
            int width = sharedMemoryVideoFrame.Width;
            int height = sharedMemoryVideoFrame.Height;
            // The buffer size is the aligned stride for the destination bit depth times the frame
            // height.
            int alignedTransformedWidth = AlignUtils.Const32Align(width, destBitPerPixel);
            int transformedBytesMemorySize = alignedTransformedWidth * height;
            using (IReferencedBytes bytes = CreateBytesForTransformation(transformedBytesMemorySize))
            {
                using (IUnsafeBytes pixelsLock = sharedMemoryVideoFrame.LockPixels())
                {
                    // The managed buffer is pinned so its address stays fixed while the native
                    // converter writes into it. The offset is added because the referenced bytes
                    // begin at Offset inside that buffer. The handle is freed in finally even if
                    // the conversion throws.
                    GCHandle handle = GCHandle.Alloc(bytes.Buffer, GCHandleType.Pinned);
                    try
                    {
                        IntPtr handlePointer = handle.AddrOfPinnedObject() + bytes.Offset;
                        // Source and destination sizes are equal, so only the pixel format
                        // changes.
                        _fFmpegCachedConvertor.ConvertTo420(pixelsLock.Ptr, new Int32Size(width, height),
                            sharedMemoryVideoFrame.PixelFormat, handlePointer, new Int32Size(width, height), destFormat);
                    }
                    finally
                    {
                        handle.Free();
                    }
                    return new VideoFrameImage(sharedMemoryVideoFrame.ViewerId, new Size(width, height),
                        alignedTransformedWidth, destBitPerPixel, bytes);
                }
            }
        }

        /// <summary>
        /// Reads the storage and its size without a lock and replaces them only when the request is
        /// larger or no storage exists, so the storage grows but never shrinks. For example, a
        /// 307200-byte request creates storage with arguments 921600 and 307200. Later requests of
        /// that size or smaller reuse it.
        /// </summary>
        private IReferencedBytes CreateBytesForTransformation(int bytesCount)
        {
            IBytesMemoryManager storage = _storage;
            int storageBytesCount = _storageBytesCount;
            if (storageBytesCount < bytesCount || storage == null)
            {
                lock (_storageLock)
                {
                    // Disposes the previous storage before replacing it.
                    using (_storage)
                    {
                    }
                    storage = VideoDecoding.CommonTools.CreateStorage(bytesCount * 3, bytesCount);
                    storageBytesCount = bytesCount;
                    _storage = storage;
                    _storageBytesCount = storageBytesCount;
                }
            }
            return storage.CreateReferencedBytes(bytesCount);
        }
    }
}
