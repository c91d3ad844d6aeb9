/*
 * Event arguments carrying only a plan id, fixed at construction.
 */
namespace Gardalor.GUI.PlansViewer
{
	using System;

	public class ShowTrackArgs : EventArgs
	{
		private readonly Guid _planid;

		public Guid PlanId
		{
			get { return _planid; }
		}

		public ShowTrackArgs(Guid planid)
		{
			_planid = planid;
		}
	}
}
