/*
 * Contract that judges whether a list of strings is valid for a given culture.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Gardalor.GUI.LanguageChecker
{
	public interface ITranslationDataValidator
	{
		bool IsTranslationDataValid(List<string> inspectedStrings, CultureInfo language);
	}
}
