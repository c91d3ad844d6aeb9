/*
 * Shows live camera frames in a fixed-width WriteableBitmap and draws detected object outlines
 * onto it through DrawObjectsHelper. It also lets the operator edit the minimum and maximum object
 * zones of a ChannelSettings in a modal SizeEditor. Init must run before either button is used,
 * because the click handlers read _options. While a SizeEditor is open it is held in
 * _currentSizeEditor, so OnNewFrameCame forwards every incoming frame to it as well. After either
 * dialog, the maximum width and height are pushed above the minimum wherever the two zones meet or
 * overlap.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Gardalor.Analysis.TrackerNS;
using GUISDK.Themes;

using TrackerStrings = Localization.Strings.GUI.Tracker;

namespace Gardalor.GUI
{
    public partial class DetectorThresholdsSetterEditor
    {
        #region fields

        private WriteableBitmap _wBmp;
        private ChannelSettings _options;
        private DrawObjectsHelper _drawHelper;
        /// <summary>
        /// Margin added to the minimum when the maximum is raised: a minimum width of 0.30 that has
        /// reached the maximum sets MaxIxObjWidth to 0.31.
        /// </summary>
        private const double MinObjectSize = 0.01; // we forbid objects less than 1% of FrameSize

        // Эта переменная объявлена только для того, чтобы отправлять данные видео потока 
        // непосредственно в текущий открытый SizeEditor в способе OnNewFrameCame
        private SizeEditor _currentSizeEditor; 



        #endregion fields

        public DetectorThresholdsSetterEditor()
        {
            InitializeComponent();
            var Width = 480;
            var Height = 360;
            // OnNewFrameCame replaces this 480x360 Bgr24 placeholder as soon as a frame of another
            // size arrives.
            _wBmp = new WriteableBitmap(Width, Height, 96, 96, PixelFormats.Bgr24, null);
            imageObjects.Source = _wBmp;
            imageObjects.StretchDirection = StretchDirection.Both;
            imageObjects.Stretch = Stretch.Fill;
            RenderCanvas.Width = (int)Width;
            // Keeps the canvas at the bitmap's aspect ratio for the 480-wide image: (480 / 480) *
            // 360 gives 360.
            RenderCanvas.Height = (imageObjects.Width / Width) * Height;

            _drawHelper = new DrawObjectsHelper();
            // The helper caches scale factors taken from this bitmap, so it must be given the new
            // bitmap whenever _wBmp is replaced.
            _drawHelper.SetImage(_wBmp);
        }

        /// <summary>
        /// Нарисовать детектированные движущиеся объекты и распознаные объекты 
        /// </summary>
        /// <param name="result"></param>
        public void DrawImageRecogResult(RecogResult result)
        {
            if (result.Groups == null)
                return;

            foreach (GroupDescriptionEx gr in result.Groups)
            {
                // Every group is drawn onto the same bitmap over the current frame, so the
                // outlines remain until the next frame overwrites the pixels.
                _drawHelper.DrawPolygone(gr, System.Drawing.Color.Orange, 1);
            }
        }

        public void OnNewFrameCame(int width, int height, int offset, int stride, Byte[] pixels, int bpp)
        {
            // The bitmap is recreated only when the size changes, so consecutive frames of the
            // same size are written into the existing buffer.
            if (_wBmp == null || _wBmp.Width != width || _wBmp.Height != height)
            {
                _wBmp = new WriteableBitmap(width, height, 96, 96, PixelFormats.Bgr24, null);
                imageObjects.Source = _wBmp;
                imageObjects.StretchDirection = StretchDirection.Both;
                imageObjects.Stretch = Stretch.Fill;
                _drawHelper.SetImage(_wBmp);
                RenderCanvas.Width = 480;
                // The height follows the frame's aspect ratio at 480 wide: a 640x480 frame gives
                // 480 * 480 / 640 = 360.
                RenderCanvas.Height = imageObjects.Width * height / width;
            }
            // pixels must hold at least height rows of stride bytes in Bgr24 layout, starting at
            // offset.
            _wBmp.WritePixels(new Int32Rect(0, 0, width, height), pixels, stride, offset);

            if (_currentSizeEditor != null)
            {
                // Forwards the raw frame so the open dialog can show live video while the operator
                // uses it.
                _currentSizeEditor.OnNewFrameCame(width, height, offset, stride, pixels, bpp);
            }
        }

        /// <summary>
        /// Инициализировать панель нстроек для данного канала/порта
        /// </summary>
        /// <param name="options"></param>
        public void Init(ChannelSettings options)
        {
            DataContext = options;
            _options = options;
        }

        private void bSetupIxObjMinSize_Click(object sender, RoutedEventArgs e)
        {
            // show dlg
            SizeEditor editorTmp = new SizeEditor();
            editorTmp.Zone = _options.MinZone;
            this._currentSizeEditor = editorTmp;
            // The zone is taken only when the dialog returns true. Cancelling leaves MinZone
            // unchanged, but the overlap check below still runs.
            if (editorTmp.ShowDialog() == true) _options.MinZone = editorTmp.Zone;
            this._currentSizeEditor = null;

            // When the minimum width or height has reached the maximum, only the maximum for that
            // dimension is raised by MinObjectSize. Unlike the maximum-size handler, no message is
            // shown here.
            if (_options.MinZone.Width >= _options.MaxZone.Width || _options.MinZone.Height >= _options.MaxZone.Height)
            {
                if (_options.MinZone.Width >= _options.MaxZone.Width) 
                    _options.MaxIxObjWidth = _options.MinZone.Width + (float)MinObjectSize;
                if (_options.MinZone.Height >= _options.MaxZone.Height)
                    _options.MaxIxObjHeight = _options.MinZone.Height + (float)MinObjectSize;
            }
        }

        private void bSetupIxObjMaxSize_Click(object sender, RoutedEventArgs e)
        {
            SizeEditor editorTmp = new SizeEditor();
            editorTmp.Zone = _options.MaxZone;
            this._currentSizeEditor = editorTmp;
            if (editorTmp.ShowDialog() == true) 
                _options.MaxZone = editorTmp.Zone;
            this._currentSizeEditor = null;

            if (_options.MinZone.Width >= _options.MaxZone.Width || _options.MinZone.Height >= _options.MaxZone.Height)
            {
                // The operator is told the sizes were wrong before the maximum is corrected to
                // just above the minimum.
                GUIcommon.ShowInfo(this, TrackerStrings.DetectorThresholdsSetterEditor.WrongSizesErrorMax);

                if (_options.MinZone.Width >= _options.MaxZone.Width) 
                    _options.MaxIxObjWidth = _options.MinZone.Width + (float)MinObjectSize;
                if (_options.MinZone.Height >= _options.MaxZone.Height) 
                    _options.MaxIxObjHeight = _options.MinZone.Height + (float)MinObjectSize;
            }
        }
    }
}
