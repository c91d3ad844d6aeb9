using System;
using System.Collections.Generic;
using Gardalor.RealTimeFrameProviding;
using OutputSoundCodec = Gardalor.OutputSound.OutputSoundCodec;

namespace Gardalor.Config
{
    public interface IChannelDescription
    {
        Guid Id { get; }

        string Name { get; }

        bool ArchiveEnabled { get; }

        bool IsUseDeviceArchive { get; }

        bool DeviceArchiveSynchronization { get; }

        bool IsIndexatorEnabled { get; }

        List<Guid> AttachedAnalysts { get; }

        bool UseAlternativeStreams { get; }

        Dictionary<StreamTypes, StreamSettings> StreamsSettings { get; }

        RotationModes GetArchiveRotationMode();

        OutputSoundCodec GetSupportedOutputSoundCodec();

        OutputSoundCodec GetOutputSoundCodec(ConnectionParameters connectionParameters);
    }
}
