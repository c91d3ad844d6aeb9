using System;
using System.Windows.Input;
using GUISDK.Helpers;

namespace Gardalor.GUI.Doorphone.ViewModels
{
    /// <summary>
    /// Всплывающее окно входящего звонка домофона: ответить или отклонить.
    /// </summary>
    internal class DoorphoneRingingVm : BaseViewModel
    {
        private ICommand _acceptCommand;
        private ICommand _closeCommand;

        public event Action CallAccepted;

        public event Action Closed;

        public bool NeedClose
        {
            get { return NotifyPropertyGet(() => NeedClose); }
            set { NotifyPropertySet(() => NeedClose, value); }
        }

        public ICommand AcceptCommand => _acceptCommand ?? (_acceptCommand = new RelayCommand(o =>
        {
            NeedClose = true;
            CallAccepted?.Invoke();
        }));

        public ICommand CloseCommand => _closeCommand ?? (_closeCommand = new RelayCommand(o =>
        {
            NeedClose = true;
            Closed?.Invoke();
        }));
    }
}
