/*
 * Holds everything persisted for one operator session: system identity, server address, user,
 * window placement, grid layouts and motion search patterns. Fields are plain storage behind
 * pass-through properties. After loading, OnDeserialized fills in values that older saved data
 * lacked. The caller then runs ValidateAndRepair, which rebuilds every cell config as a copy,
 * moves the old channel-per-place layout into per-cell configs, drops retired sections and exports
 * guard channels to a separate file. The migration needs guiChannelsConfigs, so it must run before
 * the steps that null that field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Gardalor.Analysis;
using Gardalor.Archiving.InteractiveSearch;
using Gardalor.Config;
using Gardalor.Util;

namespace Gardalor.GUI
{
	//пороттестсессия
	[Serializable]
	[GardalorSerializable]
	public class Session
	{
		/// <summary>
		/// Serialization here works on fields, so these field names are what is stored; renaming
		/// one affects sessions that were already saved.
		/// </summary>
		private Guid systemId;
		private string systemName;
		private string serverUrl;
		private int serverPort;
		private string user;

		private GridConfig grid1Config = new GridConfig();

        /// <summary>
        /// The fields marked obsolete below are still declared so the stored shape is kept; only
        /// guiChannelsConfigs and guardChannels are still read, and only in ValidateAndRepair.
        /// </summary>
        [Obsolete("Не используется от 06.06.2016, оставлен, чтобы не сломать сериализацию", false)]
        private InterceptConfig interceptConfig = new InterceptConfig();
        [Obsolete("Не используется от 10.06.2014, оставлен, чтобы не сломать сериализацию", false)]
        private GridConfig grid2Config;
		[Obsolete("Не используется от 22.11.2011", false)]
		private Dictionary<Guid, SoundPlayerConfig> soundPlayersConfigs = new Dictionary<Guid, SoundPlayerConfig>();
		[Obsolete("Не используется от 12.2014")]
		private List<Guid> guardChannels;
		[OptionalField]
		[Obsolete("Не используется от 22.12.2014")]
		private Dictionary<Guid, GUIChannelConfig> guiChannelsConfigs;
		[OptionalField]
		private MotionObjectsSearchConfig motionObjectsSearchConfig = new MotionObjectsSearchConfig();
		public Guid LastActiveMapsSwitcher = Guid.Empty;
		private bool isClientCrushed;
		[OptionalField]
		private bool _isExternalUser;

		#region Окно
		private double windowLeftPos;
		private double windowTopPos;
		private double windowWidth;
		private double windowHeight;
		[OptionalField]
		private bool windowMaximized;
		#endregion

		/// <summary>
		/// These are nullable so that a value missing from older data comes back as null, which
		/// OnDeserialized then turns into true.
		/// </summary>
		[OptionalField]
		private bool? _needAskAboutDisablingHardwareAcceleration = true;
		[OptionalField]
		private bool? _needAskAboutUpdatingVideoCardDriver = true;
		[OptionalField]
		private bool? _needAskAboutEnablingHardwareAcceleration = true;


		public Guid SystemId
		{
			get { return systemId; }
			set { systemId = value; }
		}

		public string SystemName
		{
			get { return systemName; }
			set { systemName = value; }
		}

		/// <summary>
		/// Backed by the serverUrl field, which is the name that is stored.
		/// </summary>
		public string ServerIp
		{
			get { return serverUrl; }
			set { serverUrl = value; }
		}

		public int ServerPort
		{
			get { return serverPort; }
			set { serverPort = value; }
		}

		public string User
		{
			get { return user; }
			set { user = value; }
		}

		public GridConfig GridConfig
		{
			get { return grid1Config; }
			set { grid1Config = value; }
		}

		[Obsolete("Не используется от 22.11.2011", false)]
		public Dictionary<Guid, SoundPlayerConfig> SoundPlayersConfigs
		{
			get { return soundPlayersConfigs; }
            set { soundPlayersConfigs = value; }
		}

		/// <summary>
		/// Read-only, and null once ValidateAndRepair has run.
		/// </summary>
		public Dictionary<Guid, GUIChannelConfig> GuiChannelsConfigs
		{
			get { return guiChannelsConfigs; }
		}

		public MotionObjectsSearchConfig MotionObjectsSearchConfig
		{
            get { return motionObjectsSearchConfig; }
			set { motionObjectsSearchConfig = value; }
		}

		public bool IsClientCrushed
		{
			get { return isClientCrushed; }
			set { isClientCrushed = value; }
		}

		public bool IsExternalUser
		{
			get { return _isExternalUser; }
			set { _isExternalUser = value; }
		}

		public double WindowLeftPos
		{
			get { return windowLeftPos; }
			set { windowLeftPos = value; }
		}

		public double WindowTopPos
		{
			get { return windowTopPos; }
			set { windowTopPos = value; }
		}

		public double WindowWidth
		{
			get { return windowWidth; }
			set { windowWidth = value; }
		}

		public double WindowHeight
		{
			get { return windowHeight; }
			set { windowHeight = value; }
		}

		public bool WindowMaximized
		{
			get { return windowMaximized; }
			set { windowMaximized = value; }
		}

		public bool? NeedAskAboutDisablingHardwareAcceleration
		{
			get { return _needAskAboutDisablingHardwareAcceleration; }
			set { _needAskAboutDisablingHardwareAcceleration = value; }
		}

		public bool? NeedAskAboutUpdatingVideoCardDriver
		{
			get { return _needAskAboutUpdatingVideoCardDriver; }
			set { _needAskAboutUpdatingVideoCardDriver = value; }
		}

		public bool? NeedAskAboutEnablingHardwareAcceleration
		{
			get { return _needAskAboutEnablingHardwareAcceleration; }
			set { _needAskAboutEnablingHardwareAcceleration = value; }
		}

		/// <summary>
		/// Only the id and name are taken from commonConfig, so it must not be null; every other
		/// setting starts at its field default.
		/// </summary>
		public Session(CommonConfig commonConfig)
		{
			systemId = commonConfig.Id;
			systemName = commonConfig.Name;
		}

		[OnDeserialized]
		private void OnDeserializedMethod(StreamingContext context)
		{
			if (guiChannelsConfigs == null)
			{
				guiChannelsConfigs = new Dictionary<Guid, GUIChannelConfig>();
			}
			if (motionObjectsSearchConfig == null)
			{
				motionObjectsSearchConfig = new MotionObjectsSearchConfig();
			}
			if (_needAskAboutDisablingHardwareAcceleration == null)
			{
				_needAskAboutDisablingHardwareAcceleration = true;
			}
			if (_needAskAboutUpdatingVideoCardDriver == null)
			{
				_needAskAboutUpdatingVideoCardDriver = true;
			}
			if (_needAskAboutEnablingHardwareAcceleration == null)
			{
				_needAskAboutEnablingHardwareAcceleration = true;
			}
		}

		public void ValidateAndRepair(LocalConfig localConfig, User currentUser, string guardConfigFilePath)
		{
			// GetCellConfigs creates an empty map for any grid type that has none, so after this
			// loop every sorted grid type has an entry.
			foreach (var gridType in GridTypesHelper.SortedGridTypes)
			{
				var gridCellConfigs = GridConfig.GetCellConfigs(gridType);
				// The keys are copied with ToList because assigning into the dictionary while
				// enumerating its Keys would invalidate the enumerator.
				foreach (var viewNumber in gridCellConfigs.Keys.ToList())
				{
					gridCellConfigs[viewNumber] = gridCellConfigs[viewNumber].ToRealCopy();
				}
			}
			// Migrates the old layout. For example, if place 3 of a grid maps to channel X, place
			// 3 has no cell config, and guiChannelsConfigs holds X, a cell with X and its config
			// is added; a place whose channel has no stored config is dropped.
			if (GridConfig.GridsChannels != null)
			{
				foreach (var gridChannels in GridConfig.GridsChannels)
				{
					var gridCellConfigs = GridConfig.GetCellConfigs(gridChannels.Key);
					foreach (var placeChannel in gridChannels.Value)
					{
						var place = placeChannel.Key;
						if (!gridCellConfigs.ContainsKey(place))
						{
							if (guiChannelsConfigs != null)
							{
								var id = placeChannel.Value;
								GUIChannelConfig guiChannelConfig;
								if (guiChannelsConfigs.TryGetValue(id, out guiChannelConfig))
								{
									var cellConfig = new GridCellConfig()
									{
										ChannelGuid = id,
										ChannelConfig = guiChannelConfig,
									};
									gridCellConfigs.Add(place, cellConfig);
								}
							}
						}
					}
				}
				// Nulled so the migration runs only once and the old map is not written back.
				GridConfig.GridsChannels = null;
			}

            #region Отказались от ПУ $2043
			try
			{
				// The retired sound and channel configs are cleared only when a local config is
				// supplied.
				if (localConfig != null)
				{
					soundPlayersConfigs = null;
					guiChannelsConfigs = null;
				}
			}
			catch (Exception ex)
			{
				ex.LogToFile();
			}
            #endregion

            #region Отказались от видеоохраны $2978
			try
			{
				// Guard channels are exported only if the target file does not exist yet, so an
				// earlier export is never overwritten; a write failure is logged and does not stop
				// the repair.
				if (localConfig != null && guardChannels != null && guardChannels.Any() && !guardConfigFilePath.FileExists() )
				{
					try
					{
						using (System.IO.MemoryStream fileStream = new System.IO.MemoryStream())
						{
							FormatterTraficStrict.Serialize(fileStream, guardChannels);
							guardConfigFilePath.Write(fileStream.ToArray());
						}
					}
					catch (Exception ex)
					{
						ex.LogToFile("Failed to save a list of alarm chambers (0).");
					}
				}
				// Cleared even when the export was skipped or failed.
				guardChannels = null;
			}
			catch (Exception ex)
			{
				ex.LogToFile("Error Powered session: Setting up security cameras.");
			}
            #endregion

            // Unconditional, so GuiChannelsConfigs is null after this call even when localConfig
            // was null.
            guiChannelsConfigs = null; 
		}
	}
}
