// Stand-in for the image library's resize (in GUI, as it takes GUI's IppScaleQuality): a plain
// nearest-neighbour or bilinear resize of an 8-bit-per-channel image.
using System;
using Gardalor;

namespace ImagePlayerHelperF
{
    public static class ImagesHelper
    {
        public static void ResizeImg(byte[] src, ref byte[] dst, int srcWidth, int srcHeight, int channels, int srcStride,
            int dstWidth, int dstHeight, ref int dstStride, IppScaleQuality quality)
        {
            dstStride = dstWidth * channels;
            if (dst == null || dst.Length < dstStride * dstHeight)
                dst = new byte[dstStride * dstHeight];

            double scaleX = (double)srcWidth / dstWidth, scaleY = (double)srcHeight / dstHeight;
            for (int y = 0; y < dstHeight; y++)
            {
                double sy = quality == IppScaleQuality.NearestNeighbor ? Math.Floor(y * scaleY) : Math.Max(0, (y + 0.5) * scaleY - 0.5);
                int y0 = Math.Min((int)sy, srcHeight - 1), y1 = Math.Min(y0 + 1, srcHeight - 1);
                double fy = sy - y0;
                for (int x = 0; x < dstWidth; x++)
                {
                    double sx = quality == IppScaleQuality.NearestNeighbor ? Math.Floor(x * scaleX) : Math.Max(0, (x + 0.5) * scaleX - 0.5);
                    int x0 = Math.Min((int)sx, srcWidth - 1), x1 = Math.Min(x0 + 1, srcWidth - 1);
                    double fx = sx - x0;
                    for (int c = 0; c < channels; c++)
                    {
                        double top = src[y0 * srcStride + x0 * channels + c] * (1 - fx) + src[y0 * srcStride + x1 * channels + c] * fx;
                        double bottom = src[y1 * srcStride + x0 * channels + c] * (1 - fx) + src[y1 * srcStride + x1 * channels + c] * fx;
                        dst[y * dstStride + x * channels + c] = (byte)Math.Round(top * (1 - fy) + bottom * fy);
                    }
                }
            }
        }
    }
}
