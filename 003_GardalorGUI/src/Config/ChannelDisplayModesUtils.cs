using System;
using System.Windows;

namespace Gardalor.Config
{
    public static class ChannelDisplayModesUtils
    {
        public static Int32Rect GetRenderRectUniform(Int32Size containerSize, float aspectRatio)
        {
            if (containerSize.IsEmpty || aspectRatio <= 0 || float.IsNaN(aspectRatio) || float.IsInfinity(aspectRatio))
            {
                return new Int32Rect(0, 0, Math.Max(containerSize.Width, 0), Math.Max(containerSize.Height, 0));
            }

            int width = containerSize.Width;
            int height = (int)Math.Round(width / aspectRatio);
            if (height > containerSize.Height)
            {
                height = containerSize.Height;
                width = (int)Math.Round(height * aspectRatio);
            }
            return new Int32Rect((containerSize.Width - width) / 2, (containerSize.Height - height) / 2, width, height);
        }

        public static Int32Rect GetRenderRect(ChannelDisplayModes displayMode, Int32Size containerSize, Int32Rect viewerRect, Int32Rect uniformRect)
        {
            return displayMode == ChannelDisplayModes.Freestyle ? viewerRect : uniformRect;
        }
    }
}
