/*
 * Archive viewer settings for the tracking view, built in the constructor. The title shows the
 * camera name with a 23-point caption font. Sound, screenshots, printing and every export option
 * are switched off, while the archive itself stays available.
 */
namespace Gardalor.GUI.CrossCameraTracking.TrackingView
{
	internal class TrackingViewArchiveViewerInitParams : ArchiveViewerInitParams
	{
		public TrackingViewArchiveViewerInitParams()
		{
			ViewerTitleParameters viewerTitleParameters = new ViewerTitleParameters
			{
				CaptionParameters = new Config.ViewerCaptionParameters
				{
					CaptionFontSize = 23
				}
			};
			viewerTitleParameters.AddTitleType(ViewerTitleInfoType.CameraName);
			ViewerTitleParameters = viewerTitleParameters;
		}

		/// <summary>
		/// Get-only and sealed, so the instance built in the constructor cannot be replaced later
		/// or by a subclass.
		/// </summary>
		public sealed override IViewerTitleParameters ViewerTitleParameters { get; }

		public override bool IsSoundReceivingEnabled
		{
			get { return false; }
		}

		/// <summary>
		/// Unlike the other flags here, returning false keeps archive access on rather than turning
		/// a feature off.
		/// </summary>
		public override bool IsArchiveDisabled
		{
			get { return false; }
		}

		public override bool ArchiveExportAvailable
		{
			get { return false; }
		}

		public override bool IsScreenshotEnable
		{
			get { return false; }
		}

		public override bool IsPrintEnable
		{
			get { return false; }
		}

		public override bool IsArchiveExportButtonAvailable
		{
			get { return false; }
		}
	}
}
