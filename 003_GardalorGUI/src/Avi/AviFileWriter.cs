using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Gardalor.Avi
{
    /// <summary>
    /// Пишет файл AVI: поток несжатых кадров RGB 24 бит (снизу вверх, строки выровнены по 4 байта)
    /// с постоянной частотой и, если задан формат звука, поток PCM. Пустой кадр повторяет предыдущий.
    /// </summary>
    public sealed class AviFileWriter : IDisposable
    {
        private const int AviIfKeyFrame = 0x10;

        private const int AvifHasIndex = 0x10;

        private readonly BinaryWriter _writer;

        private readonly int _width;

        private readonly int _height;

        private readonly double _fps;

        private readonly AviSoundFormat _soundFormat;

        private readonly List<IndexEntry> _index = new List<IndexEntry>();

        private long _riffSizePosition;

        private long _moviListPosition;

        private long _mainHeaderPosition;

        private long _videoHeaderPosition;

        private long _soundHeaderPosition;

        private int _videoFramesCount;

        private long _soundBytesCount;

        private int _maxChunkSize;

        public AviFileWriter(string fileName, int width, int height, double fps, AviSoundFormat soundFormat = null)
        {
            if (width <= 0 || height <= 0)
            {
                throw new ArgumentException("Frame size must be positive");
            }

            _width = width;
            _height = height;
            _fps = fps;
            _soundFormat = soundFormat;
            _writer = new BinaryWriter(new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read));
            WriteHeaders();
        }

        public int FrameStride => (_width * 3 + 3) & ~3;

        public int FrameSize => FrameStride * _height;

        public long Length => _writer.BaseStream.Position;

        public int VideoFramesCount => _videoFramesCount;

        /// <summary>
        /// Кадр BGR 24 бит, строки сверху вниз без выравнивания (width * 3 байт на строку).
        /// </summary>
        public void WriteVideoFrame(byte[] bgrTopDown)
        {
            if (bgrTopDown == null)
            {
                WriteChunk("00db", new byte[0], 0);
                return;
            }

            if (bgrTopDown.Length < _width * 3 * _height)
            {
                throw new ArgumentException("Frame data is smaller than the frame size");
            }

            var data = new byte[FrameSize];
            var rowLength = _width * 3;
            for (var row = 0; row < _height; row++)
            {
                Buffer.BlockCopy(bgrTopDown, row * rowLength, data, (_height - 1 - row) * FrameStride, rowLength);
            }

            WriteChunk("00db", data, AviIfKeyFrame);
        }

        /// <summary>
        /// Повторяет предыдущий кадр (пустой кусок потока).
        /// </summary>
        public void RepeatVideoFrame()
        {
            WriteVideoFrame(null);
        }

        public void WriteSound(byte[] pcm)
        {
            if (_soundFormat == null || pcm == null || pcm.Length == 0)
            {
                return;
            }

            WriteChunk("01wb", pcm, AviIfKeyFrame);
        }

        public void Dispose()
        {
            long moviEnd = _writer.BaseStream.Position;
            WriteListSize(_moviListPosition, moviEnd);

            WriteFourCc("idx1");
            _writer.Write(_index.Count * 16);
            foreach (IndexEntry entry in _index)
            {
                WriteFourCc(entry.FourCc);
                _writer.Write(entry.Flags);
                _writer.Write(entry.Offset);
                _writer.Write(entry.Size);
            }

            long end = _writer.BaseStream.Position;
            _writer.Seek((int)_riffSizePosition, SeekOrigin.Begin);
            _writer.Write((int)(end - _riffSizePosition - 4));

            // Заголовки получают число кадров и объем звука.
            _writer.Seek((int)_mainHeaderPosition, SeekOrigin.Begin);
            WriteMainHeader();
            _writer.Seek((int)_videoHeaderPosition, SeekOrigin.Begin);
            WriteVideoStreamHeader();
            if (_soundFormat != null)
            {
                _writer.Seek((int)_soundHeaderPosition, SeekOrigin.Begin);
                WriteSoundStreamHeader();
            }

            _writer.Seek(0, SeekOrigin.End);
            _writer.Dispose();
        }

        private void WriteHeaders()
        {
            WriteFourCc("RIFF");
            _riffSizePosition = _writer.BaseStream.Position;
            _writer.Write(0);
            WriteFourCc("AVI ");

            long hdrl = BeginList("hdrl");
            _mainHeaderPosition = _writer.BaseStream.Position;
            WriteMainHeader();

            long videoStrl = BeginList("strl");
            _videoHeaderPosition = _writer.BaseStream.Position;
            WriteVideoStreamHeader();
            WriteFourCc("strf");
            _writer.Write(40);
            _writer.Write(40);
            _writer.Write(_width);
            _writer.Write(_height);
            _writer.Write((short)1);
            _writer.Write((short)24);
            _writer.Write(0);
            _writer.Write(FrameSize);
            _writer.Write(0);
            _writer.Write(0);
            _writer.Write(0);
            _writer.Write(0);
            WriteListSize(videoStrl, _writer.BaseStream.Position);

            if (_soundFormat != null)
            {
                long soundStrl = BeginList("strl");
                _soundHeaderPosition = _writer.BaseStream.Position;
                WriteSoundStreamHeader();
                WriteFourCc("strf");
                _writer.Write(18);
                _writer.Write((short)1);
                _writer.Write((short)_soundFormat.Channels);
                _writer.Write(_soundFormat.SamplesPerSecond);
                _writer.Write(_soundFormat.AverageBytesPerSecond);
                _writer.Write((short)_soundFormat.BlockAlign);
                _writer.Write((short)_soundFormat.BitsPerSample);
                _writer.Write((short)0);
                WriteListSize(soundStrl, _writer.BaseStream.Position);
            }

            WriteListSize(hdrl, _writer.BaseStream.Position);
            _moviListPosition = BeginList("movi");
        }

        private void WriteMainHeader()
        {
            WriteFourCc("avih");
            _writer.Write(56);
            _writer.Write((int)Math.Round(1000000 / _fps));
            _writer.Write((int)Math.Round(FrameSize * _fps));
            _writer.Write(0);
            _writer.Write(AvifHasIndex);
            _writer.Write(_videoFramesCount);
            _writer.Write(0);
            _writer.Write(_soundFormat == null ? 1 : 2);
            _writer.Write(Math.Max(_maxChunkSize, FrameSize));
            _writer.Write(_width);
            _writer.Write(_height);
            for (var i = 0; i < 4; i++)
            {
                _writer.Write(0);
            }
        }

        private void WriteVideoStreamHeader()
        {
            WriteFourCc("strh");
            _writer.Write(56);
            WriteFourCc("vids");
            WriteFourCc("DIB ");
            _writer.Write(0);
            _writer.Write((short)0);
            _writer.Write((short)0);
            _writer.Write(0);
            _writer.Write(1000);
            _writer.Write((int)Math.Round(_fps * 1000));
            _writer.Write(0);
            _writer.Write(_videoFramesCount);
            _writer.Write(FrameSize);
            _writer.Write(-1);
            _writer.Write(0);
            _writer.Write((short)0);
            _writer.Write((short)0);
            _writer.Write((short)_width);
            _writer.Write((short)_height);
        }

        private void WriteSoundStreamHeader()
        {
            WriteFourCc("strh");
            _writer.Write(56);
            WriteFourCc("auds");
            _writer.Write(0);
            _writer.Write(0);
            _writer.Write((short)0);
            _writer.Write((short)0);
            _writer.Write(0);
            _writer.Write(_soundFormat.BlockAlign);
            _writer.Write(_soundFormat.AverageBytesPerSecond);
            _writer.Write(0);
            _writer.Write((int)(_soundBytesCount / Math.Max(1, _soundFormat.BlockAlign)));
            _writer.Write(_soundFormat.AverageBytesPerSecond);
            _writer.Write(-1);
            _writer.Write(_soundFormat.BlockAlign);
            _writer.Write(0L);
        }

        private void WriteChunk(string fourCc, byte[] data, int flags)
        {
            _index.Add(new IndexEntry(fourCc, flags, (int)(_writer.BaseStream.Position - _moviListPosition - 4), data.Length));
            WriteFourCc(fourCc);
            _writer.Write(data.Length);
            _writer.Write(data);
            if (data.Length % 2 != 0)
            {
                _writer.Write((byte)0);
            }

            _maxChunkSize = Math.Max(_maxChunkSize, data.Length);
            if (fourCc == "00db")
            {
                _videoFramesCount++;
            }
            else
            {
                _soundBytesCount += data.Length;
            }
        }

        private long BeginList(string type)
        {
            WriteFourCc("LIST");
            long sizePosition = _writer.BaseStream.Position;
            _writer.Write(0);
            WriteFourCc(type);
            return sizePosition;
        }

        private void WriteListSize(long sizePosition, long end)
        {
            long current = _writer.BaseStream.Position;
            _writer.Seek((int)sizePosition, SeekOrigin.Begin);
            _writer.Write((int)(end - sizePosition - 4));
            _writer.Seek((int)current, SeekOrigin.Begin);
        }

        private void WriteFourCc(string fourCc)
        {
            _writer.Write(Encoding.ASCII.GetBytes(fourCc));
        }

        private struct IndexEntry
        {
            public IndexEntry(string fourCc, int flags, int offset, int size)
            {
                FourCc = fourCc;
                Flags = flags;
                Offset = offset;
                Size = size;
            }

            public string FourCc { get; }

            public int Flags { get; }

            public int Offset { get; }

            public int Size { get; }
        }
    }
}
