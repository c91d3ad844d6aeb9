using System;
using System.Windows;

namespace Gardalor.GUI.Doorphone
{
	/// <summary>
	/// Окно журнала домофонных звонков.
	/// Хитрость в том, что DoorphoneWindow должно всегда существовать, но только одно открытое
	/// в принципе допустимо. Поэтому этот класс
	/// - не дает закрыть себя извне, 
	/// - может быть уничтожен
	/// </summary>
	public partial class DoorphoneWindow : IDisposable
	{
		public DoorphoneWindow()
		{
			InitializeComponent();
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{

			if (_disposed)
				return;

			e.Cancel = true;
			Hide();
			base.OnClosing(e);
		}

		private bool _disposed;

		public void Dispose()
		{
			_disposed = true;
			Close();
		}
	}
}
