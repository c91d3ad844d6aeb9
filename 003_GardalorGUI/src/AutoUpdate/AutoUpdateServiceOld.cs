/*
 * Updates the client by first asking the main server where update files are served from, then
 * driving the AutoUpdateRoutines dialogs against that address. If the server cannot be asked,
 * nothing further happens. A missing address, or one on the same host, means the original
 * credentials are used. Otherwise a clone pointed at the update host and port is used. A failed
 * same-account check sets a flag that makes later calls on the same instance return at once.
 */
using System;
using Gardalor.ClientServer;
using GUISDK.Controls;
using Localization;

namespace Gardalor.GUI.AutoUpdate
{
    [Obsolete("Начиная с версии 2.5 используется другая логика автообновления, которая находится в классе AutoUpdateService." +
        " Этот класс оставлен для сохранения совместимости.")]
    public class AutoUpdateServiceOld : IService, IAutoUpdateService
    {
        private readonly AutoUpdateRoutines _autoUpdateRoutines;
        /// <summary>
        /// Set only when the same-account check fails and never reset, so every later ProcessUpdate
        /// on this instance returns at once.
        /// </summary>
        private bool _alreadyRefusedToAutoUpdate;

        public AutoUpdateServiceOld(AutoUpdateRoutines autoUpdateRoutines)
        {
            _autoUpdateRoutines = autoUpdateRoutines;
        }

        public virtual void ProcessUpdate(IGardalorClientServerCredentials credentials)
        {
            if (_alreadyRefusedToAutoUpdate)
            {
                return;
            }

            // The callback returns null, so the outcome reaches this method through this captured
            // variable rather than the dialog result. It stays null if the callback never finishes
            // assigning it.
            GetSauUrlResponse response = null;
            using (var dlg = new WaitDialog(null, Strings.GUI.AutoUpdate.CheckingForUpdates,
                (host) =>
                {
                    response = GetSauUrl(credentials);
                    return null;
                }))
            {
                dlg.Run();
            }
            
            if (response == null)
            {
                return;
            }

            // ServerAvailable is false when the address request threw, so no update is tried in
            // that case.
            if (!response.ServerAvailable)
            {
                return;
            }

            Uri updateListenerIpAddress = response.SauUrl;

            // Example: with ServerHost "srv", an address host "srv" keeps the original
            // credentials. An address host "upd" on port 8080 instead yields a clone with that
            // host and port.
            if (updateListenerIpAddress == null || credentials.ServerHost == updateListenerIpAddress.Host)
            {
                ProcessUpdateInternal(credentials);
                return;
            }

            var reservCredentials = credentials.Clone();
            reservCredentials.ServerHost = updateListenerIpAddress.Host;
            reservCredentials.ServerPort = updateListenerIpAddress.Port;

            // The clone aimed at the update host is the first argument, and the original
            // credentials land in the reservCredentials parameter.
            ProcessUpdateInternal(reservCredentials, credentials);
        }

        public void NotifyAboutUnsuccessfullUpdate()
        {
            _autoUpdateRoutines.NotifyAboutUnsuccessfullUpdate();
        }

        private GetSauUrlResponse GetSauUrl(IGardalorClientServerCredentials credentials)
        {
            const int updateType = 0;

            var primarySauUri = new Uri(credentials.GetServerUrl());
            // Holds the primary server URL. It is returned unchanged when the request throws or
            // when its reply does not parse as a Uri.
            var result = new Uri(primarySauUri.AbsoluteUri);
            var serverUrls = new ServerUrls(primarySauUri.AbsoluteUri);

            object response;

            try
            {
                response = new SAUAddressRequest(serverUrls, credentials.GetAuthenticationToken(), updateType).Execute();
            }
            catch (Exception e)
            {
                Logger.Get("AutoUpdate").LogException(e, "Obtaining an auto-update address address");
                //Если за файлами обновления неизвестно куда обращаться, то делать это придется по адресу основного сервера.
                return new GetSauUrlResponse(false, result);
            }

            try
            {
                // A reply that does not parse keeps the primary URL but still reports the server
                // as available.
                result = new Uri(response.ToString());
            }
            catch (Exception)
            { }

            return new GetSauUrlResponse(true, result);
        }

        private void ProcessUpdateInternal(IGardalorClientServerCredentials credentials, IGardalorClientServerCredentials reservCredentials = null)
        {
            // Any of these steps can end the flow: no update needed, no package on the server, or
            // a different user account. Only the account case sets the refusal flag.
            if (!_autoUpdateRoutines.ShowCheckClientUpdateNeededDialog((Credentials)credentials))
            {
                return;
            }
            if (!_autoUpdateRoutines.ShowCheckIfUpdatePackageExistsOnServerDialog((Credentials)credentials, false))
            {
                return;
            }

            if (!_autoUpdateRoutines.CheckIfRunningUnderSameUserAccount())
            {
                _alreadyRefusedToAutoUpdate = true;
                return;
            }

            _autoUpdateRoutines.ShowUpdateWarningDialog();            
            // On the same-host path reservCredentials is null, so the download dialog gets null as
            // its second argument.
            _autoUpdateRoutines.ShowDownloadUpdatesDialog((Credentials)credentials, (Credentials)reservCredentials);
        }
    }

}
