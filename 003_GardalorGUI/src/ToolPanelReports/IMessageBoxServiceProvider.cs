/*
 * Minimal interface for showing an informational message string to the user.
 */
using System;
using System.Windows;

namespace Gardalor.GUI.ToolPanelReports
{
	internal interface IMessageBoxServiceProvider
	{
		void ShowInfo(String message);
	}
}
