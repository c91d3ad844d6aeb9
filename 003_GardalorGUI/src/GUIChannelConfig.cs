/*
 * Per-channel viewer settings kept in a cell config: sound player settings and nullable display
 * modes, where null means the value was never set.
 */
using System;
using System.Runtime.Serialization;
using Gardalor.Config;

namespace Gardalor.GUI
{
	//пороттестсессия
	[Serializable]
	[GardalorSerializable]
	public class GUIChannelConfig
	{
		[Obsolete("Не используется от 21.05.2014, перенесено в RTVideoViwerPlayParameters", false)]
        public bool ShowMDRects;

        public SoundPlayerConfig SoundPlayer = new SoundPlayerConfig();

		[OptionalField]
		public ChannelDisplayModes? displayModes;

		public GUIChannelConfig()
		{
		}
	}
}
