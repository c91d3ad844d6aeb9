/*
 * Tool-panel page holding three buttons: change user, reload and exit. Each button's visibility
 * comes from flags on the external data. Selecting a button first raises Closed, then calls the
 * matching action on that data. The page can always be closed, can never be undocked, and passes
 * the minimized state to each button in its SidePanel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using GUISDK;
using GUISDK.SidePanel;
using Localization;

namespace Gardalor.GUI
{
    public partial class ExitPanel : IDisposable, ICloseableContent, IUndockableContent
    {
        private IToolPanelExternalData _externalData;

        ToolPanelButton _changeUserButton;
        ToolPanelButton _exitButton;
        ToolPanelButton _reloadButton;

        /// <summary>
        /// externalData must not be null: ButtonsInitialize reads its flags during construction.
        /// </summary>
        internal ExitPanel(IToolPanelExternalData externalData)
        {
            InitializeComponent();
            _externalData = externalData;

            Initialize();
        }

        public event Action Closed;

        public event Action Undocked;

        /// <summary>
        /// Never undockable, and Undock throws, so hosts must check this flag first.
        /// </summary>
        public bool IsUndockable { get { return false; } }

        public void Dispose()
        {
            Closed = null;
            Undocked = null;
            // After this the button handlers have no external data to call.
            _externalData = null;
        }


        /// <summary>
        /// Closing is never refused.
        /// </summary>
        public bool TryClose() { return true; }

        public void Undock(Window owner) { throw new NotSupportedException(); }
        public void UpdateSize(bool isMinimized)
        {
            foreach (var btn in Panel.Buttons)
                btn.IsMinimized = isMinimized;
        }


        private void Initialize()
        {
            ButtonsInitialize();

            // The order added is the order shown: change user, reload, exit.
            var buttons = new System.Collections.Generic.List<ToolPanelButton>();

            buttons.Add(_changeUserButton);            
            buttons.Add(_reloadButton);
            buttons.Add(_exitButton);
            
            foreach (var btn in buttons)
                Panel.AddButton(btn, Panel);
        }

        private void ButtonsInitialize()
        {
            //Add new button
            _changeUserButton = new ToolPanelButton(Strings.GUI.MainWindow.ChangeUserButtonHint, "ChangeUser")
            {
                Visibility = _externalData.ReloginAvaliable ? Visibility.Visible : Visibility.Collapsed,
                ToolTip = _externalData.ReloginToolTip
            };
            _exitButton = new ToolPanelButton(Strings.GUI.ToolPanel.ExitButton, "Exit")
            {
                Visibility = _externalData.ExitAvaliable ? Visibility.Visible : Visibility.Collapsed
            };
            // Reload is shown or collapsed by the same ExitAvaliable flag as Exit.
            _reloadButton = new ToolPanelButton(Strings.GUI.MainWindow.Reload, "Reload")
            {
                Visibility = _externalData.ExitAvaliable ? Visibility.Visible : Visibility.Collapsed
            };

            _changeUserButton.SelectedByUser += ChangeUserButtonOnSelected;
            _exitButton.SelectedByUser += ExitButtonOnSelected;
            _reloadButton.SelectedByUser += ReloadButtonOnSelected;
        }

        private void ChangeUserButtonOnSelected()
        {
            // Closed is raised before the relogin so the panel's host closes it before the action
            // runs; the same order holds for exit and reload.
            RaiseClose();
            _externalData.ReloginByUser();
        }

        private void ExitButtonOnSelected()
        {
            RaiseClose();
            _externalData.ExitByUser();
        }

        private void ReloadButtonOnSelected()
        {
            RaiseClose();
            _externalData.ReloadByUser();
        }

        private void RaiseClose()
        {
            // Does nothing when no one has subscribed.
            if (Closed != null)
                Closed();
        }

        
    }
}
