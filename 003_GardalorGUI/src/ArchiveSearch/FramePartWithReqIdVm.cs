/*
 * Wraps one archive search hit for display. It copies the channel name, converts the link
 * timestamp to local time, resolves the motion-object index and its class, and asks the visualiser
 * for the object's colours. Construction stops early when the link is missing or no index is
 * found. RepImage and SerialNumber raise change notifications.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Gardalor.Analysis;
using Gardalor.Archiving;
using Gardalor.Config;
using GUISDK.Helpers;

namespace Gardalor.GUI.ArchiveSearch
{
   /// <summary>
   /// Представляет класс, который выступает прослойкой для данных, что будут использоваться непосредственно для
   /// отображения на экране (здесь - найденный результат поиска по архиву).
   /// </summary>
	public class FramePartWithReqIdVm : BaseViewModel, IDisposable
   {
		#region .ctor

		public FramePartWithReqIdVm(FramePartWithReqId framePart, SecChannel channel, IIndexVisualiser indexVisualiser)
		{
			FramePart = framePart;
			ChannelName = channel?.Name ?? string.Empty;

			// With no link, all link-derived properties keep their defaults, including
			// LocalTimestamp and ObjectClass.
			if (FramePart?.Link == null)
			{
				return;
			}

			LocalTimestamp = FramePart.Link.timestmp.ToLocalTime();

			Index = IndexProvider.GetInstance().GetIndex(FramePart.Link.index);
         // Skip links are Prohibited whatever the index says; otherwise a missing index gives
         // Unknown.
         if (framePart.Link.FramePartLinkType == FramePartLinkType.Skip)
         {
            ObjectClass = PossibleClasses.Prohibited;
         }
         else
         {
            ObjectClass = Index?.GetObjectClass() ?? PossibleClasses.Unknown;
         }

			// Colours need an index, so without one ObjectColors stays null and ColorDistance
			// zero.
			if (Index == null)
			{
				return;
			}

			var objectColors = indexVisualiser.GetObjectColors(Index, FramePart.Link.ColorDistance);
			ObjectColors = objectColors.OtherColors.Select(
				oc => Color.FromRgb(oc.R, oc.G, oc.B)
			).ToList();
			IsClassified = objectColors.IsClassified;
			ColorDistance = objectColors.ColorDistance;
		} // .ctor

		public bool IsDebug => false;

      #endregion // .ctor

      #region Public properties

      public FramePartWithReqId FramePart { get; private set; }
		public MotionObjectIndex Index { get; }
		public PossibleClasses ObjectClass { get; }
      public DateTime LocalTimestamp { get; }
		public string ChannelName { get; }
		public List<Color> ObjectColors { get; }
		public bool IsClassified { get; }
		public double ColorDistance { get; }

		public ImageSource RepImage
		{
			get => NotifyPropertyGet(() => RepImage);
			set => NotifyPropertySet(() => RepImage, value);
		}

      public int SerialNumber
      {
         get => NotifyPropertyGet(() => SerialNumber);
         set => NotifyPropertySet(() => SerialNumber, value);
      }
		#endregion Public properties

		public void Dispose()
		{
			// SearchResultVm calls this when it removes or clears entries.
			FramePart?.Dispose();
		}
	} // class FramePartWithReqIdVm
}
