/*
 * Lets the user select a region on a video frame, crops it, shrinks it and sends it to an analysis
 * plugin that returns an object index, then builds a MotionObjectPattern from that index. Callers
 * first pass a frame and an initial rectangle to PreparePattern, which converts the frame to Bgr24
 * and shows the region selector dialog. They then pass the non-null result to
 * SetInterceptPatternFromBitmapSource, which stores the pattern in OutInterceptPattern on success.
 * The parent control owns every dialog and message box, and the tool set supplies both the channel
 * list and the command channel.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Localization;
using Gardalor.GUI.Common;
using GUISDK;
using GUISDK.Controls;

namespace Gardalor.GUI
{
    using System.Collections.Generic;

    using Gardalor.Analysis;
    using Gardalor.Config;

    using CommonTools.Indexing;

    internal class MotionObjectPatternHelper
    {
        private readonly VideoFrameExtractor _videoFrameExtractor;

        private readonly UserControl _parent;

        private readonly IPluginClientToolSet _pluginClientToolSet;

        /// <summary>
        /// Channels are kept only if this id is among their attached analysts, and the find command
        /// is sent to the plugin with this id.
        /// </summary>
        private static readonly Guid PluginId = Guid.Parse("11EA4B56-559B-4AB7-B8A7-80EB116BF56D");

        /// <summary>
        /// Written only on success and never cleared, so after a failed attempt it still holds the
        /// previous pattern, or null.
        /// </summary>
        public MotionObjectPattern OutInterceptPattern;
        
        public MotionObjectPatternHelper(VideoFrameExtractor videoFrameExtractor, UserControl parent, IPluginClientToolSet pluginClientToolSet)
        {
            // Only the extractor is checked; the parent and the tool set are used later without
            // checks.
            if (videoFrameExtractor == null)
            {
                throw new ArgumentNullException(nameof(videoFrameExtractor));
            }
            _videoFrameExtractor = videoFrameExtractor;
            _parent = parent;
            _pluginClientToolSet = pluginClientToolSet;
        }

        public BitmapSource PreparePattern(BitmapSource srcImage, Rect initRect)
        {
            var formatConvertedBitmap = new FormatConvertedBitmap();
            formatConvertedBitmap.BeginInit();
            formatConvertedBitmap.Source = srcImage;
            // Bgr24 is what the 24-bit check and the width*3 stride in
            // SetInterceptPatternFromBitmapSource rely on.
            formatConvertedBitmap.DestinationFormat = System.Windows.Media.PixelFormats.Bgr24;
            formatConvertedBitmap.EndInit();
            return GetCroppedBitmap(formatConvertedBitmap, initRect);
        }

        private BitmapSource GetCroppedBitmap(BitmapSource bmpSrc, Rect initRsRect)
        {
            using (var frame = _videoFrameExtractor.ExtractDecodedFrameFromBitmap(bmpSrc))
            {
                if (frame == null)
                {
                    // В окне нет картинки
                    return null;
                }

                using (var rsControl = new RegionSelector())
                {
                    // The selector is set up at 640x480; a Rect.Empty start is replaced by the
                    // whole frame in relative units.
                    rsControl.Initialize(
                        frame.RegionSelectorParams,
                        640, 480,
                        initRsRect == Rect.Empty ? new Rect(0, 0, 1, 1) : initRsRect);
                    var wnd = new DialogWindow(
                        _parent,
                        Strings.GUI.InterceptPatternAddWindow.ObjectSelectorTitle,
                        rsControl);
                    var isOkPressed = wnd.ShowDialog();
                    // ShowDialog returns bool?, so both false and null count as a cancel.
                    if (isOkPressed != true)
                    {
                        return null;
                    }
                    // The relative rectangle is scaled by the decoded frame's size and truncated;
                    // for a 1920x1080 frame with Left 0.25 and Width 0.5, the crop starts at x 480
                    // and is 960 wide.
                    var rectWidth = (int)(frame.ImageWidth * rsControl.RelativeRect.Width);
                    var rectHeight = (int)(frame.ImageHeight * rsControl.RelativeRect.Height);
                    var rectTop = (int)(frame.ImageHeight * rsControl.RelativeRect.Top);
                    var rectLeft = (int)(frame.ImageWidth * rsControl.RelativeRect.Left);

                    // Конвертируем FormatConvertedBitmap в WPF-Bitmap, обрезанный согласно выбранному прямоугольнику
                    return new CroppedBitmap(bmpSrc, new Int32Rect(rectLeft, rectTop, rectWidth, rectHeight));
                }
            }
        }

        public void SetInterceptPatternFromBitmapSource(BitmapSource resBitmap, PossibleClasses objectType)
        {
            // The message is shown before the exception, so the user sees why the operation
            // stopped.
            if (resBitmap.Format.BitsPerPixel != 24)
            {
                McMessageBox.ShowInfo(_parent, Strings.GUI.InterceptPatternAddWindow.NoIndexWarningBadFormat);
                throw new Exception("Invalid image format when receiving a sample search from frame");
            }

            // p1.Length = resBitmap.PixelWidth * resBitmap.PixelHeight * 3
            var resStride = resBitmap.PixelWidth * 3;
            // Rows are packed with no padding, so the buffer holds width*height*3 bytes; a 100x40
            // image gives a stride of 300 and 12000 bytes.
            var p1 = new byte[resStride * resBitmap.PixelHeight];
            resBitmap.CopyPixels(p1, resStride, 0);

            // Each side is divided by eight, with a minimum of one pixel; 100x20 becomes 12x2 and
            // 5x5 becomes 1x1.
            var newWidth = Math.Max(resBitmap.PixelWidth / 8, 1);
            var newHeight = Math.Max(resBitmap.PixelHeight / 8, 1);

            var newStride = newWidth * 3;
            var p2 = new byte[newHeight * newStride];
            // The stride is passed by ref, so the resize call may change newStride, and the
            // command then uses that value.
            ImagePlayerHelperF.ImagesHelper.ResizeImg(p1, ref p2, resBitmap.PixelWidth, resBitmap.PixelHeight, 3, resStride, newWidth, newHeight, ref newStride, IppScaleQuality.High);


            var channels = _pluginClientToolSet.ConfigReader
                .GetChannels()
                .Where(c => c.AttachedAnalysts.Contains(PluginId))
                .ToList();
            if (channels.Count == 0)
            {
                McMessageBox.ShowInfo(
                    _parent,
                    Strings.GUI.InterceptPatternAddWindow.NoChannelsWithIndexation);
                return;
            }
            // Only the first matching channel is queried.
            var channelId = channels[0].Id;

            var findObjectsCommand = new FindObjectsCommand(
                objectType,
                newWidth,
                newHeight,
                p2,
                newStride);
            var channelIds = new List<Guid> { channelId };
            var foundObjects = (Dictionary<Guid, object>)_pluginClientToolSet.SendChannelsCommand(
                PluginId,
                channelIds,
                findObjectsCommand);
            // A result that is not a list of descriptions ends the method without any message.
            if (!(foundObjects[channelId] is IReadOnlyList<IMotionObjectDescription> foundObjectsList))
            {
                return;
            }
            if (foundObjectsList.Count > 0)
            {
                // Only the first found object is used; if it is not an ObjectDescription or has no
                // index, control falls through to the small-object message.
                if (foundObjectsList[0] is ObjectDescription objectDescription)
                {
                    var foundObject = objectDescription?.Index;
                    if (foundObject != null)
                    {
                        // Generate WPF-bitmap from a byte map.
                        // Takes the largest side of the transform and brings it to 128px
                        // If the bitmap can not be sampled to this size, do not scale.
                        // The size of the minimum image is 1x1
                        double scaleX, scaleY;
                        // Both scale factors come out equal, so the aspect ratio is kept and the
                        // longer side becomes 128 px: 256x64 gives 0.5 and 0.5, so the preview is
                        // 128x32; 50x200 gives 0.64 and 0.64, so it is 32x128. A square image
                        // takes the else branch.
                        if (1.0 * resBitmap.PixelWidth / resBitmap.PixelHeight > 1)
                        {
                            scaleX = 128.0 / resBitmap.PixelWidth;
                            scaleY = ((double)resBitmap.PixelHeight) * 128 / resBitmap.PixelWidth / resBitmap.PixelHeight;
                        }
                        else
                        {
                            scaleX = (double)resBitmap.PixelWidth * 128 / resBitmap.PixelHeight / resBitmap.PixelWidth;
                            scaleY = 128.0 / resBitmap.PixelHeight;
                        }

                        var resultPattern = foundObject.Serialize();
                        var preview = BitmapFrame.Create(new TransformedBitmap(resBitmap, new System.Windows.Media.ScaleTransform(scaleX, scaleY)));
                        // The pattern gets the serialized index and the scaled preview, with an
                        // empty name, DateTime.MinValue and Guid.Empty.
                        OutInterceptPattern = new MotionObjectPattern(
                            preview,
                            resultPattern,
                            string.Empty,
                            DateTime.MinValue,
                            Guid.Empty);
                        return;
                    }
                }
            }
            McMessageBox.ShowInfo(
                _parent,
                Strings.GUI.InterceptPatternAddWindow.NoIndexWarningSmallObject);
        }
    }
}
