/*
 * Read-only parameters for a real-time video viewer, extending the common viewer parameters with
 * sound, PTZ, detector, stream, scenario and archive settings that the viewer reads when it is set
 * up.
 */
using System;
using System.Collections.Generic;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Scenario;

namespace Gardalor.GUI
{
    public interface IRtViewerInitParams : IVideoViewerInitParams
    {
        /// <summary>
        /// Sound settings run from here: whether sending and receiving are allowed, which stream
        /// carries sound, the volume, and duplex and active-only playback flags further down.
        /// </summary>
        bool IsSoundTransmissionEnabled { get; }

        bool IsSoundReceivingEnabled { get; }

        StreamTypes SoundStreamType { get; }

        /// <summary>
        /// PTZ tours, read together with IsPtzEnabled.
        /// </summary>
        List<Gardalor.Tour.PtzTour> PtzTourList { get; }

        bool IsDeviceMdEnabled { get; }

        int SoundVolume { get; }

        bool IsPtzEnabled { get; }

        bool AreUserScenariosEnabled { get; }

        bool IsBlurringRemovalEnabled { get; }

        /// <summary>
        /// Scenarios available to the user, read together with AreUserScenariosEnabled.
        /// </summary>
        List<UserScenario> UserScenarios { get; }

        Gardalor.RealTimeFrameProviding.RealTimeCameraChannel RealTimeCameraChannel { get; }

        /// <summary>
        /// Event descriptions keyed by Guid.
        /// </summary>
        Dictionary<Guid, EventDescription> EventDescriptions { get; }

        bool IsDuplexSoundMode { get; }

        bool IsRealTimeDisabled { get; }

        bool IsPlaySoundOnlyWhenActive { get; }

        /// <summary>
        /// Required and preferable stream types both steer stream choice; GetVideoFormat below
        /// returns a format per stream type.
        /// </summary>
        StreamTypes RequiredStreamType { get; }

        PreferableStreamTypes PreferableStreamType { get; }

        Config.OutputSoundButtonMode OutputSoundButtonMode { get; }

        string ChannelDescription { get; }

        bool IsProxyEnabled { get; }

        bool IsMotionDetectorEnabled { get; }

        bool IsSoundDetectorEnabled { get; }

        ChannelArchiveModes ArchiveMode { get; }

        /// <summary>
        /// Callback taking an int, set up for client-limit exceptions.
        /// </summary>
        Action<int> ClientLimitExceptionEventHandler { get; }

        bool CanManageRec { get; }

        bool IsPreviewImagesEnabled { get; }

        bool IsUseH264GpuDecoding { get; }

        /// <summary>
        /// Возвращает формат для указанного потока в виде по-умолчанию и подобранный для потока в зависимости от платформы видеокамеры для адаптивного потока
        /// </summary>
        /// <param name="streamType">Тип потока</param>
        /// <returns>Формат, соответствующий запрошенному потоку</returns>
        VideoStreamFormats GetVideoFormat(StreamTypes streamType);

        /// <summary>
        /// Time zone settings, the same provider type archive viewer parameters expose.
        /// </summary>
        ITimeZoneSettingsProvider TimeZoneSettingsProvider { get; }
    }
}
