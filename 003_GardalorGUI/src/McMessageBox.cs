/*
 * Message box enums for the box kind, single buttons and button sets; each single button carries a
 * Description key string.
 */
using System.ComponentModel;

namespace Gardalor.GUI
{
	public enum MessageBoxType
	{
		Info,
		Warning,
		Question,
		Error,
		Success
	}

	public enum MessageBoxButtonType
	{
		[Description("GUI.McMessageBox.OKButton")]
		OK,

		[Description("GUI.McMessageBox.CancelButton")]
		Cancel,

		[Description("GUI.McMessageBox.YesButton")]
		Yes,

		[Description("GUI.McMessageBox.NoButton")]
		No
	}

	public enum McMessageBoxButton
	{
		OK,
		/// <summary>
		/// Ok is an alias of OK, so both have value 0 and compare equal.
		/// </summary>
		Ok = OK,
		OkCancel,
		YesNo
	}
}
