/*
 * Base view-model for an entry in the views list: it turns clicks, double-clicks and context-menu
 * picks into events for its owner, and tracks the entry's name, pinned state and whether its menu
 * is open. Subclasses assign Id through the protected setter; it starts as Guid.Empty.
 */
using System;
using System.Windows.Input;
using GUISDK;
using GUISDK.Helpers;

namespace Gardalor.GUI.LocalViews
{
    public class BaseViewVm : BaseViewModel
    {
        public BaseViewVm()
        {
            Id = Guid.Empty;
            OpenContextMenuCommand = new RelayCommand(OpenContextMenu);
            ContextMenuCommand = new RelayCommand(ContextMenuActionExecute);
            DoubleClickCommand = new RelayCommand(OnDoubleClickCommand);
            ClickCommand = new RelayCommand(OnClickCommand);
        }

        public event Action<BaseViewContextMenuActionEventArgs> ContextMenuActionExecuting;
        public event Action ExternalCommandExecuting;
        public event Action CommandExecuting;

        public ICommand ClickCommand { get; }
        public ICommand DoubleClickCommand { get; }

        public ICommand OpenContextMenuCommand { get;  }
        public ICommand ContextMenuCommand { get; }

        public Guid Id { get; protected set; }
        public string Name
        {
            get { return NotifyPropertyGet(() => Name); }
            set { NotifyPropertySet(() => Name, value); }
        }

        public bool IsPinned
        {
            get { return NotifyPropertyGet(() => IsPinned); }
            set { NotifyPropertySet(() => IsPinned, value); }
        }

        public bool IsContextMenuOpened
        {
            get { return NotifyPropertyGet(() => IsContextMenuOpened); }
            set { NotifyPropertySet(() => IsContextMenuOpened, value); }
        }

        protected void ContextMenuActionExecute(object o)
        {
            // The command parameter must be a ContextMenuAction; the args pair it with this
            // entry's Id so one handler can serve many entries. The menu closes only after the
            // handlers have run.
            var args = new BaseViewContextMenuActionEventArgs((ContextMenuAction) o, Id);
            ContextMenuActionExecuting?.Invoke(args);
            IsContextMenuOpened = false;
        }


        private void OpenContextMenu(object obj)
        {
            // Toggles, so the same command both opens and closes the menu.
            IsContextMenuOpened = !IsContextMenuOpened;
        }

        /// <summary>
        /// Double-click raises the separate external event, while a single click raises
        /// CommandExecuting; both ignore the command parameter.
        /// </summary>
        private void OnDoubleClickCommand(object obj)
        {
            ExternalCommandExecuting?.Invoke();
        }

        private void OnClickCommand(object obj)
        {
            CommandExecuting?.Invoke();
        }
    }
}
