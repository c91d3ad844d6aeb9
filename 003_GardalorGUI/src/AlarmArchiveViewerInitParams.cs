using Gardalor;
using Gardalor.GUI;

namespace Gardalor.GUI
{
	using global::Gardalor;

	using global::Gardalor.GUI;
	using global::Gardalor.GUI.LocalViews;
	using global::Localization.Strings.GUI.ArchiveViewer;

	internal class AlarmArchiveViewerInitParams : ArchiveViewerInitParams
	{
	    public AlarmArchiveViewerInitParams(ITimeZoneSettingsProvider timeZoneSettingsProvider) : base(timeZoneSettingsProvider)
		{
			var viewerTitleParameters = new ViewerTitleParameters();
			viewerTitleParameters.SetInfoType(ViewerTitleInfoType.AlarmInfo);
			ViewerTitleParameters = viewerTitleParameters;
		}

		public override IViewerTitleParameters ViewerTitleParameters { get; }
	}
}
