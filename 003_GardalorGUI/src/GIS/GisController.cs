/*
 * Lists the camera channel ids placed on the GIS plan in the common client config, and relays
 * requests to open a camera on the GIS through the OpenCameraOnGisRequested event. The controller
 * only raises the event, so nothing happens when no handler is attached.
 */
using Gardalor.Gis;
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Config;

namespace Gardalor.GUI.GIS
{
	public class GisController
	{
		#region Constructors: Public

		public GisController( ClientConfigsProvider clientConfigsProvider )
		{
			_clientConfigsProvider = clientConfigsProvider;
		}

		#endregion
		
		#region Fields: Private

		private readonly ClientConfigsProvider _clientConfigsProvider;

		#endregion

		#region Events

		public event Action<Guid> OpenCameraOnGisRequested;

		#endregion

		#region Methods: Public

		public void OpenCameraOnGis( Guid channelId )
		{
			OpenCameraOnGisRequested?.Invoke( channelId );
		}
		
		public List<Guid> GetGisChannelIds()
		{
			// Reads the config again on each call, keeps only CameraObject entries, and returns
			// ids in the order of the plan's Objects.
			return _clientConfigsProvider.CommonConfig
				.GisConfig
				.GisPlan
				.Objects
				.OfType <CameraObject>()
				.Select( ch => ch.ChannelId )
				.ToList();
		}

		#endregion
	}
}
