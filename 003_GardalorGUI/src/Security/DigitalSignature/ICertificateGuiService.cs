/*
 * Shows a certificate by thumbprint or from raw bytes, checks whether one is stored, reads its
 * common name, and selects a thumbprint.
 */
namespace Gardalor.GUI.Security.DigitalSignature
{
	public interface ICertificateGuiService
	{
		void DisplayCertificate(string certificateThumbprint);

		void DisplayCertificate(byte[] certificateRawData);

		bool IsCertificateStored(string certificateThumbprint);

		string GetCertificateCommonName(string certificateThumbprint);

        string SelectCertificateThumbprint();
	}
}
