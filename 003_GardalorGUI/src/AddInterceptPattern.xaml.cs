/*
 * Lets the user build a motion-object pattern, either by painting on a 180x320 canvas or by
 * loading an image file that is cropped and has its background removed in two modal dialogs.
 * Painting writes into a Bgr24 WriteableBitmap, and a per-pixel byte mask (_drawMask) decides
 * which pixels the pen and fill tools may change. On Add, the painted bitmap is shrunk by eight
 * and passed to the frame provider, which returns a motion map. The first object found supplies a
 * thumbnail, and that thumbnail plus a preview scaled to 128 pixels form the MotionObjectPattern
 * handed to AddPattern. _drawType also serves as mode state: Human is the silhouette canvas,
 * Unknown is free drawing, and Car marks an image loaded from file.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using Gardalor.Analysis;
using Gardalor.Config;
using Common;
using GUISDK;
using GUISDK.Controls;
using GUISDK.Plugins;
using static Localization.Strings.GUI;
using Path = System.IO.Path;

namespace Gardalor.GUI
{
    /// <summary>
    /// Логика взаимодействия для AddPattern.xaml.
    /// </summary>
    public partial class AddInterceptPattern : UserControl
    {
        /// <summary>
        /// Current mode; Car is not a drawing class here but marks that MaskImg shows a file image
        /// whose pattern was already built on load.
        /// </summary>
        private PossibleClasses _drawType;
        
        /// <summary>
        /// Set only when SetInterceptPatternFromBitmapSource succeeds; Add_Click passes whatever
        /// value it currently holds to AddPattern.
        /// </summary>
        private MotionObjectPattern _outInterceptPattern;
        /// <summary>
        /// Receives the finished pattern; when it is null, Add_Click does nothing with the pattern.
        /// </summary>
        public Action<MotionObjectPattern> AddPattern;

        /// <summary>
        /// Raised by Close_OnClick.
        /// </summary>
        public Action Close;

        /// <summary>
        /// Drawing canvas shown in MaskImg; each Initialize call replaces it, so Result always
        /// reads the canvas of the current mode.
        /// </summary>
        private WriteableBitmap _source;
        private SolidColorBrush _currentBrush;

        /// <summary>
        /// Mask codes per pixel: 0 outside the figure, 1 template contour, 2 selectable area, 3
        /// body. DrawPen writes only where the code is 2 or 3, and FillDraw only starts on those
        /// codes.
        /// </summary>
        private const byte BlockBackground = 0;
        private const byte BlockContour = 1;
        private const byte BlockSelect = 2;
        private const byte BlockBody = 3;

        /// <summary>
        /// Both are indexed [row, column] to match pixel rows. _contourMask keeps the template
        /// before UpdateHumanMask rewrites _drawMask, and is null in free-draw mode.
        /// </summary>
        private byte[,] _drawMask;
        private byte[,] _contourMask;

        public BitmapSource Result
        {
            get
            {
                // Copies the back buffer into a separate array so later painting cannot alter the
                // returned bitmap; the buffer stride is reused so any row padding is copied as is.
                var width = _source.PixelWidth;
                var height = _source.PixelHeight;
                var stride = _source.BackBufferStride;
                var pixels = new byte[stride * height];
                _source.CopyPixels(pixels, stride, 0);

                return BitmapSource.Create(
                    width, height,
                    96.0d, 96.0d,
                    PixelFormats.Bgr24, null,
                    pixels, stride);
            }
        }
        /// <summary>
        /// White; DrawPen's eraser also writes 255,255,255, so erased pixels match a cleared
        /// canvas.
        /// </summary>
        private static readonly Color ObjectBackgroundColor = Colors.White;

        /// <summary>
        /// Pen diameter in pixels; the wheel changes it in steps of 5, and checking FillRb resets
        /// it to 35.
        /// </summary>
        private int _penSize = 35;
        /// <summary>
        /// False until the first mouse event after a visibility change; that event only sets it, so
        /// the click that brought the view up paints nothing.
        /// </summary>
        private bool _firstClick;

        public AddInterceptPattern()
        {
            InitializeComponent();
            DrawCursor.Visibility = Visibility.Visible;

            // Starts in Human silhouette mode so a canvas exists before any radio button handler
            // runs.
            _drawType = PossibleClasses.Human;
            GetPaintedBitmap(_drawType);

            HumanRb.IsChecked = true;

            // Only in the designer is the palette filled here with a fixed colour list.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                var colors = new List<Color>
                {
                    Colors.MidnightBlue, Colors.DarkSlateBlue, Colors.Green, Colors.Red, Colors.Black, Color.FromRgb(96, 96, 96), Colors.DarkGray, 
                    Color.FromRgb(224, 224, 224), Colors.LightBlue, Colors.Bisque, Colors.DeepSkyBlue, Color.FromRgb(215, 215, 0), 
                    Colors.BlueViolet, Colors.Sienna, Colors.Maroon, Colors.LightPink, Colors.DarkOrange, Colors.Olive
                };
                ColorPicker.Init(colors);
            }

            // Initial brush; both picker handlers replace it later.
            _currentBrush = new SolidColorBrush(ColorPicker.CurrentColor);
        }

        private BitmapSource PreparePattern(BitmapSource srcImage, Rect initRect)
        {
            // Converting to Bgr24 first gives three bytes per pixel, which the crop, the
            // background removal and later width*3 copies rely on.
            var convertedBitmap = new FormatConvertedBitmap();
            convertedBitmap.BeginInit();
            convertedBitmap.Source = srcImage;
            convertedBitmap.DestinationFormat = PixelFormats.Bgr24;
            convertedBitmap.EndInit(); 

            // Null means the user cancelled the selector or no frame could be extracted; the same
            // holds for the removal step below.
            var croppedBitmap = GetCroppedBitmap(convertedBitmap, initRect);

            if (croppedBitmap == null)
                return null;

            var bmpClear = GetNoBkgrBitmap(croppedBitmap);

            if (bmpClear == null)
                return null;

            return bmpClear;
        }

        private BitmapSource GetNoBkgrBitmap(BitmapSource bmpSrc)
        {
            // Without the expected view model this throws instead of returning null, so callers
            // see an exception rather than a cancel.
            var viewModel = DataContext as AddPatternViewModel;
            if (viewModel == null)
                throw new GUISDK.Helpers.ViewModelNotSetException();

            using (var frame = viewModel.VideoFrameExtractor.ExtractDecodedFrameFromBitmap(bmpSrc))
            {
                if (frame == null)
                    return null;
                using (var remover = new BkgrRemover(viewModel.ObjectSegmentator))
                {
                    // Scales so the longer side is 320 and keeps the aspect ratio: 640x480 gives
                    // w=320, h=320*480/640=240; 300x600 gives h=320, w=320*300/600=160.
                    int w, h;
                    if (frame.Height > frame.Width)
                    {
                        h = 320;
                        w = h * frame.Width / frame.Height;
                    }
                    else
                    {
                        w = 320;
                        h = w * frame.Height / frame.Width;
                    }
                    if (!remover.Initialize(frame, w, h))
                        return null;
                    // Modal; only an OK result returns remover.Result, and it is read before the
                    // using block disposes the remover.
                    var window = new DialogWindow(this, InterceptPatternAddWindow.BackgroundRemoverTitle, remover);
                    bool? dialogResult = window.ShowDialog();
                    if (dialogResult == true)
                        return remover.Result;
                    return null;
                }
            }
        }

        private BitmapSource GetCroppedBitmap(BitmapSource bmpSrc, Rect initRsRect)
        {
            var viewModel = DataContext as AddPatternViewModel;
            if (viewModel == null)
                throw new GUISDK.Helpers.ViewModelNotSetException();
            using (var frame = viewModel.VideoFrameExtractor.ExtractDecodedFrameFromBitmap(bmpSrc))
            {
                if (frame == null)
                    return null;
                using (var selector = new RegionSelector())
                {
                    // Fits the frame into a 646x485 box keeping the aspect ratio: 1920x1080 gives
                    // height 646*1080/1920=363 with integer division; 480x640 gives width
                    // 485*480/640=363.
                    int width = 646, height = 485;
                    if (frame.Width >= frame.Height)
                        height = width * frame.Height / frame.Width;
                    else
                        width = height * frame.Width / frame.Height;
                    // Rect.Empty means no prior choice, so the selector starts with the whole
                    // image as the relative rectangle 0..1.
                    selector.Initialize(frame.GetResizedImageData(), width, height,
                        initRsRect == Rect.Empty ? new Rect(0.0, 0.0, 1.0, 1.0) : initRsRect);

                    var window = new DialogWindow(this, InterceptPatternAddWindow.ObjectSelectorTitle, selector);
                    bool? dialogResult = window.ShowDialog();

                    if (dialogResult == true)
                    {
                        // The selector's relative rectangle is mapped back to full-resolution
                        // pixels with truncation: width 1000, left 0.25, width 0.5 give left 250
                        // and width 500. The crop is taken from bmpSrc, not from the resized
                        // preview.
                        var newWidth = (int)(frame.Width * selector.RelativeRect.Width);
                        var newHeight = (int)(frame.Height * selector.RelativeRect.Height);
                        var top = (int)(frame.Height * selector.RelativeRect.Top);
                        var left = (int)(frame.Width * selector.RelativeRect.Left);
                        return new CroppedBitmap(bmpSrc, new Int32Rect(left, top, newWidth, newHeight));
                    }
                    return null;
                }
            }
        }

        /// <summary>
        /// True when at least one channel whose archive the current user's group may view has both
        /// interactive search and the indexator enabled. Design mode and a missing view model
        /// return false without a message; no matching channel shows an info box.
        /// </summary>
        private bool CheckIndexation()
        {
            if (DesignerProperties.GetIsInDesignMode(this))
                return false;

            var viewModel = DataContext as AddPatternViewModel;
            if (viewModel == null)
                return false;

            // Only the count of collected ids decides the result.
            var listIdsWithIndexator = new List<Guid>();
            foreach (var config in viewModel.ChannelsConfigReader.GetAllConfigs())
            {
                if(config.Bindings.IsArchiveForbidden(PrincipalProvider.CurrentUser.Group))
                    continue;
                var channelDeviceDef = config.ChDef;
                if (channelDeviceDef.IsInteractiveSearchEnabled && channelDeviceDef.IsIndexatorEnabled)
                    listIdsWithIndexator.Add(config.ChDef.Id);
            }

            if (listIdsWithIndexator.Count == 0)
            {
                GUIcommon.ShowInfo(this, InterceptPatternAddWindow.NoChannelsWithIndexation);
                return false;
            }
            return true;
        }

        private bool SetInterceptPatternFromBitmapSource(BitmapSource resBitmap, bool drawnByUser = false, PossibleClasses objectType = PossibleClasses.Unknown)
        {
            var pixelWidth = resBitmap.PixelWidth;
            var pixelHeight = resBitmap.PixelHeight;
            var pixelFormat = resBitmap.Format;
            // The buffer is sized from the source format, but the copy below uses a packed stride
            // of width*3, three bytes per pixel with no row padding.
            var stride = (pixelWidth*pixelFormat.BitsPerPixel + 7)/8;
            var bitmap = new byte[stride*pixelHeight];
            stride = pixelWidth*3;
            resBitmap.CopyPixels(bitmap, stride, 0);

            // Shrinks by eight with a floor of one pixel: 180x320 becomes 22x40.
            var newWidth = Math.Max(resBitmap.PixelWidth / 8, 1);
            var newHeight = Math.Max(resBitmap.PixelHeight / 8, 1);

            // Rounds bits up to whole bytes: 22 pixels * 24 bits = 528 bits, (528+7)/8 = 66 bytes
            // per row.
            var resizedStride = (newWidth * PixelFormats.Bgr24.BitsPerPixel + 7) / 8;
            var resizedBitmap = new byte[resizedStride * newHeight];

            //масштабирование изображения уменьшением при помощи IPP
            IppImageProcessor.Instance.Resize(bitmap, resizedBitmap, resBitmap.PixelWidth, resBitmap.PixelHeight, 3, stride, newWidth, newHeight, resizedStride);

            var frameProvider = VideoFrameExtractionProvider.Instance;
            var imageData = new ImageData(newWidth, newHeight, resizedBitmap, DateTime.Now, 24, resizedStride);

            // The motion map is asked for objectType; Auto is set only when the type is Unknown,
            // telling the provider no class was chosen.
            var motionMap = frameProvider.GetMotionMap(imageData, objectType, drawnByUser);
            var additionalInfo = new MotionAdditionalInfo {DrawnByUser = drawnByUser, Auto = objectType == PossibleClasses.Unknown, IsAddPattern = true};
            frameProvider.SetMotionMapParams(imageData, motionMap, null, additionalInfo); 

            // No detected object means failure, and _outInterceptPattern is left as it was.
            if (motionMap.motionObjects.Count <= 0)
                return false;

            // Only the first detected object is used; any further objects are ignored.
            var obj = motionMap.motionObjects[0].ObjectDescription as ObjectClassInfo;
            if (obj == null)
                return false;
            var motionObjectThumbnail = obj.GetMotionObjectThumbnail();

            if (motionObjectThumbnail == null)
                return false;

            double scaleX, scaleY;
            // Both branches reduce to the same factor, 128 divided by the longer side, so the
            // aspect ratio is kept: 180x320 gives 0.4 on both axes, producing 72x128; 256x128
            // gives 0.5, producing 128x64.
            if (1.0*resBitmap.PixelWidth/resBitmap.PixelHeight > 1)
            {
                scaleX = 1.0*128/resBitmap.PixelWidth;
                scaleY = 1.0*resBitmap.PixelHeight*128/resBitmap.PixelWidth/resBitmap.PixelHeight;
            }
            else
            {
                scaleX = 1.0*resBitmap.PixelWidth*128/resBitmap.PixelHeight/resBitmap.PixelWidth;
                scaleY = 1.0*128/resBitmap.PixelHeight;
            }

            var thumb = motionObjectThumbnail.Thumbnail;
            // Preview and thumbnail are stored with an empty text, DateTime.MinValue and an empty
            // Guid as placeholders for the pattern's other fields.
            _outInterceptPattern = new MotionObjectPattern(BitmapFrame.Create(new TransformedBitmap(resBitmap, new ScaleTransform(scaleX, scaleY))), thumb, string.Empty, DateTime.MinValue, Guid.Empty);
            // Otherwise PatternSource keeps the default set by the constructor.
            if (drawnByUser)
                _outInterceptPattern.PatternSource = PatternSource.DrawnByUser;
            return true;
        }

        private void GetPaintedBitmap(PossibleClasses objectClass)
        {
            // The canvas is 180 wide by 320 high. Unknown gives free drawing; every other class
            // takes the template path, which throws for anything but Human.
            if (objectClass == PossibleClasses.Unknown)
                InitializeForFreeDraw(180, 320);
            else
                InitializeForDrawClassifiedObject(180, 320, objectClass);
        }

        private void Human_OnChecked(object sender, RoutedEventArgs e)
        {
            // When no channel qualifies, the canvas is left unchanged.
            if (!CheckIndexation())
                return;
            GetPaintedBitmap(PossibleClasses.Human);
        }

        private void AnyMotionObj_OnChecked(object sender, RoutedEventArgs e)
        {
            if (!CheckIndexation())
                return;
            GetPaintedBitmap(PossibleClasses.Unknown);
        }

        /// <summary>
        /// Walks down the centre column of the template mask. It first skips 0 rows, then turns the
        /// contour pixels on each row to 2 while the centre is contour or gap, which covers the
        /// head region. At the next contour row it measures the run of 1s rightward from the
        /// centre, adds 25, and in all lower rows turns contour pixels within that half-width of
        /// the centre to body (3) and the rest to 2. Pixels that are 0 stay background throughout.
        /// </summary>
        private static void UpdateHumanMask(ref byte[,] motionBlocks, short width, short height)
        {
            var centralWidth = (short)(width / 2);
            //Поиск головы. Голова круглая.
            var tmpVertInd = 0;
            // The last row is excluded from the final pass, which runs up to height-2.
            var maskSize = height - 1;
            while (motionBlocks[tmpVertInd, centralWidth] == 0)
                tmpVertInd++;
            
            //Ищем нижнюю границу головы
            while (motionBlocks[tmpVertInd, centralWidth] == 1)
            {
                for (var j = 0; j < width; j++)
                    if (motionBlocks[tmpVertInd, j] == 1)
                        motionBlocks[tmpVertInd, j] = 2;
                tmpVertInd++;
            }
            //конец поиска головы
            
            //пропускаем область под головой
            while (motionBlocks[tmpVertInd, centralWidth] == 0)
            {
                for (var j = 0; j < width; j++)
                    if (motionBlocks[tmpVertInd, j] == 1)
                        motionBlocks[tmpVertInd, j] = 2;
                tmpVertInd++;
            }
            
            //вычисление максимального горизонтального диаметра фигуры
            var expandWidth = 0;
            // Example: width 180 gives centre 90; a run of 40 contour pixels gives expandWidth 65,
            // so columns 25 to 155 become body.
            for (var i = centralWidth; i < width; i++)
            {
                if (motionBlocks[tmpVertInd, i] != 1)
                    break;
                expandWidth++;
            }
            expandWidth += 25;
            //конец вычисления

            // убираем стены справа и слева фонового объекта
            for (var i = tmpVertInd; i < maskSize; i++)
            {
                for (var j = 0; j < width; j++)
                {
                    if (motionBlocks[i, j] == 1)
                    {
                        if (j < centralWidth - expandWidth || j > centralWidth + expandWidth)
                            motionBlocks[i, j] = 2;
                        else
                            motionBlocks[i, j] = 3;
                    }
                }
            }
            //обработка закончена
        }

        private void InitializeForDrawClassifiedObject(int width, int height, PossibleClasses drawType)
        {
            _drawType = drawType;
            _drawMask = new byte[height, width];
            _contourMask = new byte[height, width];
            string imagePath;
            if (drawType == PossibleClasses.Human)
            {
                // Only Human has a template image; any other class throws below.
                imagePath = "pack://application:,,,/GUI;component/Images/countur_human.bmp";
            }
            else
            {
                throw new Exception("Нет заготовки рисунка для типа " + drawType);
            }
            var src = new BitmapImage();
            src.BeginInit();
            src.UriSource = new Uri(imagePath, UriKind.Absolute);
            // The template is decoded at exactly the canvas size so each image pixel maps
            // one-to-one onto a mask cell.
            src.DecodePixelWidth = width;
            src.DecodePixelHeight = height;
            src.EndInit();
            
            var convertedSrc = new FormatConvertedBitmap(src, PixelFormats.Bgr24, null, 0);
            var pixelWidth = convertedSrc.PixelWidth;
            var pixelHeight = convertedSrc.PixelHeight;

            // The aligned array's own stride is used for both the copy and the indexing below.
            var tempRes = IppImageProcessor.Instance.CreateAlignedArray(pixelWidth, pixelHeight, 24);
            var stride = tempRes.Stride;
            var bitmap = tempRes.Array;
            convertedSrc.CopyPixels(bitmap, stride, 0);

            for (var i = 0; i < pixelHeight; i++)
            {
                for (var j = 0; j < pixelWidth; j++)
                {
                    // Only the blue byte is tested, so any pixel whose blue is not 255 counts as
                    // contour.
                    if (bitmap[i * stride + (j * 3)] != 255)
                    {
                        _drawMask[i, j] = BlockContour;
                        _contourMask[i, j] = BlockContour;
                    }
                }
            }

            if (_drawType == PossibleClasses.Human)
            {
                UpdateHumanMask(ref _drawMask, (short)pixelWidth, (short)pixelHeight);
            }

            _source = new WriteableBitmap(width, height, 96.0d, 96.0d, PixelFormats.Bgr24, null);
            // MaskImg is only assigned when it exists; the mask is built either way.
            if (MaskImg != null)
            {
                MaskImg.Source = _source;
                MaskImg.Stretch = Stretch.None;
            }
            // Starts the new canvas white; the masks are kept.
            ClearBkgr();
        }

        /// <summary>
        /// Paints every pixel with ObjectBackgroundColor and marks the whole bitmap dirty. The
        /// masks and the mode are untouched, so this erases paint only. Unlock runs in finally so a
        /// failed write cannot leave the bitmap locked.
        /// </summary>
        private unsafe void ClearBkgr()
        {
            _source.Lock();
            try
            {
                var pBackBuffer = (long)_source.BackBuffer;
                for (var i = 0; i < _source.PixelHeight; i++)
                {
                    for (var j = 0; j < _source.PixelWidth; j++)
                    {
                        var red = ObjectBackgroundColor.R;
                        var green = ObjectBackgroundColor.G;
                        var blue = ObjectBackgroundColor.B;

                        *(byte*)(pBackBuffer + i * _source.BackBufferStride + j * 3) = blue;
                        *(byte*)(pBackBuffer + i * _source.BackBufferStride + j * 3 + 1) = green;
                        *(byte*)(pBackBuffer + i * _source.BackBufferStride + j * 3 + 2) = red;
                    }
                }
                _source.AddDirtyRect(new Int32Rect(0, 0, _source.PixelWidth, _source.PixelHeight));
            }
            finally
            {
                _source.Unlock();
            }
        }

        private void InitializeForFreeDraw(int width, int height)
        {
            _drawType = PossibleClasses.Unknown;
            _contourMask = null;

            // Every cell is 2, so the pen paints anywhere and a fill click colours the entire
            // canvas.
            _drawMask = new byte[height, width];
            for (var i = 0; i < height; i++)
                for (var j = 0; j < width; j++)
                    _drawMask[i, j] = 2;

            _source = new WriteableBitmap(width, height, 96.0d, 96.0d, PixelFormats.Bgr24, null);
            MaskImg.Source = _source;
            MaskImg.Stretch = Stretch.None;

            ClearBkgr();
        }

        private void SetDrawCursorPosition(MouseEventArgs e)
        {
            var x = (int) e.GetPosition(MaskImg).X;
            var y = (int) e.GetPosition(MaskImg).Y;
            DrawCursor.Width = _penSize;
            DrawCursor.Height = _penSize;
            // Centres the cursor on the pointer; the +5 shifts it by a fixed offset to line up
            // with the image.
            DrawCursor.Margin = new Thickness(x - (_penSize / 2) + 5, y - (_penSize / 2) + 5, 0, 0);
        }

        private unsafe void DrawPen(MouseEventArgs e, int size)
        {
            int x = (int) e.GetPosition(MaskImg).X, y = (int) e.GetPosition(MaskImg).Y;
            byte red, green, blue;

            // With PenRb unchecked the tool acts as an eraser and writes white.
            if (PenRb.IsChecked == true)
            {
                red = _currentBrush.Color.R;
                green = _currentBrush.Color.G;
                blue = _currentBrush.Color.B;
            }
            else
            {
                red = 255;
                green = 255;
                blue = 255;
            }

            // The square around the pointer is clamped to the bitmap: x=5 with size 35 gives
            // radius 17, left=max(0,-12)=0 and right=22.
            var raduis = size / 2;
            var left = Math.Max(0, x - raduis);
            var right = Math.Min(_source.PixelWidth - 1, x + raduis);
            var top = Math.Max(0, y - raduis);
            var bottom = Math.Min(_source.PixelHeight - 1, y + raduis);

            _source.Lock();
            try
            {
                var pBackBuffer = _source.BackBuffer;
                for (var i = top; i <= bottom; i++)
                {
                    var pRow = (byte*) (pBackBuffer + i*_source.BackBufferStride);
                    for (var j = left; j <= right; j++)
                    {
                        var dx = j - x;
                        var dy = i - y;
                        // The mask gate keeps paint inside the selectable and body regions; the
                        // strict < test leaves out pixels exactly on the radius.
                        if (_drawMask[i, j] == BlockBody || _drawMask[i, j] == BlockSelect)
                            if (dx*dx + dy*dy < raduis*raduis)
                            {
                                var pPixel = pRow + j*3;
                                *pPixel++ = blue;
                                *pPixel++ = green;
                                *pPixel = red;
                            }
                    }
                }   
                // The dirty rect covers the whole painted range, with right and bottom included.
                _source.AddDirtyRect(new Int32Rect(left, top, right-left+1, bottom-top+1));
            }
            finally
            {
                _source.Unlock();
            }
        }

        private unsafe void FillDraw(MouseEventArgs e)
        {
            var x = (int) e.GetPosition(MaskImg).X;
            var y = (int) e.GetPosition(MaskImg).Y;
            // The mask index comes straight from the mouse position with no clamp, so a point
            // outside the image is ignored.
            if (x < 0 || y < 0 || y >= _drawMask.GetLength(0) || x >= _drawMask.GetLength(1))
                return;
            // Fill colours every pixel that has the clicked mask code, not just a connected
            // region: clicking body colours all body pixels at once.
            var mask = _drawMask[y, x];
            if (mask == BlockBackground || mask == BlockContour)
                return;

            // Fill always uses the brush colour, whether the pen or the eraser is selected.
            var red = _currentBrush.Color.R;
            var green = _currentBrush.Color.G;
            var blue = _currentBrush.Color.B;
            var height = (int)MaskImg.ActualHeight;
            var width = (int)MaskImg.ActualWidth;
            _source.Lock();
            try
            {
                var pBackBuffer = _source.BackBuffer;
                // The loops are limited by the displayed size, so every row and column of the
                // image is filled.
                for (var i = 0; i < height; i++)
                {
                    var pRow = (byte*) (pBackBuffer + i*_source.BackBufferStride);
                    for (var j = 0; j < width; j++)
                    {
                        if (_drawMask[i, j] == mask)
                        {
                            var pPixel = pRow + j * 3;
                            *pPixel++ = blue;
                            *pPixel++ = green;
                            *pPixel = red;
                        }
                    }
                }
                _source.AddDirtyRect(new Int32Rect(0, 0, width, height));
            }
            finally
            {
                _source.Unlock();
            }
        }

        private void BkgrRect_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The first press after a visibility change only arms drawing.
            if (!_firstClick)
            {
                _firstClick = true;
                return;
            }

            if (FillRb.IsChecked == true)
                FillDraw(e);
            else
                DrawPen(e, _penSize);
        }

        private void BkgrRect_MouseMove(object sender, MouseEventArgs e)
        {
            // A move can also arm drawing; after that, either button held down paints.
            if (!_firstClick)
            {
                _firstClick = true;
            }
            else if (e.LeftButton == MouseButtonState.Pressed || e.RightButton == MouseButtonState.Pressed)
            {
                if (FillRb.IsChecked == true)
                    FillDraw(e);
                else
                    DrawPen(e, _penSize);
            }
            // The cursor follows the pointer on every move, drawing or not.
            SetDrawCursorPosition(e);
        }

        private void OverlayRect_MouseEnter(object sender, MouseEventArgs e)
        {
            DrawCursor.Visibility = Visibility.Visible;
        }

        private void OverlayRect_MouseLeave(object sender, MouseEventArgs e)
        {
            DrawCursor.Visibility = Visibility.Hidden;
        }

        private void Add_Click(object sender, RoutedEventArgs e)
        {
            // In file mode the pattern was already built on load, so it is passed on without new
            // analysis.
            if (_drawType == PossibleClasses.Car)
            {
                if (AddPattern != null)
                    AddPattern(_outInterceptPattern);
            }
            else
            {
                // Analyses the current canvas as user-drawn with the selected class; a failure
                // shows a warning and AddPattern is not called.
                if (SetInterceptPatternFromBitmapSource(Result, true, _drawType))
                {
                    if (AddPattern != null)
                        AddPattern(_outInterceptPattern);
                }
                else
                    McMessageBox.Show(this, InterceptPatternAddWindow.NoIndexWarning, "LtvGorizont", McMessageBoxButton.OK, MessageBoxType.Warning);
            }
        }

        private void ColorPicker_CurrentColorSet(object sender, EventArgs e)
        {
            // One brush instance is shared by the cursor and both swatches, so they always show
            // the colour that painting uses.
            _currentBrush = new SolidColorBrush(ColorPicker.CurrentColor);
            DrawCursorEllipse.Fill = _currentBrush;
            DrawFill.Fill = _currentBrush;
            DrawFill2.Fill = _currentBrush;
        }

        private void FromFile_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!CheckIndexation())
                    return;
                var fileDialog = new OpenFileDialog
                {
                    FileName = "",
                    DefaultExt = ".jpg",
                    Filter = InterceptPatternAddWindow.OpenFileDialogFilter + "|*.jpg;*.jpeg;*.bmp;*.png",
                    Title = InterceptPatternAddWindow.OpenFileDialogTitle
                };
                bool? result = null;
                // An exception from the dialog is logged and leaves result null, so nothing is
                // loaded.
                try
                {
                    result = fileDialog.ShowDialog();
                }
                catch (Exception ex)
                {
                    ex.LogException();
                }
                if (result == true)
                {
                    var filename = fileDialog.FileName;
                    try
                    {
                        // Load failures and failures in the dialogs that follow end in the error
                        // message below, not in the outer catch.
                        var initBitmap = new BitmapImage(new Uri(filename));
                        var resBitmap = PreparePattern(initBitmap, Rect.Empty);
                        if (resBitmap == null)
                            return;
                        // The Car type marks the file-loaded state for Add_Click and for the
                        // visibility reset; it is set only once the prepared image is accepted.
                        _drawType = PossibleClasses.Car;
                        MaskImg.Source = resBitmap;
                        MaskImg.Stretch = Stretch.Fill;
                        // File images are analysed as Human and not as drawn by the user; on
                        // success the file name is stored in the pattern's text.
                        if (SetInterceptPatternFromBitmapSource(resBitmap, false, PossibleClasses.Human))
                        {
                            _outInterceptPattern.AdditionalInfo = $"{InterceptPatternAddWindow.GraphFile} {Path.GetFileName(filename)}";
                        }
                    }
                    catch (Exception)
                    {
                        GUIcommon.ShowInfo(this, InterceptPatternAddWindow.ErrorFileLoading);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.LogException();
            }
        }

        private void FromFile_OnChecked(object sender, RoutedEventArgs e)
        {
            // Switching to file mode starts with a blank free-draw canvas until a file is
            // accepted.
            GetPaintedBitmap(PossibleClasses.Unknown);
        }

        private void BkgrRect_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The wheel only changes the pen size; in fill mode it is left unhandled.
            if (FillRb.IsChecked == true)
                return;

            if (e.Delta > 0)
            {
                // Grows by 5 while smaller than the displayed width and shrinks by 5 while above
                // 10, so from 35 the minimum reached is 10.
                if (_penSize < MaskImg.ActualWidth)
                    _penSize += 5;
            }
            else
            {
                if (_penSize > 10)
                    _penSize -= 5;
            }

            SetDrawCursorPosition(e);
            // Marked handled so the wheel does not also scroll a parent.
            e.Handled = true;
        }

        private void AccurateColorPicker_CurrentColorSet(object sender, EventArgs e)
        {
            // Clears the palette selection so only the fine picker appears active, then uses its
            // brush directly.
            ColorPicker.ClearSelection();
            _currentBrush = AccurateColorPicker.CurrentColor;
            DrawCursorEllipse.Fill = _currentBrush;
            DrawFill.Fill = _currentBrush;
            DrawFill2.Fill = _currentBrush;
        }

        private void FillRb_OnChecked(object sender, RoutedEventArgs e)
        {
            // Resets the pen size to its starting value of 35.
            _penSize = 35;
        }

        private void UserControl_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Leaving file mode restores a drawable canvas, because MaskImg still shows the file
            // image rather than _source.
            if (_drawType == PossibleClasses.Car)
                GetPaintedBitmap(PossibleClasses.Unknown);

            // Runs whenever visibility changes: clears the paint and re-arms the first-click
            // guard.
            ClearBkgr();
            _firstClick = false;
        }

        private void Close_OnClick(object sender, RoutedEventArgs e)
        {
            // The handler is copied to a local so the null check and the call see the same
            // delegate.
            var handler = Close;
            if(handler != null)
                handler();
        }
    }
}
