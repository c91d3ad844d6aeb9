using System;

namespace Gardalor.GUI
{
    public interface IVideoTransformer : IDisposable, ICloneable
    {
        event EventHandler TransformationParamsChanged;

        bool IsEnabled { get; }

        bool WorksWithYuv { get; }

        bool MustTransformScreenshot { get; }

        float TransformedAspectRatio { get; }

        VideoTransformationResult TransformFrame(IReferencedImage sourceImage, IReferencedImage destinationImage);
    }
}
