using System;
using System.Linq;
using System.Windows;
using Gardalor.Config;
using Gardalor.GUI.Security.DigitalSignature;
using GUISDK;

namespace Gardalor.GUI
{
    /// <summary>
    /// Workplace settings window content, shown from the settings panel; OK saves the local
    /// config, Cancel drops the edits.
    /// </summary>
    public partial class LocalConfigEditor : ICloseableContent, IDisposable
    {
        private readonly ClientConfigsProvider _localConfigStorage;
        private readonly ICertificateGuiService _certificateGuiService;
        private readonly IUserInteractiveService _userInteractiveService;
        private LocalConfigEditorVm _viewModel;

        public LocalConfigEditor(ClientConfigsProvider localConfigStorage, ICertificateGuiService certificateGuiService,
            IUserInteractiveService userInteractiveService)
        {
            InitializeComponent();
            _localConfigStorage = localConfigStorage ?? throw new ArgumentNullException(nameof(localConfigStorage));
            _certificateGuiService = certificateGuiService;
            _userInteractiveService = userInteractiveService;
        }

        public event Action Closed;

        public void Initialize(IToolPanelExternalData externalData, ClientConfigsProvider clientConfigsProvider, User currentUser)
        {
            _viewModel = new LocalConfigEditorVm(_localConfigStorage);
            DataContext = _viewModel;
            GuardSchedulesPanel.Children.Clear();
            foreach (var schedule in _viewModel.GuardSchedules)
            {
                var scheduler = new GuardScheduler
                {
                    DayTranscription = schedule.ChannelName,
                    DefaultStatus = SelectedStatus.Selected,
                    ActiveStatus = SelectedStatus.On,
                    Margin = new Thickness(0, 2, 0, 2)
                };
                scheduler.SelectedInterval = schedule.Intervals;
                scheduler.OnChanged += (s, e) => schedule.Intervals = scheduler.SelectedInterval;
                GuardSchedulesPanel.Children.Add(scheduler);
            }
        }

        public bool TryClose()
        {
            return true;
        }

        public void Dispose()
        {
            Closed = null;
            DataContext = null;
            foreach (var scheduler in GuardSchedulesPanel.Children.OfType<GuardScheduler>())
                scheduler.Dispose();
        }

        private void SelectCertificate_OnClick(object sender, RoutedEventArgs e)
        {
            if (_certificateGuiService == null)
                return;
            var thumbprint = _certificateGuiService.SelectCertificateThumbprint();
            if (!string.IsNullOrEmpty(thumbprint))
                _viewModel.DigitalSignatureCertificateThumbprint = thumbprint;
        }

        private void Ok_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                _viewModel.Save();
            }
            catch (Exception ex)
            {
                Logger.GetLogger().LogExceptionAsError(ex, "Failed to save the workplace settings.");
                _userInteractiveService?.ShowError(ex.Message);
                return;
            }
            Closed?.Invoke();
        }

        private void Cancel_OnClick(object sender, RoutedEventArgs e)
        {
            Closed?.Invoke();
        }
    }
}
