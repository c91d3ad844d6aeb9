/*
 * Asks the server whether this client must update and, if so, runs the download through
 * AutoUpdateRoutines. The status request runs inside a wait dialog, and its status chooses between
 * doing nothing, starting the download, or handing the job to the wrapped IAutoUpdateService. That
 * wrapped service also takes over when the reply cannot be deserialized.
 */
using System;
using Gardalor.ClientServer;
using GUISDK.Controls;
using Localization;

namespace Gardalor.GUI.AutoUpdate
{
    public class AutoUpdateService : IService, IAutoUpdateService
    {
        private readonly AutoUpdateRoutines _autoUpdateRoutines;
        /// <summary>
        /// Receives the credentials whenever the status is neither UpToDate nor DownloadRequired,
        /// or the reply fails to deserialize.
        /// </summary>
        private readonly IAutoUpdateService _innerAutoUpdateService;
        private readonly IMcLogger _logger = Logger.Get("AutoUpdate");

        public AutoUpdateService(AutoUpdateRoutines autoUpdateRoutines, IAutoUpdateService innerAutoUpdateService)
        {
            _innerAutoUpdateService = innerAutoUpdateService;
            _autoUpdateRoutines = autoUpdateRoutines;
        }

        public void ProcessUpdate(global::IGardalorClientServerCredentials credentials)
        {
            try
            {
                var serverUrls = new ServerUrls(credentials.GetServerUrl());
                var request = new AutoUpdateStatusRequest(serverUrls, credentials, Environment.Is64BitProcess);
                object result;
                // The request runs on the dialog's callback, and its return value comes back
                // through dlg.Result once Run finishes.
                using (var dlg = new WaitDialog(null, Strings.GUI.AutoUpdate.CheckingForUpdates,
                    (WaitDialogHost host) => { return request.Execute(); }))
                {
                    dlg.Run();
                    result = dlg.Result;
                }
                // The cast throws for any object that is not an AutoUpdateStatusResponse, and only
                // ServerRequestDeserializationException is caught below.
                var response = (AutoUpdateStatusResponse) result;

                switch (response.Status)
                {
                    case AutoUpdateStatus.UpToDate:
                        return;
                    case AutoUpdateStatus.DownloadRequired:
                        ProcessUpdateInternal(credentials);
                        return;
                    default:
                        _logger.LogError($"Received unknown response from server. AutoUpdateStatus: {response.Status}");
                        _innerAutoUpdateService.ProcessUpdate(credentials);
                        break;
                }
            }
            catch (ServerRequestDeserializationException e)
            {
                _logger.LogException(e, "AutoUpdateStatus Request failed. Attempt to connect to an old version server ");
                _innerAutoUpdateService.ProcessUpdate(credentials);
            }
        }

        public void NotifyAboutUnsuccessfullUpdate()
        {
            _autoUpdateRoutines.NotifyAboutUnsuccessfullUpdate();
        }

        private void ProcessUpdateInternal(IGardalorClientServerCredentials credentials)
        {
            // If the account check fails, nothing is shown and nothing downloads. The credentials
            // must be a Credentials instance for the cast below.
            if (!_autoUpdateRoutines.CheckIfRunningUnderSameUserAccount())
            {
                return;
            }

            _autoUpdateRoutines.ShowUpdateWarningDialog();
            _autoUpdateRoutines.ShowDownloadUpdatesDialog((Credentials)credentials);
        }
    }
}
