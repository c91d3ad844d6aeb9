/*
 * A saved search pattern for a moving object. It holds the image of the object, a serialized
 * object index, the source channel, a timestamp and a display caption. The image is stored as
 * compressed bytes and decoded into a BitmapFrame only on demand, and the frame itself is never
 * serialized. ToIndexatorPattern turns the pattern into the form the archive search consumes.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Windows.Media.Imaging;
using Gardalor.Analysis;
using Gardalor.Archiving.InteractiveSearch;

namespace Gardalor.GUI
{
	[Serializable]
	[GardalorSerializable]
	public class MotionObjectPattern
	{
        [OptionalField]
        public PatternSource PatternSource;
		/// <summary>
		/// Each new instance gets a fresh id, including patterns built from another pattern.
		/// </summary>
		[OptionalField]
		public readonly Guid Id = Guid.NewGuid();
		[OptionalField]
		public bool IsStartedCrossCameraPatterns;
		[OptionalField]
		public readonly Guid ChannelId;
		[OptionalField]
		private byte[] data;
		[NonSerialized]
		private BitmapFrame _frame;
		[OptionalField]
		private string additionalInfo = string.Empty;
		[OptionalField]
		private readonly byte[] objectIndex;
		[OptionalField]
		public string ChannelName;
		[OptionalField]
		public DateTime TimeStamp;
		[OptionalField]
		public readonly bool PatternOfObjectType;

		public byte[] CompressedFrame
		{
			get { return data; }
		}

		public BitmapFrame Frame
		{
			get
			{
				// Decoded once and cached; a loaded pattern has no cached frame, so it decodes on
				// first access.
				if (_frame == null && data != null)
				{
					BitmapDecoder decoder;
					var stream = new MemoryStream(data);
					try
					{
						// PNG is tried first because the setter always writes PNG; other data
						// falls back to JPEG, and the stream is rewound because the failed PNG
						// attempt has already read from it.
						decoder = new PngBitmapDecoder(stream, BitmapCreateOptions.None, BitmapCacheOption.None);
					}
					catch (FileFormatException)
					{
						stream.Position = 0;
						decoder = new JpegBitmapDecoder(stream, BitmapCreateOptions.None, BitmapCacheOption.None);
					}
					_frame = decoder.Frames[0];
				}
				return _frame;
			}
			set
			{
				if (value != null)
				{
					// The frame is re-encoded as PNG even if it came from a JPEG.
					var encoder = new PngBitmapEncoder();
					var stream = new MemoryStream();
					encoder.Frames.Add(value);
					encoder.Save(stream);
					data = stream.ToArray();
					_frame = value;
				}
				else
				{
					data = null;
					_frame = null;
				}
			}
		}

		public string AdditionalInfo
		{
			get { return additionalInfo; }
			set { additionalInfo = value; }
		}

		public MotionObjectPattern()
		{
            PatternSource = PatternSource.Other;
			ChannelId = Guid.Empty;
		}

		public MotionObjectPattern(bool patternOfObjectType) : this()
		{
			PatternOfObjectType = patternOfObjectType;
		}

		public MotionObjectPattern(BitmapFrame frame, byte[] objectIndex,
			string channelName, DateTime timestamp, Guid channelGuid) : this()
		{
			Frame = frame;
			this.objectIndex = objectIndex;
			// The caption reads as the archive label, the channel name, then the timestamp in
			// local time as day.month.year hours:minutes:seconds.hundredths, for example the
			// label, then "Gate," and then that time.
			additionalInfo = string.Format("{0} {1}, {2:dd.MM.yyyy HH:mm:ss.ff}",
				Localization.Strings.GUI.ArchiveSearchManyWindow.Archive, channelName, timestamp.ToLocalTime());
			ChannelName = channelName;
			TimeStamp = timestamp;
			ChannelId = channelGuid;
		}

		/// <summary>
		/// Copies the index, channel name, timestamp and channel from the source; the new pattern
		/// gets a new Id, PatternSource Other and default flags.
		/// </summary>
		public MotionObjectPattern(BitmapFrame frame, MotionObjectPattern pattern)
			: this(frame, pattern.objectIndex, pattern.ChannelName, pattern.TimeStamp, pattern.ChannelId)
		{}

		public MotionObjectIndex GetDeserializedIndex()
		{
			return SerializableImageProcessorParams.IndexSerializer.Deserialize(objectIndex);
		}

		public byte[] GetSerializedIndex()
		{
			return objectIndex;
		}

		public IndexatorPattern ToIndexatorPattern()
		{
			// IsDrawnManually is true only for patterns whose source is DrawnByUser.
			return new IndexatorPattern(objectIndex)
				{
					ChannelId = ChannelId,
					IsDrawnManually = PatternSource == PatternSource.DrawnByUser,
					IsStartedCrossCameraPatterns = IsStartedCrossCameraPatterns,
					TimeStamp = TimeStamp
				};
		}
	}
}
