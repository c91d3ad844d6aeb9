/*
 * Supplies archive viewer start-up parameters whose title shows alarm information; the title
 * parameters are built once in the constructor and exposed through a get-only override.
 */
using Gardalor;
using Gardalor.GUI;

namespace Gardalor.GUI
{
	using global::Gardalor;

	using global::Gardalor.GUI;
	using global::Gardalor.GUI.LocalViews;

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
