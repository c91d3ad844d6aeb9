/*
 * Builds decoding parameters for one fixed stream type, without choosing between streams. It reads
 * that stream's current size from the size provider and fits the requested render size for that
 * stream through the digital zoom rectangle. It then packs the result with the fixed rotation and
 * scale quality. State-change subscriptions go straight to the provider's stream size event, so
 * listeners hear only about size changes.
 */
using System;
using Gardalor.Config;

namespace Gardalor.GUI
{
    internal class ArchiveOptimalDecodedVideoCalculator : IOptimalDecodedVideoCalculator
    {
        public event Action CalculatorStateChanged
        {
            add { _cameraStreamSizeProvider.StreamSizeChange += value; }
            remove { _cameraStreamSizeProvider.StreamSizeChange -= value; }
        }

        private readonly StreamTypes _constantStreamType;
        private readonly RotationModes _rotationMode;
        private readonly ICameraStreamSizeProvider _cameraStreamSizeProvider;
        private readonly IppScaleQuality _scaleQuality;

        public ArchiveOptimalDecodedVideoCalculator(
            ICameraStreamSizeProvider cameraStreamSizeProvider,
            StreamTypes constantStreamType,
            RotationModes rotationMode,
            IppScaleQuality scaleQuality)
        {
            if (cameraStreamSizeProvider == null)
            {
                throw new ArgumentNullException("cameraStreamSizeProvider");
            }

            _constantStreamType = constantStreamType;
            _rotationMode = rotationMode;
            _cameraStreamSizeProvider = cameraStreamSizeProvider;
            _scaleQuality = scaleQuality;
        }

        /// <summary>
        /// Nothing to release: event handlers are attached to the provider itself, and no other
        /// resources are created here.
        /// </summary>
        public void Dispose()
        {}

        public DecodedVideoParams GetOptimalDecodedVideoParams(RequestedVideoParams requestedVideoParams)
        {
            var streamStatistic = _cameraStreamSizeProvider.GetActualStreamStatistic(_constantStreamType);
            var streamSize = streamStatistic.Size;
            // The size is fetched on each call, so a stream size change is reflected the next time
            // parameters are requested.
            var renderSize = DigitalZoomHelper.CalculateRequestSize(
                requestedVideoParams.RenderSizes[_constantStreamType],
                requestedVideoParams.DigitalZoomRect,
                streamSize);

            // False sits where the realtime calculator passes its GPU-decoding check result, so
            // archive decoding never reports GPU use.
            return new DecodedVideoParams(renderSize, _constantStreamType, _rotationMode, _scaleQuality, false);
        }
    }
}
