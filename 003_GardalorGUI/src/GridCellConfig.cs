/*
 * GridCellConfig holds the settings of one grid cell: its mode, channel, channel config, live play
 * parameters and archive play parameters. Live play parameters are never stored as an object.
 * OnSerializing turns them into bytes, and on load they are rebuilt from the legacy PlayParams
 * field, else from those bytes, else as new defaults. The archive viewer init parameters exist
 * only at run time.
 */
using System;
using Gardalor.Util;
using System.Runtime.Serialization;
namespace Gardalor.GUI
{
	//пороттестсессия
    [Serializable]
    [GardalorSerializable]
    public class GridCellConfig
    {
		[OptionalField]
		public GridCellMode Mode;
		[OptionalField]
		public GUIChannelConfig ChannelConfig;
		[OptionalField]
		public Guid ChannelGuid;
		[Obsolete("не используется с 19.12.2014", false), OptionalField]
		public bool ChannelSoundOn;
		[Obsolete("не используется с 19.12.2014", false), OptionalField]
		public int SoundVolume;
        [Obsolete("не используется с 25.03.2014. теперь содержимое хранится в виде байтов", false), OptionalField]
        public RTViewerPlayParameters PlayParams;
	    /// <summary>
	    /// Not serialized itself; it survives saving only through the round trip via
	    /// _serializedPlayParameters.
	    /// </summary>
	    [NonSerialized]
	    [OptionalField]
	    private RTViewerPlayParameters _playParameters;
	    [OptionalField]
	    private byte[] _serializedPlayParameters;
		[OptionalField]
		private ArchiveViewerPlayParams _archivePlayParams = new ArchiveViewerPlayParams();
		/// <summary>
		/// Never persisted, so it is null after loading until something sets it.
		/// </summary>
		[NonSerialized]
		private ArchiveViewerInitParams _archiveViewerInitParams;

		public ArchiveViewerPlayParams ArchivePlayParams
		{
			get { return _archivePlayParams; }
		}

	    public RTViewerPlayParameters PlayParameters
        {
	        get { return _playParameters; }
            set { _playParameters = value; }
	    }

		public ArchiveViewerInitParams ArchiveViewerInitParams
        {
	        get { return _archiveViewerInitParams; }
            set { _archiveViewerInitParams = value; }
	    }

        [OnSerializing]
        private void OnSerializingMethod(StreamingContext context)
        {
            //нельзя было писать его напрямую из-за Conditional Attribute
            if (PlayParameters != null)
            {
                _serializedPlayParameters = PlayParameters.TrySerialize();
            }
			// Ensures every stored cell carries archive parameters, which GetViewersInfo reads
			// without a null check.
			if (_archivePlayParams == null)
			{
				_archivePlayParams = new ArchiveViewerPlayParams();
			}
        }

		[OnDeserialized]
		private void OnDeserializedInit(StreamingContext context)
		{
		    //до того, как стало OptionalField:
			SetDefaultParamsIfNull();
		}

        private void SetDefaultParamsIfNull()
        {
            if (this.ChannelConfig == null)
            {
                ChannelConfig = new GUIChannelConfig();
            }
	        // The legacy field wins. It is moved into _playParameters and cleared, so the next
	        // save writes only the byte form.
	        if (PlayParams != null)
	        {
	            _playParameters = PlayParams;
	            PlayParams = null;
	        }
	        else if (_serializedPlayParameters != null)
	        {
	            // The as cast yields null when the result is not RTViewerPlayParameters, and the
	            // default below then applies.
	            _playParameters = _serializedPlayParameters.TryDeserialize() as RTViewerPlayParameters;
	        }
	        if (_playParameters == null)
			{
				_playParameters = new RTViewerPlayParameters();
			}
			if (_archivePlayParams == null)
			{
				_archivePlayParams = new ArchiveViewerPlayParams();
			}
        }

        /// <summary>
        /// New cells start with every part non-null; after loading, SetDefaultParamsIfNull gives
        /// the same guarantee.
        /// </summary>
        public GridCellConfig()
        {
            ChannelConfig = new GUIChannelConfig();
			_playParameters = new RTViewerPlayParameters();
        }
    }
}
