using System;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.Windows.Media;

namespace Gardalor.GUI
{
    internal class InteropBitmapRender : IDisposable
    {
        private const uint PageReadWrite = 0x04;
        private const uint FileMapAllAccess = 0xF001F;

        private IntPtr _section = IntPtr.Zero;
        private IntPtr _view = IntPtr.Zero;
        private int _width;
        private int _height;
        private int _stride;

        public InteropBitmap InteropBitmap { get; private set; }

        public IppScaleQuality ScaleQuality { get; private set; }

        public void Reinitialize(Int32Size renderSize, IppScaleQuality scaleQuality, bool isDirect3DRenderingActivated)
        {
            ScaleQuality = scaleQuality;
            if (!renderSize.IsEmpty && (renderSize.Width != _width || renderSize.Height != _height))
            {
                CreateBitmap(renderSize.Width, renderSize.Height);
            }
        }

        public bool DisplayBytes(DateTime frameTimeUtc, int frameWidth, int frameHeight, int frameStride, McPixelFormats frameFormat, IntPtr decodedBytesPtr)
        {
            if (frameFormat != McPixelFormats.Rgb24 || decodedBytesPtr == IntPtr.Zero || frameWidth <= 0 || frameHeight <= 0)
            {
                return false;
            }
            if (frameWidth != _width || frameHeight != _height)
            {
                CreateBitmap(frameWidth, frameHeight);
            }
            if (InteropBitmap == null)
            {
                return false;
            }

            var row = new byte[Math.Min(frameStride, _stride)];
            for (int y = 0; y < frameHeight; y++)
            {
                Marshal.Copy(decodedBytesPtr + y * frameStride, row, 0, row.Length);
                Marshal.Copy(row, 0, _view + y * _stride, row.Length);
            }
            InteropBitmap.Invalidate();
            return true;
        }

        public void Dispose()
        {
            InteropBitmap = null;
            if (_view != IntPtr.Zero)
            {
                UnmapViewOfFile(_view);
                _view = IntPtr.Zero;
            }
            if (_section != IntPtr.Zero)
            {
                CloseHandle(_section);
                _section = IntPtr.Zero;
            }
            _width = _height = _stride = 0;
        }

        private void CreateBitmap(int width, int height)
        {
            Dispose();
            int stride = (width * 3 + 3) & ~3;
            uint size = (uint)(stride * height);
            _section = CreateFileMapping(new IntPtr(-1), IntPtr.Zero, PageReadWrite, 0, size, null);
            if (_section == IntPtr.Zero)
            {
                return;
            }
            _view = MapViewOfFile(_section, FileMapAllAccess, 0, 0, (UIntPtr)size);
            _width = width;
            _height = height;
            _stride = stride;
            InteropBitmap = (InteropBitmap)Imaging.CreateBitmapSourceFromMemorySection(_section, width, height, PixelFormats.Rgb24, stride, 0);
        }

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern IntPtr CreateFileMapping(IntPtr hFile, IntPtr lpAttributes, uint flProtect, uint dwMaximumSizeHigh, uint dwMaximumSizeLow, string lpName);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern IntPtr MapViewOfFile(IntPtr hFileMappingObject, uint dwDesiredAccess, uint dwFileOffsetHigh, uint dwFileOffsetLow, UIntPtr dwNumberOfBytesToMap);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool UnmapViewOfFile(IntPtr lpBaseAddress);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr hObject);
    }
}
