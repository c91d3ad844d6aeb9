using System;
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
    }
}
