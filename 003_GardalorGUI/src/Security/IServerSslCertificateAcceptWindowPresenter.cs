/*
 * Shows a dialog to accept a server SSL certificate for a URL and returns a bool.
 */
namespace Gardalor.GUI.Security
{
	public interface IServerSslCertificateAcceptWindowPresenter
	{
		bool ShowServerSslCertificateAcceptDialog(string serverUrl);
	}
}
