/*
 * Base window for search filter dialogs. On load it snapshots the current settings, a handler for
 * an ApplyOrCancelPanel's CloseSettingsWindow records which button closed it, and OnClosing picks
 * a save hook from that result. Subclasses supply settings and hooks by overriding the virtual
 * methods, which do nothing here.
 */
using System.ComponentModel;
using System.Windows;

namespace Gardalor.Search
{
    public class SearchFilterBaseUserControl : Window
    {
        private ApplyOrCancelPanel.ModalResult _closePanelResult;
        private SearchFilterSettingsBase _startingSettings;

        public SearchFilterBaseUserControl()
        {
            // Taking the snapshot on Loaded, not in the constructor, means derived constructors
            // have run before GetSearchSettings is called.
            Loaded += (sender, e) => SetStartingSettings();
        }

        public void SetStartingSettings()
        {
            _startingSettings = GetSearchSettings();
        }

        protected void CloseSettingsWindow(object sender, RoutedEventArgs e)
        {
            var panel = sender as ApplyOrCancelPanel;
            // A sender that is not the panel leaves the result at No, so closing takes the default
            // branch.
            if (panel != null)
                _closePanelResult = panel.Result;
            Close();
        }

        public virtual SearchFilterSettingsBase GetSearchSettings()
        {
            return null;
        }

        public virtual void SetSearchSettings(SearchFilterSettingsBase searchParams)
        {
        }

        protected virtual void SaveCurrentFilterSettings()
        {
        }

        protected virtual void SaveCommonFilterSettings()
        {
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            switch (_closePanelResult)
            {
                case ApplyOrCancelPanel.ModalResult.Ok:
                    SaveCurrentFilterSettings();
                    break;
                case ApplyOrCancelPanel.ModalResult.Cancel:
                    SaveCommonFilterSettings();
                    break;
                // Closed another way: common settings are saved only when the settings are null or
                // match the snapshot and no session change is reported; changed settings run
                // neither hook.
                default:
                    SearchFilterSettingsBase settings = GetSearchSettings();
                    if ((settings == null) || (!settings.NotEquals(_startingSettings)))
                    {
                        if (IsSessionSettingsChanged()) return;
                        SaveCommonFilterSettings();
                    }
                    break;
            }
        }

        protected virtual bool IsSessionSettingsChanged()
        {
            return false;
        }
    }
}
