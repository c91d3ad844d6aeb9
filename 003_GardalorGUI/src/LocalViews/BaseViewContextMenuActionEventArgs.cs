/*
 * Event data naming a context-menu action and the id of the view it was chosen on.
 */
using System;
using GUISDK;

namespace Gardalor.GUI.LocalViews
{
	public class BaseViewContextMenuActionEventArgs : EventArgs
	{
		public BaseViewContextMenuActionEventArgs(ContextMenuAction action, Guid viewId)
		{
			Action = action;
			ViewId = viewId;
		}

		public ContextMenuAction Action { get; }

		public Guid ViewId { get; }
	}
}
