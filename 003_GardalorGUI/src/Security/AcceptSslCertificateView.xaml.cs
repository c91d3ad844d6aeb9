/*
 * Shows a server's SSL certificate for the user to accept or reject. The View attribute binds this
 * view model to the control above, and the constructor wraps the certificate in an info view model
 * for the dialog to display.
 */
using System.Linq.Expressions;
using System.Windows.Controls;
using GUISDK.GuiEngine;
using Localization;
using Gardalor.Security;

namespace Gardalor.GUI.Security
{
	internal partial class AcceptSslCertificateView : UserControl
	{
		public AcceptSslCertificateView()
		{
			InitializeComponent();
		}
	}

	[View(typeof(AcceptSslCertificateView))]
	internal class AcceptSslCertificateVm : ViewModelWithOkCancelOptions
	{
		public AcceptSslCertificateVm(ServerSslCertificate serverSslCertificate) : base(Strings.GUI.SslCertificate.AcceptCertificateHeader, string.Empty)
		{
			CertificateInfo = new SslCertificateInfoVm(serverSslCertificate);
		}

		public SslCertificateInfoVm CertificateInfo
		{
			get { return NotifyPropertyGet(() => CertificateInfo); }
			set { NotifyPropertySet(() => CertificateInfo, value); }
		}
	}
}
