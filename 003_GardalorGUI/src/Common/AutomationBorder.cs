/*
 * A Border whose automation peer reports the caller-chosen control type and name instead of the
 * defaults.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using GUISDK;

namespace Gardalor.GUI.Common
{
	public class AutomationBorder : Border
	{
		public AutomationControlType AutomationType;
		public string AutomationName = string.Empty;

		/// <summary>
		/// The fields are read only when the peer is built, so assign them before automation
		/// clients query this element.
		/// </summary>
		protected override AutomationPeer OnCreateAutomationPeer()
		{
			return new CustomAutomationPeer(this, AutomationType, AutomationName);
		}
	}
}
