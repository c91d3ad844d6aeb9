/*
 * Sound settings for one channel, starting muted at volume 100.
 */
using System;

namespace Gardalor.GUI
{
	//пороттестсессия
	[Serializable]
	[GardalorSerializable]
    public class SoundPlayerConfig
    {
        public bool IsEnabled;
	    public int Volume = 100;
    }
}
