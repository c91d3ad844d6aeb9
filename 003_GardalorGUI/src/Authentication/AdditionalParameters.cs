/*
 * Optional authentication settings: a flag to load the last auth info, true by default, plus
 * self-diagnostics.
 */
using Gardalor.Diagnostics;

namespace Gardalor.GUI.Authentication
{
	public sealed class AdditionalParameters
	{
		public bool ShouldLoadLastAuthInfo { get; set; }
		public Diagnostics.SelfDiagnostics SelfDiagnostics { get; set; }

		public AdditionalParameters()
		{
			ShouldLoadLastAuthInfo = true;
		}
	}
}
