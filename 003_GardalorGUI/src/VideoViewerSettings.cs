using System.Collections.Generic;

using Gardalor.Common;
using Gardalor.Config;

namespace Gardalor.GUI
{
	public class VideoViewerSettings
	{
		public List<MenuAction> MenuActions;
		public ChannelDisplayModes DisplayMode;
		public bool UseContextMenu;
		public bool ShowPlugins;

		public bool ZoomEnabled;
		public bool HoverSelectionIsEnabled;
		/// <summary>
		/// Отключает меню при клике по кнопке настроек съемки (шестеренка).
		/// В случае constantedit = false — часть функционала просмотра архивов.
		/// </summary>
		public bool IsAdditionalContextMenuDisabled;
		public bool ShowSpecialOptionButton;

		public VideoViewerSettings()
		{
			DisplayMode       = ChannelDisplayModes.PlayImage;
			MenuActions       = new List<MenuAction>();
			UseContextMenu    = false;
			ShowPlugins       = false;
			ZoomEnabled       = false;
			HoverSelectionIsEnabled = false;
			IsAdditionalContextMenuDisabled = false;
			ShowSpecialOptionButton = false;
		}
	}
}
