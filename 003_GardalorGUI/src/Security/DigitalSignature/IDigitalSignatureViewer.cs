/*
 * Views signature info, a signature file given by its path, or nothing given.
 */
namespace Gardalor.GUI.Security.DigitalSignature
{
	public interface IDigitalSignatureViewer
	{
		void View(DigitalSignatureInfo signatureInfo);
		void View(string signatureFilePath);
		void View();
	}
}
