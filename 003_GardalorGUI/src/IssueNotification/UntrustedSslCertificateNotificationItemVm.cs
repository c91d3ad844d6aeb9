using System;
using System.Windows.Input;
using Gardalor.SelfDiagnostics.Issues;
using Gardalor.GUI.SelfDiagnostics.Models;

namespace Gardalor.GUI.IssueNotification
{
	/// <summary>
	/// Вьюмодель, представляющая сообщение о том, что найден не доверенный ssl сертификат
	/// </summary>		
	internal class UntrustedSslCertificateNotificationItemVm : ClosableNotificationItemVm
	{
		#region Constuctor

		/// <summary>
		/// Конструктор
		/// </summary>
		public UntrustedSslCertificateNotificationItemVm(NotificationDescription description) : 
			base(IssueCode.UntrustedSslCertificate, description)
		{
			OpenUntrustedSslCertificateNotificationCommand = new RelayCommand(OpenUntrustedSslCertificateNotification);
		}

		#endregion

		#region Events

		/// <summary>
		/// Происходит при открытии управляющего сообщения
		/// </summary>	
		public event Action<UntrustedSslCertificateNotificationItemVm> UntrustedSslCertificateNotificationOpened;

		#endregion

		#region Commands

		/// <summary>
		/// Команда открвтия вкладки с сертификатом
		/// </summary>		
		public ICommand OpenUntrustedSslCertificateNotificationCommand { get; }

		#endregion

		#region Private methods

		private void OpenUntrustedSslCertificateNotification(object o)
		{
			UntrustedSslCertificateNotificationOpened?.Invoke(this);
		}

		#endregion
	}
}
