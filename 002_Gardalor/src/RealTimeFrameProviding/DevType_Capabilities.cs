using System;

namespace Gardalor.RealTimeFrameProviding {
    /// <summary>
    /// Общие возможности типа устройства.
    /// </summary>
    [Flags]
    public enum DevType_Capabilities : ulong {
        /// <summary>
        /// Устройство поддерживает подключение только отдельных камер.
        /// </summary>
        SupportsCameras = 0x00000001,

        /// <summary>
        /// Устройство поддерживает подключение и отдельных камер, и сетевых видеорегисторов.
        /// </summary>
        SupportsCamerasAndServers = 0x00000002,

        /// <summary>
        /// Устройство поддерживает альтернативную видеотрансляцию.
        /// </summary>
        SupportsAlternativeVideoStream = 0x00000004,

        /// <summary>
        /// Параметры устройства не зависят от его формата трансляции (PAL/NTSC).
        /// </summary>
        DeviceParametersFormatIndependent = 0x00000008,

        /// <summary>
        /// Устройство поддерживает архивную видеотрансляцию.
        /// </summary>
        DeviceSupportsArchive = 0x00000010,

        /// <summary>
        /// Устройство поддерживает проигрывание архива в обратном направлении (от конца к началу).
        /// </summary>
        DeviceSupportsBackwardDirectionInArchive = 0x00000020,

        /// <summary>
        /// Устройство является видеорегистратором.
        /// </summary>
        DeviceIsDvr = 0x00000040,

        /// <summary>
        /// Нумерация каналов начинается не с нуля, а с единицы.
        /// </summary>
        ServerStartChannelFromOne = 0x00000080,

        /// <summary>
        /// Параметры устройства ограничены его поддерживаемыми значениями.
        /// </summary>
        GettingCapabilitiesSupports = 0x00000100,

        /// <summary>
        /// Устрйоство поддерживает работу с информацией от SD-карт (добавленных непосредственно к устройству)
        /// </summary>
        SupportsSDCards = 0x00000800,

        /// <summary>
        /// Устрйоство поддерживает работу с панорамными камерами.
        /// </summary>
        SupportsPanoramicCameras = 0x00001000,

        /// <summary>
        /// Устройство с поворотным механизмом.
        /// </summary>
        SupportsPtz = 0x00002000,

        /// <summary>
        /// Устройство с цифровыми выходами.
        /// </summary>
        SupportsDigitalOutputs = 0x00004000,

        /// <summary>
        /// Устройство имеет функции регулировкии параметров стеклоомывателей.
        /// </summary>
        SupportsWasherAdjusting = 0x00008000,

        /// <summary>
        /// Устройству требуются внешние сетевые порты.
        /// </summary>
        ExternalNetworkPortsRequired = 0x00010000,

        Doorphone = 0x00020000
    }
}
