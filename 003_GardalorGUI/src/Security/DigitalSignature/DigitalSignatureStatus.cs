/*
 * Outcomes of a digital signature check: data file not found, valid, invalid hash, untrusted
 * certificate, or corrupted signature. Every member except Undefined has a Description attribute
 * holding a dotted key.
 */
using System.ComponentModel;

namespace Gardalor.GUI.Security.DigitalSignature
{
	public enum DigitalSignatureStatus
	{
		Undefined,
		[Description("Common.DigitalSignature.FileSignatureStatus.DataFileNotFound")] DataFileNotFound,
		[Description("Common.DigitalSignature.FileSignatureStatus.Valid")] Valid,
		[Description("Common.DigitalSignature.FileSignatureStatus.InvalidHash")] InvalidHash,
		[Description("Common.DigitalSignature.FileSignatureStatus.UntrustedCertificate")] UntrustedCertificate,
		[Description("Common.DigitalSignature.FileSignatureStatus.CorruptedSignature")] CorruptedSignature
	}
}
