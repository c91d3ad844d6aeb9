/*
 * Signing and verification service. Sign takes one path or a list of paths, with an export-utility
 * flag that defaults to false. Verification works from a data file, a signature file, or both, and
 * returns signature info; the select methods return a string.
 */
using System.Collections.Generic;

namespace Gardalor.GUI.Security.DigitalSignature
{
	public interface IDigitalSignatureService : IService
	{
		void Sign(string dataFilePath, bool needExportUtility = false);
		void Sign(List<string> dataFilesPaths, bool needExportUtility = false);

		DigitalSignatureInfo VerifyDataFile(string dataFilePath);

		DigitalSignatureInfo VerifySignatureFile(string signatureFilePath);

		DigitalSignatureInfo Verify(string signatureFilePath, string dataFilePath);

		string SelectSignatureFile();

		string SelectDataFile();

		bool IsSigningEnabled { get; }
		string DigitalSignatureFileExtension { get; }
	}
}
