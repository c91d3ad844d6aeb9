using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media.Imaging;

namespace Gardalor.GUI
{
    internal static class BitmapImageUtils
    {
        private const string PhotoFilesFilter = "*.jpg;*.jpeg;*.png;*.bmp|*.jpg;*.jpeg;*.png;*.bmp";

        /// <summary>
        /// Asks the user for a picture file and loads it; null when the dialog is cancelled or the file is no picture.
        /// </summary>
        public static BitmapFrame TryGetPhotoFromFile(bool throwOnError)
        {
            var openFileDialog = new Microsoft.Win32.OpenFileDialog
            {
                Filter = PhotoFilesFilter,
                Multiselect = false
            };

            if (openFileDialog.ShowDialog() != true)
            {
                return null;
            }

            try
            {
                using (var stream = File.OpenRead(openFileDialog.FileName))
                {
                    return BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                }
            }
            catch (Exception ex) when (!throwOnError)
            {
                Logger.LogError(ex, "Error loading a photo for the search");
                return null;
            }
        }

        /// <summary>
        /// Copies a bitmap into a frozen WPF bitmap source.
        /// </summary>
        public static BitmapSource BitmapSourceFromBitmap(Bitmap bitmap)
        {
            BitmapData data = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            try
            {
                BitmapSource source = BitmapSource.Create(bitmap.Width, bitmap.Height, 96, 96, System.Windows.Media.PixelFormats.Bgr24, null,
                    data.Scan0, Math.Abs(data.Stride) * bitmap.Height, data.Stride);
                source.Freeze();
                return source;
            }
            finally
            {
                bitmap.UnlockBits(data);
            }
        }
    }
}
