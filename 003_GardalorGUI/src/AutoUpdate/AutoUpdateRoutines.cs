/*
 * Runs the client's auto-update flow: it asks the server over an XML-over-HTTP query whether the
 * running client version is still allowed and whether an update package exists, then downloads and
 * unpacks the package and hands control to an external updater program before quitting. The public
 * Show* methods wrap the slow private steps in a WaitDialog and read its boxed bool Result, so a
 * null Result and an explicit false are handled differently. The dialogs and confirmations go
 * through the injected user-interaction service, while the download and unzip go through the
 * injected downloader and ZipService. A failed update ends in NotifyAboutUnsuccessfullUpdate,
 * which may quit the application.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using Gardalor.Util;
using GUISDK;
using GUISDK.Controls;
using Localization;

namespace Gardalor.GUI.AutoUpdate
{
    public class AutoUpdateRoutines
    {
        #region Fields

        readonly IUserInteractiveService _userInteractiveService;
        readonly IAutoUpdatePacketDownloader _autoUpdatePacketDownloader;
        readonly ZipService _zipService;
        /// <summary>
        /// Every message from this class is written under the "AutoUpdate" logger name.
        /// </summary>
        readonly IMcLogger _logger = Logger.Get("AutoUpdate");

        #endregion

        #region Constructors

        public AutoUpdateRoutines(IUserInteractiveService userInteractiveService, IAutoUpdatePacketDownloader autoUpdatePacketDownloader, ZipService zipService)
        {
            _userInteractiveService = userInteractiveService;
            _autoUpdatePacketDownloader = autoUpdatePacketDownloader;
            _zipService = zipService;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Keeps the client running only if the user confirms the auto-closing prompt; any other
        /// answer logs the reason and asks the UI to quit.
        /// </summary>
        public void NotifyAboutUnsuccessfullUpdate()
        {
            const int timeDelay = 60;

            // The value 60 is passed as the prompt's auto-close delay.
            if (_userInteractiveService.GetAutoClosedUserConfirmation(Strings.GUI.AutoUpdate.AutoUpdateErrorTryLoadCurVer, timeDelay))
                return;

            _logger.LogInfo("Turn off the client, becauseHis version is not relevant.");
            UiUtil.InvokeQuitApplication();
        }

        /// <summary>
        /// Compares the version recorded in the registry with the running version. The key name is
        /// built from the process bitness and the optional instance name, e.g. a 64-bit process
        /// with instance "2" reads "Client_x64_2", and a 32-bit one with no instance reads
        /// "Client_x86". A matching, non-empty version returns true without asking; otherwise the
        /// user's answer to the warning decides.
        /// </summary>
        public bool CheckIfRunningUnderSameUserAccount()
        {
            var argPlatformString = Environment.Is64BitProcess ? "_x64" : "_x86";
            var instanceString = !String.IsNullOrEmpty(GuiClientSettings.Version.Instance) ? "_" + GuiClientSettings.Version.Instance : string.Empty;

            string regkey = string.Format(RegistryPaths.GetKeyPath("Client" + argPlatformString + instanceString, default(CommonTools.RegistryKey.RegistryKeyLocation)));
            string version = RegistryHelper.GetRegistryValue(regkey, "Version");

            // A missing or empty registry value never counts as current, so that case always falls
            // through to the user prompt.
            bool versionIsTheCurrent = !String.IsNullOrEmpty(version) && (version == GuiClientSettings.Version.Number);

            if (versionIsTheCurrent) return true;

            return _userInteractiveService.GetUserConfirmation(Strings.GUI.AutoUpdate.DifferentVersionsWarning);
        }

        /// <summary>
        /// Runs ProcessAutoUpdate at Patch level inside a wait dialog. The reserve credentials,
        /// when given, are the ones passed on to the updater program.
        /// </summary>
        public void ShowDownloadUpdatesDialog(Credentials credentials, Credentials reservCredentials = null)
        {
            using (var archiveDownload = new WaitDialog(null, Localization.Strings.GUI.AutoUpdate.DownloadingUpdates,
                    host => ProcessAutoUpdate(AutoUpdateLevels.Patch, credentials, reservCredentials)))
            {
                archiveDownload.Run();

                // Only an explicit false result triggers the failure notice; a null Result skips
                // it.
                if (archiveDownload.Result != null && !(bool)archiveDownload.Result)
                    NotifyAboutUnsuccessfullUpdate();
            }
        }

        public void ShowUpdateWarningDialog()
        {
            string buttonLabel = Strings.Configurator.GeneralEditor.RestartButton;
            int timeDelay = 60;
            _userInteractiveService.ShowAutoClosedInfo(Strings.GUI.AutoUpdate.AutoUpdateWarning, timeDelay, buttonLabel);
        }

        /// <summary>
        /// Returns true only when the wait dialog produced an explicit true from
        /// CheckIfMustUpdateClient; a null or false Result both mean no update is required.
        /// </summary>
        public bool ShowCheckClientUpdateNeededDialog(Credentials credentials)
        {
            using (var checkClientVersion = new WaitDialog(null, Localization.Strings.GUI.AutoUpdate.CheckingForUpdates,
                host => CheckIfMustUpdateClient(credentials.GetUrl())))
            {
                checkClientVersion.Run();

                if (checkClientVersion.Result != null && (bool)checkClientVersion.Result)
                {
                    _logger.LogInfo("You need to update the client version.");
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The reverse default of the method above: only an explicit false means "no update". A
        /// null Result is treated as if the package exists and returns true.
        /// </summary>
        public bool ShowCheckIfUpdatePackageExistsOnServerDialog(Credentials credentials, bool mustUpdatePackages)
        {
            using (var checkIfUpdateExistsDialog = new WaitDialog(null, Localization.Strings.GUI.AutoUpdate.CheckingForUpdates,
                    host => CheckIfUpdateExists(credentials.GetUrl(), mustUpdatePackages, Environment.Is64BitProcess)))
            {
                checkIfUpdateExistsDialog.Run();
                if (checkIfUpdateExistsDialog.Result != null && !(bool)checkIfUpdateExistsDialog.Result)
                {
                    _logger.LogInfo("The update was not found on the server.");
                    return false;
                }
            }
            return true;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Returns true only when the server answers is_allowed = "0". Windows authentication mode
        /// skips the query. A null answer, any other is_allowed value, a missing is_allowed element
        /// or an exception all return false, so the client keeps running whenever the check cannot
        /// be completed.
        /// </summary>
        private bool CheckIfMustUpdateClient(string serverUrl)
        {
            if (AccessManager.GetAuthenticatedMode() == AuthenticationMode.Windows)
                return false;

            try
            {
                // The query is posted to the "/xml" endpoint under the server URL.
                string url = serverUrl + "/xml";

                string request = string.Format("<?xml version=\"1.0\" encoding=\"utf-8\" ?><query>" +
                                               "<server_login>root</server_login><server_pass_hash></server_pass_hash>" +
                                               "<query_name>check_client_version</query_name><query_params><client_version>{0}</client_version>" +
                                               "<client_type>{1}</client_type></query_params></query>", GuiClientSettings.Version.Number, GuiClientSettings.Version.Instance);

                var answer = HttpUtil.PostRequest(url, request);
                if (answer == null)
                {
                    _logger.LogInfo("Failed to get information from the server about the possibility of using the current version of the client.We believe that you can run.");
                    return false;
                }

                var response = DynamicXmlParser.CreateFromString(answer);

                // The value is compared as text, so only the exact string "0" blocks the client.
                if (response.is_allowed != null && response.is_allowed.ToString() == "0")
                    return true;

                if (response.is_allowed == null)
                {
                    _logger.LogError("Incorrect server response format.HGS9E498HSEOWEI4.");
                }
            }
            catch (Exception ex)
            {
                _logger.LogException(ex, "Error when trying to find out whether the client version is relevant.Perhaps the server is not available.HAFW34G87W87.");
                // On an exception the user also sees a server-unavailable notice, but the method
                // still reports that no update is required.
                _userInteractiveService.ShowInfo(Strings.Common.MsgSauUnavailable);
            }
            return false;
        }

        /// <summary>
        /// Returns true only when the server answers is_exists = "1". The request sends both flags
        /// as 1 or 0, e.g. a 64-bit process that needs packages sends is_x64 1 and need_packages 1.
        /// Windows authentication mode, a null answer, a missing element, any other value and
        /// exceptions all give false.
        /// </summary>
        private bool CheckIfUpdateExists(string serverUrl, bool mustUpdatePackages, bool is64Bit)
        {
            if (AccessManager.GetAuthenticatedMode() == AuthenticationMode.Windows)
                return false;

            try
            {
                string url = serverUrl + "/xml";

                string request = string.Format("<?xml version=\"1.0\" encoding=\"utf-8\" ?><query><server_login>root</server_login>" +
                                               "<server_pass_hash></server_pass_hash><query_name>check_is_update_available</query_name>" +
                                               "<query_params><is_x64>{0}</is_x64><need_packages>{1}</need_packages></query_params></query>",
                                               is64Bit ? 1 : 0, mustUpdatePackages ? 1 : 0);

                var answer = HttpUtil.PostRequest(url, request);
                if (answer == null)
                {
                    _logger.LogInfo("Failed to get information from the server about the possibility of using the current version of the client.We believe that you can run.");
                    return false;
                }

                var response = DynamicXmlParser.CreateFromString(answer);

                if (response.is_exists != null && response.is_exists.ToString() == "1")
                    return true;

                if (response.is_exists == null)
                {
                    _logger.LogError("Incorrect server response format.Op84EHAU7AW87.");
                    return false;
                }

                _logger.LogError("The update file is missing on the server.FGAO73WA98H9O.");
            }
            catch (Exception ex)
            {
                _logger.LogException(ex, "Error when trying to find out if the server has a package update.Perhaps the server is not available.hfao4whfa89yse");
                _userInteractiveService.ShowInfo(Strings.Common.MsgServerUnavailable);
            }
            return false;
        }

        /// <summary>
        /// Downloads the package, unpacks it into a fixed folder under the temp path, checks that
        /// the updater executable is present, launches it with connection arguments, and then asks
        /// the application to quit. Returns false at the first failed step. Any exception is logged
        /// and also gives false, which the caller turns into the failure notice.
        /// </summary>
        private bool ProcessAutoUpdate(AutoUpdateLevels updateLevel, Credentials credentials, Credentials reservCredentials = null)
        {
            try
            {
                var url = credentials.GetUrl();
                var updateType = new UpdateType
                {
                    UpdateLevel = updateLevel,
                    Is64Bit = Environment.Is64BitProcess,
                    UpdateTargetType = AutoUpdateType.Update
                };

                _logger.LogInfo("We start downloading.");
                _autoUpdatePacketDownloader.DownloadUpdate(url, credentials.User, updateType);                
                _logger.LogInfo("The download was successful.");

                _logger.LogInfo("We start unpacking the archive.");
                // The archive is looked for in the temp path under the name derived from the same
                // UpdateType, so this name has to match where DownloadUpdate saves the file.
                var archiveName = AutoUpdatePacketDownloader.GetUpdateArchiveFilename(updateType);
                var archiveFullName = Path.Combine(Path.GetTempPath(), archiveName);
                var unpackedArchiveFullName = Path.Combine(Path.GetTempPath(), "MacroscopClientUpdate");
               
                // A folder left from an earlier run is deleted first so that old files are not
                // mixed with the new package. After the one-second pause its existence is checked
                // again, and the update stops if it is still there.
                if (Directory.Exists(unpackedArchiveFullName))
                {
                    _logger.LogInfo("The folder with updates already exists, try to remove. " + unpackedArchiveFullName);
                    try
                    {
                        Directory.Delete(unpackedArchiveFullName, true);
                        Thread.Sleep(1000);
                    }
                    catch (Exception ex)
                    {
                        _logger.LogException(ex, "Failed to replace the folder with updates.It may be used by the system.hfw44ihoae7.");
                        return false;
                    }

                    if (Directory.Exists(unpackedArchiveFullName))
                    {
                        _logger.LogInfo("So it was not possible to replace the update file.It may be used by the system.");
                        return false;
                    }
                }
                
                _zipService.UnzipPacket(archiveFullName, unpackedArchiveFullName);
                _logger.LogInfo("Completed unpacking archive.");


                _logger.LogInfo("Run the update program.");
                // The updater is expected at the root of the unpacked folder, named after the
                // product's update application with ".exe" appended.
                var updaterPath = Path.Combine(unpackedArchiveFullName, GuiClientSettings.Product.UpdateApplicationName + ".exe");

                if (!File.Exists(updaterPath))
                {
                    _logger.LogInfo("The archive contains the update program (" + GuiClientSettings.Product.UpdateApplicationName + "), the update will be interrupted");
                    return false;
                }

                // The reserve credentials replace the primary ones when supplied. The choice is
                // made on clones, so the caller's objects are not the ones read from here on.
                var lastSuccessfullCred = credentials.Clone();
                if (reservCredentials != null)
                    lastSuccessfullCred = reservCredentials.Clone();

                var userPasswordString = CommandLineArgs.GetUserPasswordString(lastSuccessfullCred.User);
                var userTypeString = CommandLineArgs.GetUserTypeString(lastSuccessfullCred.User);


                // Host, user name and password pass through EscapeCommandLineValue because they
                // are placed inside double quotes; the port, connection number and the other
                // values are inserted as they are.
                var parameters = string.Format("-clientupdate -pname \"{0}\" -clientpath \"{1}\" -server \"{2}\"  -port \"{3}\" " +
                                               "-connectionprotocol {4} -user \"{5}\" -pass \"{6}\" -usertype \"{7}\"  -version \"{8}\""
                                               , GuiClientSettings.Product.Title, AppInfo.AppPath,
                                               EscapeCommandLineValue(lastSuccessfullCred.Host), lastSuccessfullCred.Port,
                                               (int)lastSuccessfullCred.Connection, EscapeCommandLineValue(lastSuccessfullCred.User.UserName),
                                               EscapeCommandLineValue(userPasswordString),
                                               userTypeString,
                                               GuiClientSettings.Version.Number);

                // A false result from the launch helper aborts the update. The last two arguments,
                // false and 120000, are passed as they stand.
                if (!ProcessHelper.LaunchProgrammSilently(updaterPath, parameters, false, 120000))
                {
                    _logger.LogInfo("Error when starting the update program.");
                    return false;
                }

              
                _logger.LogInfo("Run the update program.");
                _logger.LogInfo("Complete work.");
                // The quit is requested after a successful launch, and true is still returned to
                // the wait dialog.
                UiUtil.InvokeQuitApplication();
            }
            catch (Exception ex)
            {
                _logger.LogException(ex,"Could not update the application.HFSoe48Hwaew43.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Escapes a value for a double-quoted Windows command-line argument. Backslashes that come
        /// right before a quote are doubled and the quote gets its own backslash, e.g. a\"b becomes
        /// a\\\"b. Trailing backslashes are doubled so that they cannot escape the closing quote,
        /// e.g. C:\dir\ becomes C:\dir\\. Null and empty input are returned unchanged.
        /// </summary>
        private static string EscapeCommandLineValue(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;

            var escaped = Regex.Replace(value, @"(\\*)""", m => m.Groups[1].Value + m.Groups[1].Value + "\\\"");
            return Regex.Replace(escaped, @"(\\+)$", m => m.Groups[1].Value + m.Groups[1].Value);
        }

        #endregion
    }
}
