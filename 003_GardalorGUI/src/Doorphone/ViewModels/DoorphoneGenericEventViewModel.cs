/*
 * Exposes a lazily created remove command: invoked with the owning DoorphoneLogViewModel as
 * parameter, it makes this event the log's selection and removes it.
 */
using System.Windows.Input;
using GUISDK.Helpers;

namespace Gardalor.GUI.Doorphone.ViewModels
{
    internal class DoorphoneGenericEventViewModel : BaseViewModel
    {
        private ICommand _removeCommand;

        public ICommand RemoveCommand => _removeCommand ?? (_removeCommand = new RelayCommand(RemoveCommandClick));

        private void RemoveCommandClick(object o)
        {
            // Any other parameter, including null, does nothing.
            if (!(o is DoorphoneLogViewModel model))
                return;

            model.SelectedEvent = this as DoorphoneCallViewModel;
            model.RemoveSelectedEventViewModel();
        }
    }
}
