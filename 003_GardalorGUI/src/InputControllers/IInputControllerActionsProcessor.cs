/*
 * Contract for a handler that receives lists of activated actions as event-style callbacks.
 */
using Gardalor.GUI.InputControllers;
using System.Collections.Generic;

namespace Gardalor.GUI.InputControllers
{
	public interface IInputControllerActionsProcessor
	{
		void OnInputControllerActions(object sender, EventArg<List<ActivatedAction>> arg);
	}
}
