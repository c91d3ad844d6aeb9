// Stand-in for the client library's live sound of a channel: it plays a PCM WAV file that the
// configuration names, over and over, in 40 ms PCM frames, along with the channel's live video
// frames where the channel has them.
using System;
using System.IO;
using System.Text;
using Gardalor.RealTimeFrameProviding;

namespace Server
{
    public class FileSoundFramesProvider : PeriodicFramesProvider
    {
        private const int FrameMs = 40;

        private readonly IRawFramesProvider _videoFramesProvider;

        private readonly string _soundFilePath;

        private byte[] _samples;

        private int _sampleRate;

        private int _bitsPerSample;

        private int _channels;

        private int _offset;

        public FileSoundFramesProvider(IRawFramesProvider videoFramesProvider, string soundFilePath)
        {
            _videoFramesProvider = videoFramesProvider;
            _soundFilePath = soundFilePath;
            if (_videoFramesProvider != null)
            {
                _videoFramesProvider.NewRawFrame += (sender, e) => RaiseNewRawFrame(e);
            }
        }

        protected override int IntervalMs => FrameMs;

        public override void Start()
        {
            _videoFramesProvider?.Start();
            base.Start();
        }

        public override void Stop()
        {
            _videoFramesProvider?.Stop();
            base.Stop();
        }

        protected override bool CanSendFrames()
        {
            if (_samples == null)
            {
                ReadWave(File.ReadAllBytes(_soundFilePath));
            }
            return true;
        }

        protected override void SendNextFrame()
        {
            byte[] data;
            lock (Locker)
            {
                int frameSize = _sampleRate * FrameMs / 1000 * _channels * _bitsPerSample / 8;
                data = new byte[Math.Min(frameSize, _samples.Length - _offset)];
                Array.Copy(_samples, _offset, data, 0, data.Length);
                _offset = (_offset + data.Length) % _samples.Length;
            }

            var frame = new RawPCMFrame(data, _sampleRate, _bitsPerSample, _channels) { TimeStamp = DateTime.UtcNow };
            RaiseNewRawFrame(new NewRawFrameEventArgs(ChannelStreamTypes.MainSound, frame));
        }

        /// <summary>
        /// A RIFF WAVE file: its "fmt " chunk gives the channels, rate and sample bits, its "data" chunk the PCM samples.
        /// </summary>
        private void ReadWave(byte[] content)
        {
            for (int position = 12; position + 8 <= content.Length;)
            {
                string id = Encoding.ASCII.GetString(content, position, 4);
                int size = BitConverter.ToInt32(content, position + 4);
                if (id == "fmt ")
                {
                    _channels = BitConverter.ToInt16(content, position + 10);
                    _sampleRate = BitConverter.ToInt32(content, position + 12);
                    _bitsPerSample = BitConverter.ToInt16(content, position + 22);
                }
                else if (id == "data")
                {
                    _samples = new byte[Math.Min(size, content.Length - position - 8)];
                    Array.Copy(content, position + 8, _samples, 0, _samples.Length);
                }
                position += 8 + size + (size & 1);
            }

            if (_samples == null || _samples.Length == 0 || _sampleRate == 0)
            {
                throw new InvalidDataException($"{_soundFilePath} holds no PCM sound.");
            }
        }
    }
}
