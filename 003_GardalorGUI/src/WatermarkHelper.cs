/*
 * Lets the user choose a watermark image file through an open-file dialog, then reads that image's
 * size for an export, falling back to a zero size when no watermark is wanted or the file cannot
 * be loaded.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media.Imaging;
using Localization;

namespace Gardalor.GUI
{
    internal static class WatermarkHelper
    {
        public static bool TryGetPathToWatermark(out string pathToWatermark)
        {
            // The path stays empty whenever false is returned.
            pathToWatermark = string.Empty;

            var openFile = new OpenFileDialog
            {
                Title = Strings.GUI.ArchiveExport.SelectWatermark,
                Filter = Strings.Configurator.PlansImageEditor.AllImages + "|*.jpeg*;*.jpg;*.bmp;*.png"
            };

            if (openFile.ShowDialog() != DialogResult.OK)
            {
                return false;
            }

            pathToWatermark = openFile.FileName;
            return true;
        }

        /// <summary>
        /// Returns 0 by 0 both when no watermark is needed and on any loading failure, so callers
        /// cannot tell the two cases apart.
        /// </summary>
        public static Size GetWatermarkSize(string pathToWatermark, bool needToInsertWatermark)
        {
            if (!needToInsertWatermark)
            {
                var emptySize = new Size(0, 0);
                return emptySize;
            }

            try
            {
                var bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
                // OnLoad decodes the whole image during EndInit, so a bad or missing file throws
                // inside this try block. Width and Height are device-independent units and differ
                // from pixel counts when the image's DPI isn't 96.
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.UriSource = new Uri(pathToWatermark);
                bitmapImage.EndInit();
                var size = new Size(bitmapImage.Width, bitmapImage.Height);
                return size;
            }
            catch (Exception)
            {
                var emptySize = new Size(0, 0);
                return emptySize;
            }
        }
    }
}
