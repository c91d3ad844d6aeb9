/*
 * Callbacks a report builder uses to run UI work and observe cancellation.
 */
using System;

namespace Gardalor.GUI.Reports
{
	public interface IReportBuildingContext
	{
		void InvokeUiSync(Action action);
		void ThrowIfCancellationRequested();
	}
}
