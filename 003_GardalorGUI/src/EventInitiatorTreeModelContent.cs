/*
 * Tree node content holding an event initiator type; the empty constructor sets nothing, so it
 * keeps its default until assigned.
 */
using Gardalor.RealTimeFrameProviding;
using GUISDK;

namespace Gardalor.GUI
{
	public class EventInitiatorTreeModelContent : TreeViewModelContent
    {
		#region Properties

		public EventInitiatorTreeModelContent()
		{
		}

		public EventInitiatorTypes EventInitiatorType { get; set; }

        #endregion
	}
}
