/*
 * Window that closes itself once its DoorphoneRingingVm data context sets NeedClose to true. It
 * follows data context changes so only the current view model's PropertyChanged is handled, and
 * drops that subscription when the window closes.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Gardalor.GUI.Doorphone.ViewModels;

namespace Gardalor.GUI.Doorphone.Views
{
    public partial class DoorphoneRingingView : Window
    {
        public DoorphoneRingingView()
        {
            InitializeComponent();
            DataContextChanged += OnDataContextChanged;
        }

        protected override void OnClosed(EventArgs e)
        {
            if (DataContext is DoorphoneRingingVm viewModel)
                viewModel.PropertyChanged -= OnViewModelPropertyChanged;
            base.OnClosed(e);
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Unsubscribing the replaced model keeps it from closing this window later.
            if (e.OldValue is DoorphoneRingingVm oldViewModel)
                oldViewModel.PropertyChanged -= OnViewModelPropertyChanged;
            if (e.NewValue is DoorphoneRingingVm newViewModel)
                newViewModel.PropertyChanged += OnViewModelPropertyChanged;
        }

        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Close is queued on the window's dispatcher, so it runs on the UI thread after the
            // notification returns.
            if (e.PropertyName == nameof(DoorphoneRingingVm.NeedClose) && ((DoorphoneRingingVm)sender).NeedClose)
                Dispatcher.BeginInvoke(new Action(Close));
        }
    }
}
