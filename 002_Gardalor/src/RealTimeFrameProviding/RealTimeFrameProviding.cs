/*
 * Declares contracts for device video access: factory delegates build live, archive, I/O and PTZ
 * controllers from connection parameters, and receiver interfaces deliver frames and events
 * through C# events for each stream type that is started.
 */
namespace Gardalor.RealTimeFrameProviding
{
    #region using
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    #endregion // using
	/// <summary>
	/// Flags makes the codecs combinable as bits, so G711 | G726 has the value 3, and None (0)
	/// means no codec.
	/// </summary>
	[Flags]
	public enum OutputSoundCodec
	{
		None = 0, 
		G711 = 0x1,
		G726 = 0x2,
	}

    /// <summary>
    /// The live receiver factory also takes per-substream parameters, while the archive, I/O and
    /// PTZ factories need only the connection.
    /// </summary>
    public delegate IRealTimeFrameReceiver GetRTFRDelegate(ConnectionParameters conParameters, SubStreamParameters[] subParameters);
    public delegate IDeviceArchiveFrameReceiver GetAFRDelegate(ConnectionParameters conParameters);
    public delegate IIOController GetIOControllerDelegate(ConnectionParameters parameters);
    public delegate IPtzController GetPtzControllerDelegate(ConnectionParameters parameters);

    /// <summary>
    /// Receives the requested range back together with the found fragments as start and end pairs.
    /// </summary>
    public delegate void AsyncGetFragmentsResult(DateTime startTime, DateTime endTime, List<Tuple<DateTime, DateTime>> fragments);

    /// <summary>
    /// Handle returned by BeginGetFragments for the pending request.
    /// </summary>
    public interface IAsyncGetFragmentsResult
    {
        void Abort();
    }

    public interface IRealTimeFrameReceiver
    {
        event NewRawFrameEventHandler NewRawFrame;
        event NewRawEventHandler NewEvent;
        event EventHandler NewLogRecord;

        bool IsWritingConnectionLog { get; set; }
        string ConnectionLog { get; }

        bool IsStreamActive(ChannelStreamTypes streamType);
        void StartStream(ChannelStreamTypes streamType);
        void StopStream(ChannelStreamTypes streamType);

        void SendSound(RawSoundFrame frame);

        void Release();
    }

    public interface IDeviceArchiveFrameReceiver
    {
        event NewRawFrameEventHandler NewRawArchiveFrame;
        event NewRawEventHandler NewEvent;

        /// <summary>
        /// The result arrives later through resultCallback rather than as a return value.
        /// </summary>
        IAsyncGetFragmentsResult BeginGetFragments(DateTime startTime, DateTime endTime, AsyncGetFragmentsResult resultCallback);

        bool IsStreamActive(ChannelStreamTypes streamType);

        void StartStream(ChannelStreamTypes streamType, DateTime? startTime, bool? forward, double speed);    // null-значения - из кеша
        void StopStream(ChannelStreamTypes streamType);

        void Release();
    }

}
