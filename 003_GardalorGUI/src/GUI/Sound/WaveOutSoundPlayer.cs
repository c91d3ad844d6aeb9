using System;
using System.Runtime.InteropServices;
using System.Threading;
using Gardalor.Sound;
using Gardalor.Util;

namespace Gardalor.GUI.Sound
{
    public class WaveOutSoundPlayer : ISoundPlayer
    {
        private const int WaveMapper = -1;
        private const int WhdrDone = 0x00000001;
        private const int CallbackNull = 0;

        private readonly int _bufferSize;
        private readonly int _bufferCount;
        private readonly BufferFillEventHandler _fillProc;
        private readonly object _lock = new object();
        private IntPtr _waveOut;
        private IntPtr[] _headers;
        private GCHandle[] _buffers;
        private ThreadWrapper _playThread;
        private int _volume = 100;

        public WaveOutSoundPlayer(WaveFormat format, int bufferSize, int bufferCount, BufferFillEventHandler fillProc)
        {
            Format = format;
            _bufferSize = bufferSize;
            _bufferCount = bufferCount;
            _fillProc = fillProc;
        }

        public WaveFormat Format { get; }

        public int InternalBufferSize => _bufferSize;

        public int Volume
        {
            set
            {
                _volume = Math.Max(0, Math.Min(100, value));
                ApplyVolume();
            }
        }

        public bool Initialize()
        {
            try
            {
                var format = new WaveFormatEx
                {
                    wFormatTag = 1,
                    nChannels = Format.nChannels,
                    nSamplesPerSec = (uint)Format.nSamplesPerSec,
                    nAvgBytesPerSec = Format.nAvgBytesPerSec,
                    nBlockAlign = Format.nBlockAlign,
                    wBitsPerSample = (ushort)Format.wBitsPerSample
                };
                if (waveOutOpen(out _waveOut, WaveMapper, ref format, IntPtr.Zero, IntPtr.Zero, CallbackNull) != 0)
                {
                    _waveOut = IntPtr.Zero;
                    return false;
                }
                _headers = new IntPtr[_bufferCount];
                _buffers = new GCHandle[_bufferCount];
                for (int i = 0; i < _bufferCount; i++)
                {
                    _buffers[i] = GCHandle.Alloc(new byte[_bufferSize], GCHandleType.Pinned);
                    var header = new WaveHeader { lpData = _buffers[i].AddrOfPinnedObject(), dwBufferLength = (uint)_bufferSize, dwFlags = WhdrDone };
                    _headers[i] = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(WaveHeader)));
                    Marshal.StructureToPtr(header, _headers[i], false);
                    waveOutPrepareHeader(_waveOut, _headers[i], Marshal.SizeOf(typeof(WaveHeader)));
                    header = (WaveHeader)Marshal.PtrToStructure(_headers[i], typeof(WaveHeader));
                    header.dwFlags |= WhdrDone;
                    Marshal.StructureToPtr(header, _headers[i], false);
                }
                ApplyVolume();
                return true;
            }
            catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
            {
                _waveOut = IntPtr.Zero;
                return false;
            }
        }

        public void Play()
        {
            lock (_lock)
            {
                if (_playThread != null || _waveOut == IntPtr.Zero)
                    return;
                _playThread = ThreadWrapper.Run(PlayThread, "Wave out thread", ThreadUtils.ThreadMaxStackSize);
            }
        }

        public void SyncStop()
        {
            ThreadWrapper thread;
            lock (_lock)
            {
                thread = _playThread;
                _playThread = null;
            }
            thread?.InterruptAndStop();
            if (_waveOut != IntPtr.Zero)
                waveOutReset(_waveOut);
        }

        public void AsyncStop()
        {
            ThreadPool.QueueUserWorkItem(state => SyncStop());
        }

        public void Dispose()
        {
            SyncStop();
            if (_waveOut == IntPtr.Zero)
                return;
            for (int i = 0; i < _bufferCount; i++)
            {
                waveOutUnprepareHeader(_waveOut, _headers[i], Marshal.SizeOf(typeof(WaveHeader)));
                Marshal.FreeHGlobal(_headers[i]);
                _buffers[i].Free();
            }
            waveOutClose(_waveOut);
            _waveOut = IntPtr.Zero;
        }

        private void PlayThread(ThreadArgs threadArgs)
        {
            try
            {
                while (threadArgs.IsNotCanceled)
                {
                    bool written = false;
                    for (int i = 0; i < _bufferCount; i++)
                    {
                        var header = (WaveHeader)Marshal.PtrToStructure(_headers[i], typeof(WaveHeader));
                        if ((header.dwFlags & WhdrDone) == 0)
                            continue;
                        _fillProc(header.lpData, _bufferSize);
                        header.dwFlags &= ~WhdrDone;
                        Marshal.StructureToPtr(header, _headers[i], false);
                        waveOutWrite(_waveOut, _headers[i], Marshal.SizeOf(typeof(WaveHeader)));
                        written = true;
                    }
                    if (!written)
                        Thread.Sleep(5);
                }
            }
            catch (ThreadInterruptedException)
            {
            }
            catch (Exception ex)
            {
                ex.ReportError("Wave out playback failed");
            }
        }

        private void ApplyVolume()
        {
            if (_waveOut == IntPtr.Zero)
                return;
            uint level = (uint)(_volume * 0xFFFF / 100);
            waveOutSetVolume(_waveOut, level | (level << 16));
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct WaveFormatEx
        {
            public ushort wFormatTag;
            public ushort nChannels;
            public uint nSamplesPerSec;
            public uint nAvgBytesPerSec;
            public ushort nBlockAlign;
            public ushort wBitsPerSample;
            public ushort cbSize;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct WaveHeader
        {
            public IntPtr lpData;
            public uint dwBufferLength;
            public uint dwBytesRecorded;
            public IntPtr dwUser;
            public int dwFlags;
            public uint dwLoops;
            public IntPtr lpNext;
            public IntPtr reserved;
        }

        [DllImport("winmm.dll")]
        private static extern int waveOutOpen(out IntPtr hWaveOut, int uDeviceId, ref WaveFormatEx lpFormat, IntPtr dwCallback, IntPtr dwInstance, int dwFlags);

        [DllImport("winmm.dll")]
        private static extern int waveOutPrepareHeader(IntPtr hWaveOut, IntPtr lpWaveOutHdr, int uSize);

        [DllImport("winmm.dll")]
        private static extern int waveOutUnprepareHeader(IntPtr hWaveOut, IntPtr lpWaveOutHdr, int uSize);

        [DllImport("winmm.dll")]
        private static extern int waveOutWrite(IntPtr hWaveOut, IntPtr lpWaveOutHdr, int uSize);

        [DllImport("winmm.dll")]
        private static extern int waveOutReset(IntPtr hWaveOut);

        [DllImport("winmm.dll")]
        private static extern int waveOutClose(IntPtr hWaveOut);

        [DllImport("winmm.dll")]
        private static extern int waveOutSetVolume(IntPtr hWaveOut, uint dwVolume);
    }
}
