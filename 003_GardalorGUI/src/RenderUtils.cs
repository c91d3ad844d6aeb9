/*
 * Renders a WPF element to a bitmap, converts between WPF BitmapImage and System.Drawing Bitmap,
 * and stacks images vertically into one WriteableBitmap. Every conversion goes through an
 * in-memory encoded stream (JPEG, BMP or PNG), so the format chosen affects quality and
 * transparency. The merge methods copy raw pixels into one int array and write it out in a single
 * call. They use the first image's width, stride, DPI and pixel format for the whole result.
 */
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Drawing;
using System.IO;

namespace Gardalor.GUI
{
    public static class RenderUtils
    {
        /// <summary>
        /// Removes the layout transform and moves the left and top margins into the right and
        /// bottom ones, so the element is drawn from the bitmap origin. For example, margin
        /// (10,5,20,5) becomes (0,0,10,0). Both settings are restored after rendering. The size is
        /// cut to whole pixels at 96 DPI.
        /// </summary>
        public static RenderTargetBitmap ToImageSource(FrameworkElement obj, System.Windows.Size size)
        {
            Transform transform = obj.LayoutTransform;
            obj.LayoutTransform = null;
            Thickness margin = obj.Margin;
            obj.Margin = new Thickness(0, 0, margin.Right - margin.Left, margin.Bottom - margin.Top);
            obj.Measure(size);
            obj.Arrange(new Rect(size));

            RenderTargetBitmap renderBitmap = new RenderTargetBitmap(
                (int)size.Width,
                (int)size.Height,
                96,
                96,
                PixelFormats.Pbgra32);

            renderBitmap.Render(obj);
            obj.LayoutTransform = transform;
            obj.Margin = margin;

            return renderBitmap;
        }

        /// <summary>
        /// Goes through JPEG, so the result is lossy and loses alpha. The BitmapImage reads from a
        /// separate copy of the bytes, which is why the first stream can be closed afterwards.
        /// </summary>
        public static BitmapImage CreateBitmapImage(BitmapSource bitmapSource)
        {
            JpegBitmapEncoder encoder = new JpegBitmapEncoder();
            MemoryStream memoryStream = new MemoryStream();
            BitmapImage bImg = new BitmapImage();

            encoder.Frames.Add(BitmapFrame.Create(bitmapSource));

            encoder.Save(memoryStream);

            bImg.BeginInit();
            bImg.StreamSource = new MemoryStream(memoryStream.ToArray());
            bImg.EndInit();

            memoryStream.Close();

            return bImg;

        }

        /// <summary>
        /// A GDI+ Bitmap built from a stream needs that stream to stay open. Returning a copy keeps
        /// the result usable after the using block disposes the stream.
        /// </summary>
        public static Bitmap BitmapImage2Bitmap(BitmapImage bitmapImage)
        {
            using (MemoryStream outStream = new MemoryStream())
            {
                BitmapEncoder enc = new BmpBitmapEncoder();
                enc.Frames.Add(BitmapFrame.Create((BitmapSource)bitmapImage));
                enc.Save(outStream);
                using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(outStream))
                {
                    return new Bitmap(bitmap);
                }
            }
        }

        /// <summary>
        /// PNG keeps alpha. Position must be reset to zero, or decoding would start at the end of
        /// the written data.
        /// </summary>
        public static BitmapImage Bitmap2BitmapImage(Bitmap bitmap)
        {
            using (MemoryStream memory = new MemoryStream())
            {
                bitmap.Save(memory, System.Drawing.Imaging.ImageFormat.Png);
                memory.Position = 0;
                BitmapImage bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.StreamSource = memory;
                bitmapImage.EndInit();

                return bitmapImage;
            }
        }

        /// <summary>
        /// Puts image2 below image1. The array holds 2·width·height ints, which means one int per
        /// pixel and an image2 of the same size as image1. The offset counts ints, not bytes: for a
        /// 100×50 image, image2 starts at index 5000, which is row 50 when the stride is width·4
        /// bytes.
        /// </summary>
        public static WriteableBitmap MergeImages(BitmapImage image1, BitmapImage image2)
        {
            WriteableBitmap wb1 = new System.Windows.Media.Imaging.WriteableBitmap(image1);
            WriteableBitmap wb2 = new System.Windows.Media.Imaging.WriteableBitmap(image2);

            int width = wb1.PixelWidth;
            int height = wb1.PixelHeight;

            int stride = wb1.BackBufferStride;

            int[] pixelData = new int[width * height * 2];

            wb1.CopyPixels(pixelData, stride, 0);
            wb2.CopyPixels(pixelData, stride, width * height);

            WriteableBitmap mergedImage = new WriteableBitmap(width, height * 2, wb1.DpiX, wb1.DpiY, wb1.Format, wb1.Palette);
            mergedImage.WritePixels(new Int32Rect(0, 0, width, height * 2), pixelData, stride, 0);

            return mergedImage;
        }

        /// <summary>
        /// Heights may differ, but every image must share the first image's width and stride.
        /// Image3's offset is width·(height+height2), so it starts directly below the first two.
        /// </summary>
        public static WriteableBitmap MergeImages(BitmapImage image1, BitmapImage image2, BitmapImage image3)
        {
            WriteableBitmap wb1 = new System.Windows.Media.Imaging.WriteableBitmap(image1);
            WriteableBitmap wb2 = new System.Windows.Media.Imaging.WriteableBitmap(image2);
            WriteableBitmap wb3 = new System.Windows.Media.Imaging.WriteableBitmap(image3);

            int width = wb1.PixelWidth;
            int height = wb1.PixelHeight;
            int height2 = wb2.PixelHeight;
            int height3 = wb3.PixelHeight;

            int stride = wb1.BackBufferStride;

            int[] pixelData = new int[width * (height + height2 + height3)];
            
            wb1.CopyPixels(pixelData, stride, 0);
            wb2.CopyPixels(pixelData, stride, width * height);
            wb3.CopyPixels(pixelData, stride, width * (height + height2));

            WriteableBitmap mergedImage = new WriteableBitmap(width, height + height2 + height3, wb1.DpiX, wb1.DpiY, wb1.Format, wb1.Palette);
            mergedImage.WritePixels(new Int32Rect(0, 0, width, height + height2 + height3), pixelData, stride, 0);

            return mergedImage;
        }
    }
}
