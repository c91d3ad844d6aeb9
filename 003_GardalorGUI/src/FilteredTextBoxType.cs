/*
 * Names the character categories a filtered text box can use, ending with Any.
 */
namespace Gardalor.GUI
{
	public enum FilteredTextBoxType
	{
		Digits,

		Letters,

		Punctuation,

		Symbol,

		Number,

		Any
	}
}
