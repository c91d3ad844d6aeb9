/*
 * Draws detection contours straight into a WPF WriteableBitmap by wrapping its back buffer in a
 * System.Drawing Bitmap and drawing with GDI+. SetImage must be called with the target bitmap
 * first; it stores the bitmap and the scale factors GetPoint uses to map contour coordinates to
 * pixels. DrawPolygone locks the bitmap and sets the shared _bitmapGraphics and _pen fields to a
 * fresh Graphics and pen for that one call. DrawLines draws through those fields, so they are
 * valid only inside DrawPolygone.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows;
using System.Windows.Media.Imaging;
using Gardalor.Analysis.TrackerNS;
using PerimeterEmbeddedNS;

namespace Gardalor.GUI
{
    /// <summary>
    /// Help class for DetectorThresholdsSetter. Делает отрисовку объектов на картинке.
    /// </summary>
    internal class DrawObjectsHelper
    {
        #region fields

        double _xBlobScale;
        double _yBlobScale;

        WriteableBitmap _bitmap;
        Graphics _bitmapGraphics;
        Pen _pen;

        #endregion fields

        /// <summary>
        /// Установить картинку, на которой делается отрисовка
        /// </summary>
        /// <param name="bitmap"></param>
        public void SetImage(WriteableBitmap bitmap)
        {
            _bitmap = bitmap;

            double xImageSize = bitmap.Width;
            double yImageSize = bitmap.Height;

            // Integer division gives (65000 / 1000) * 1000 = 65000, so a 480-pixel-wide bitmap
            // gets a scale of 480 / 65000 and a contour x of 65000 lands at 480.
            _xBlobScale = xImageSize / ((65000 / 1000) * 1000);
            _yBlobScale = yImageSize / ((65000 / 1000) * 1000);
        }

        System.Drawing.Point GetPoint(int x, int y)
        {
            // Rounds to the nearest pixel: x = 32500 on a 480-wide bitmap gives 240.
            int xLoc = (int) Math.Round(x * _xBlobScale);
            int yLoc = (int)Math.Round(y * _yBlobScale);

            return new  System.Drawing.Point(xLoc, yLoc);
        }

        /// <summary>
        /// crd holds flat x,y pairs. The method draws crdCount - 1 segments joining the points from
        /// firstIndex onward, so a crdCount of 1 draws nothing.
        /// </summary>
        private void DrawLines(int[] crd, int firstIndex, int crdCount)
        {
            if (crdCount <= 0)
            {
                return;
            }
            int x1 = crd[firstIndex*2];
            int y1 = crd[firstIndex*2+1];

            for (int i = firstIndex + 1; i < firstIndex + crdCount; i++)
            {
                int x2 = crd[i*2];
                int y2 = crd[i*2+1];

                _bitmapGraphics.DrawLine(_pen, x1, y1, x2, y2);

                // Each segment starts where the previous one ended, which gives a connected path.
                x1 = x2;
                y1 = y2;
            }
        }

        private void DrawRect(int x, int y, int w, int h)
        {
            _bitmapGraphics.DrawRectangle(_pen, x, y, w, h);
        }

        public void DrawPolygone(GroupDescriptionEx group, System.Drawing.Color color, int width)
        {
            if(_bitmap == null) 
                return;

            // Lock keeps the back buffer in place while GDI+ writes into it, and the finally block
            // unlocks it even if drawing throws.
            _bitmap.Lock();
            try
            {
                // The GDI+ bitmap shares the back buffer memory. Format24bppRgb stores bytes in
                // blue-green-red order, which matches the Bgr24 layout of the WriteableBitmap.
                using (Bitmap gdiBitmap = new Bitmap(_bitmap.PixelWidth, _bitmap.PixelHeight,
                                                                 _bitmap.BackBufferStride,
                                                                 PixelFormat.Format24bppRgb,
                                                                 _bitmap.BackBuffer))
                using (Graphics gr = Graphics.FromImage(gdiBitmap)) 
                {
                    gr.SmoothingMode = SmoothingMode.HighSpeed;
                    gr.InterpolationMode = InterpolationMode.NearestNeighbor;
                    // SourceCopy writes pen pixels over the frame without blending.
                    gr.CompositingMode = CompositingMode.SourceCopy;
                    gr.CompositingQuality = CompositingQuality.HighSpeed;

                    _bitmapGraphics = gr;
                    _pen = new Pen(color, width);

                    // Groups with no contour draw nothing, but the whole image is still marked
                    // dirty.
                    if (group.Group.contourLenght != 0)
                    {
                        DrawPolygoneInternalByLib(group.Contour, color, width);
                    }

                    gr.Dispose();
                    _pen.Dispose();
                    _pen = null;
                }

                // Marking the whole image dirty makes WPF redraw it with the new outlines.
                _bitmap.AddDirtyRect(new Int32Rect(0, 0, _bitmap.PixelWidth, _bitmap.PixelHeight));
            }
            finally
            {
                _bitmap.Unlock();
            }
        }

        private void DrawPolygoneInternalByLib(ArrayList list, System.Drawing.Color color, int width)
        {
            // list holds flat x,y pairs, and two extra slots repeat the first point so the outline
            // is closed. With three points, list.Count is 6, arr has 8 entries and DrawLines draws
            // 3 segments.
            var arr = new int[list.Count + 2];
            for (var i = 0; i < list.Count / 2; i++)
            {
                var p = GetPoint((int)list[i * 2], (int)list[i * 2 + 1]);
                arr[i * 2] = p.X;
                arr[i * 2 + 1] = p.Y;
            }
            {
                var p = GetPoint((int)list[0], (int)list[1]);
                arr[list.Count] = p.X;
                arr[list.Count + 1] = p.Y;
            }
            DrawLines(arr, 0, list.Count / 2 + 1);
        }

    }
}
