/*
 * Runs a client self-update against its server: it asks the server for an auto-update address,
 * checks whether the running client version is still allowed and whether an update package exists,
 * then downloads the package in chunks to the temp folder, unpacks it and starts the bundled
 * updater before shutting the client down. CheckVersionAndUpdateIfNeed is the entry point; it
 * picks the credentials and hands them to ProcessUpdate, which runs the checks in a fixed order
 * and stops at the first that fails. Each network step runs as a WaitDialog action, and the caller
 * reads the step's boxed bool from Result. The only state shared across calls is the refusal flag
 * and the logger.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Windows.Controls;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.GUI.FuncViews;
using Gardalor.IntProtocol;
using Gardalor.Util;
using GUISDK.Themes;
using Ionic.Zip;
using Localization;

namespace Gardalor.GUI
{
    /// <summary>
    /// Not thread-bound to any data besides _alreadyRefusedToAutoUpdate, so one instance can be
    /// asked repeatedly; each call repeats every server check from scratch.
    /// </summary>
    public class AutoUpdateRoutines
    {
        /// <summary>
        /// Set only when the user declines the installed-version confirmation; from then on every
        /// CheckVersionAndUpdateIfNeed call on this instance returns at once, while other failures
        /// leave it false so the next call checks again.
        /// </summary>
        bool _alreadyRefusedToAutoUpdate;
        public void CheckVersionAndUpdateIfNeed(Credentials credentials)
        {
            if(_alreadyRefusedToAutoUpdate)
                return;
            // Filled through the closure rather than through the dialog's Result, because
            // GetSauUrl returns an object, not a bool; it stays null if the action never assigned
            // it, and the method then returns without updating.
            GetSauUrlResponse response = null;
            var action = new WaitDialog.WaitDialogAction(host =>
            {
                response = GetSauUrl(credentials);
                return null;
            });

            using (var wd = new WaitDialog(null, Strings.GUI.AutoUpdate.CheckingForUpdates, action))
            {
                wd.Run();
            }

            if (response == null)
                return;

            if (!response.ServerAvailable)
                return;
            var sauUrl = response.SauUrl;
            if (sauUrl == null || credentials.Host == sauUrl.Host)
            {
                // Значит адреса хоста из настроек и полученного отличаются только портами, следовательно используем их
                ProcessUpdate(credentials);
            }
            else
            {
                // Изменяем адрес подключения на полученный
                var newCreds = credentials.Clone();
                newCreds.Host = sauUrl.Host;
                newCreds.Port = sauUrl.Port;
                ProcessUpdate(newCreds, credentials);
            }
        }

        /// <summary>
        /// The order is: update required, package present (without packages), installed version
        /// matches, warning, download. An exception thrown by the first check on a protocol
        /// conflict is not caught here and reaches the caller of CheckVersionAndUpdateIfNeed.
        /// </summary>
        private void ProcessUpdate(Credentials credentials, Credentials reservCredentials = null)
        {
            if (!ShowCheckClientUpdateNeededDialog(credentials))
                return;

            if (!ShowCheckIfUpdatePackageExistsOnServerDialog(credentials, false))
                return;

            // Only this refusal is remembered; a "no update needed" or "no package" answer is not,
            // so those are asked again on the next call.
            if (!CkeckIfRunningUnderSameUserAccount())
            {
                _alreadyRefusedToAutoUpdate = true;
                return;
            }
            // The warning dialog's outcome is not read, so the download starts whichever button
            // the user presses.
            ShowUpdateWariningDialog();
            ShowDownloadUpdatesDialog(credentials, reservCredentials);

        }

        /// <summary>
        /// Returns true without asking when the version stored in the registry for this bitness and
        /// profile equals the running version; otherwise the user decides. Example: a 64-bit
        /// process with profile signature "Pro" reads the key ending in "Client_x64_Pro", and with
        /// an empty signature the key ending in "Client_x64".
        /// </summary>
        bool CkeckIfRunningUnderSameUserAccount()
        {
            var is64Postfix = Environment.Is64BitProcess ? "_x64" : "_x86";

            var profileName = !string.IsNullOrEmpty(ProcessInfoHelper.CurrentProcessInfo.ProfileSignature)
                ? string.Format("_{0}", ProcessInfoHelper.CurrentProcessInfo.ProfileSignature)
                : string.Empty;
            var version = Macroscop.Common.RegistryHelper.GetValue(
                string.Format("SOFTWARE\\Macroscop\\Client{0}{1}",
                    is64Postfix
                    , profileName), "Version");
            // A missing or empty registry value counts as a mismatch and leads to the confirmation
            // dialog.
            if (!string.IsNullOrEmpty(version) && version == ProcessInfoHelper.CurrentProcessInfo.CurrentVersion)
                return true;
            return GUIcommon.ConfirmDlg(Strings.GUI.AutoUpdate.DifferentVersionsWarning);
        }

        /// <summary>
        /// The action's result is ProcessAutoUpdate's bool, boxed into Result. Only an explicit
        /// false shows the failure notice; a null Result shows nothing.
        /// </summary>
        void ShowDownloadUpdatesDialog(Credentials credentials, Credentials reservCredentials = null)
        {
            var action = new WaitDialog.WaitDialogAction(host =>
                ProcessAutoUpdate(AutoUpdateLevels.Client, credentials, reservCredentials));

            using (var wd = new WaitDialog(null, Strings.GUI.AutoUpdate.DownloadingUpdates, action))
            {
                wd.Run();
                if (wd.Result != null &&
                    ((bool) (wd.Result) == false))
                {
                    NotifyAboutUnsuccessfullUpdate();
                }
            }
        }

        void ShowUpdateWariningDialog()
        {
            var content = new TextBlock
            {
                Text = Strings.GUI.AutoUpdate.AutoUpdateWarning,
                Style = StyleDictionary.DarkMediumTextBlockStyle
            };
            var dialog = new AutoCloseDialog(Strings.Common.DialogTitle, content, SystemIcons.Information, 60, true,
                Strings.Common.DialogOkValue, Strings.Common.DialogNoValue, true);
            dialog.ShowDialog();
        }

        /// <summary>
        /// Returns true only when the server reports the current version as not allowed. Otherwise
        /// it looks for a protocol mismatch and throws if one is found, so false means neither a
        /// required update nor a conflict was detected.
        /// </summary>
        bool ShowCheckClientUpdateNeededDialog(Credentials credentials)
        {
            #region CheckIfMustUpdateClient


            var action = new WaitDialog.WaitDialogAction(
                host => CheckIfMustUpdateClient(credentials.Host, credentials.Port));

            using (var wd = new WaitDialog(null, Strings.GUI.AutoUpdate.CheckingForUpdates, action))
            {
                wd.Run();
                if (wd.Result != null &&
                    ((bool)wd.Result))
                {
                    _logger.LogInfo("Необходимо обновление версии клиента.");
                    return true;
                }
            }
            // HasProtocolVersionDifference shows its message dialog before returning true, so the
            // user sees the reason before the exception ends this flow.
            if (HasProtocolVersionDifference(credentials.Host, credentials.Port))
                throw new Exception("Обнаружен конфликт версий.");
            return false;

            #endregion
        }

        /// <summary>
        /// mustUpdatePackages is forwarded as the need_packages flag. Only an explicit false in
        /// Result stops the flow; a null Result is treated as "package exists" and the method
        /// returns true.
        /// </summary>
        bool ShowCheckIfUpdatePackageExistsOnServerDialog(Credentials credentials, bool mustUpdatePackages)
        {
            #region CheckIfUpdateExists

            var action = new WaitDialog.WaitDialogAction(
                host =>
                    CheckIfUpdateExists(credentials.Host, credentials.Port, mustUpdatePackages,
                        Environment.Is64BitProcess));
            using (var wd = new WaitDialog(null, Strings.GUI.AutoUpdate.CheckingForUpdates, action))
            {
                wd.Run();
                if (wd.Result != null &&
                    ((bool)wd.Result) == false)
                {
                    _logger.LogInfo("Обновление не найдено на сервере.");
                    return false;
                }
            }

            return true;

            #endregion
        }

        /// <summary>
        /// Queries the server info over the /xml endpoint and lets VersionErrorHelper fill message;
        /// an empty message means the protocols are compatible. Any exception is logged and turned
        /// into false, so a failing check never raises the conflict in
        /// ShowCheckClientUpdateNeededDialog.
        /// </summary>
        bool HasProtocolVersionDifference(string serverIp, int serverPort)
        {
            try
            {
                string message;
                using (var manager = new ServerRequestManager(new ServerInfoRequest(string.Format("{0}/xml", ServerUrl.GetMainUrl(serverIp, serverPort)))))
                {
                    VersionErrorHelper.CheckCompatibilityOfClientServerProtocols(ProcessInfoHelper.CurrentProcessInfo,
                        manager.ProtocolVersion, manager.ServerVersion, manager.ServerVersion, Strings.GUI.AutoUpdate.DifferentTypesWarning,
                        out message);
                }
                if (message == string.Empty)
                {
                    _logger.LogInfo("Обновление не требуется.");
                    return false;
                }
                var text = new TextBlock
                {
                    Text = message,
                    Style = StyleDictionary.DarkMediumTextBlockStyle
                };
                var dialog = new AutoCloseDialog(Strings.Common.DialogTitle, text, SystemIcons.Information, 60, true,
                    Strings.Common.DialogOkValue, Strings.Common.DialogNoValue, true);
                dialog.ShowDialog();
                return true;
            }
            catch (Exception exc)
            {
                _logger.LogException(exc, "Ошибка CheckProtocolVersionDifference. 7fc17a24-3484-475d-8e0a-406543c46564");
                return false;
            }
        }

        /// <summary>
        /// Public so that callers outside this flow can use it. DialogResult is a nullable bool, so
        /// both an explicit refusal and a dialog closed without a choice (false or null) shut the
        /// application down; only a true result keeps the current version running.
        /// </summary>
        public void NotifyAboutUnsuccessfullUpdate()
        {
            var content = new TextBlock
                {
                    Text = Strings.GUI.AutoUpdate.AutoUpdateErrorTryLoadCurVer,
                    Style = StyleDictionary.DarkMediumTextBlockStyle
                };
            var dialog = new AutoCloseDialog(Strings.Common.DialogTitle, content, SystemIcons.Warning, 60, false,
                Strings.Common.DialogOkValue, Strings.Common.DialogNoValue, true);
            dialog.ShowDialog();

            if (dialog.DialogResult != true)
            {
                Log.Get().LogInfo("Выключаем клиента, т.к. его версия не актуальна. he5feo48au");
                ApplicationHelper.Shutdown(0);
            }
        }

        /// <summary>
        /// Posts a check_client_version query carrying the running version and the profile
        /// signature as client type. Returns true only when the reply's is_allowed element reads
        /// "0"; a null reply, a missing element, any other value or an exception all give false,
        /// meaning the client may keep running. An exception also shows the "auto-update server
        /// unavailable" notice.
        /// </summary>
        bool CheckIfMustUpdateClient(string serverIp, int serverPort)
        {
            try
            {
                var url = string.Format("{0}/xml", ServerUrl.GetMainUrl(serverIp, serverPort));
                var postData =
                    string.Format(
                        @"<?xml version=""1.0"" encoding=""utf-8"" ?><query><server_login>root</server_login><server_pass_hash></server_pass_hash><query_name>check_client_version</query_name><query_params><client_version>{0}</client_version><client_type>{1}</client_type></query_params></query>",
                        ProcessInfoHelper.CurrentProcessInfo.CurrentVersion,
                        ProcessInfoHelper.CurrentProcessInfo.ProfileSignature);
                var response = ServerRequestManager.Post(url, postData);
                if (response == null)
                {
                    _logger.LogInfo(
                        "Не удалось получить с сервера информацию о возможности использования текущей версии клиента. Считаем, что запускаться можно.");
                    return false;
                }

                dynamic document = DynamicXmlParser.CreateFromString(response, false);
                // The parsed document is dynamic, so is_allowed is resolved at run time and
                // compared as text; "1" or "false" simply fall through to false.
                if (document.is_allowed != null && document.is_allowed.ToString() == "0")
                    return true;
                if (document.is_allowed == null)
                    _logger.LogError("Некорректный формат ответа сервера. hgs9e498hseowei4");
            }
            catch (Exception exc)
            {
                _logger.LogException(
                    exc,
                    "Ошибка при попытке узнать актуальна ли версия клиента. Возможно сервер недоступен. hafw34g87w87"
                    );
                GUIcommon.ShowInfo(null, Strings.Common.MsgSauUnavailable);
            }
            return false;
        }

        /// <summary>
        /// Same request pattern as CheckIfMustUpdateClient, with both flags sent as "1" or "0".
        /// Returns true only for is_exists equal to "1"; a missing element, any other value, a null
        /// reply or an exception give false, and an exception also shows the "server unavailable"
        /// notice.
        /// </summary>
        bool CheckIfUpdateExists(string serverIp, int serverPort, bool mustUpdatePackages, bool is64Bit)
        {
            try
            {
                var url = string.Format("{0}/xml", ServerUrl.GetMainUrl(serverIp, serverPort));
                var postData =
                    string.Format(
                        @"<?xml version=""1.0"" encoding=""utf-8"" ?><query><server_login>root</server_login><server_pass_hash></server_pass_hash><query_name>check_is_update_available</query_name><query_params><is_x64>{0}</is_x64><need_packages>{1}</need_packages></query_params></query>",
                        (is64Bit ? "1" : "0"), (mustUpdatePackages ? "1" : "0"));
                var response = ServerRequestManager.Post(url, postData);
                if (response == null)
                {
                    _logger.LogInfo(
                        "Не удалось получить с сервера информацию о возможности использования текущей версии клиента. Считаем, что запускаться можно.");
                    return false;
                }

                dynamic document = DynamicXmlParser.CreateFromString(response, false);
                if (document.is_exists != null && document.is_exists.ToString() == "1")
                    return true;
                if (document.is_exists == null)
                {
                    _logger.LogError("Некорректный формат ответа сервера. op84ehau7aw87");
                    return false;
                }
                _logger.LogError("Файл обновления отсутствует на сервере. fgao73wa98h9o");
            }
            catch (Exception exc)
            {
                _logger.LogException(
                    exc,
                    "Ошибка при попытке узнать есть ли на сервере пакет обновления. Возможно сервер недоступен. hfao4whfa89yse"
                    );
                GUIcommon.ShowInfo(null, Strings.Common.MsgServerUnavailable);
            }
            return false;
        }

        /// <summary>
        /// The temp file name depends only on the update type, so each download for the same type
        /// reuses one path and must first remove the previous file. A delete failure is logged and
        /// rethrown, which ProcessAutoUpdate turns into a failed update.
        /// </summary>
        void DownloadUpdate(string serverUrl, AuthInfo authInfo, UpdateType updateType)
        {
            var updateFileName = FileNameHelper.GetFileNameFromUpdateType(updateType);
            var updateDestFilePath = Path.Combine(Path.GetTempPath(), updateFileName);
            if (File.Exists(updateDestFilePath))
            {
                _logger.LogInfo("Файл обновления уже существует, пытаемся удалить. " + updateDestFilePath);
                try
                {
                    File.Delete(updateDestFilePath);
                }
                catch (Exception exc)
                {
                    _logger.LogException(exc, "Не удалось заменить файл обновления. Возможно он используется системой. f476asw3r8jke");
                    throw;
                }
                // Catches the case where Delete returned without error but the file is still
                // present; File.Create must not be reached then.
                if (File.Exists(updateDestFilePath))
                    throw new GardalorException("Не удалось заменить файл обновления. Возможно он используется системой. e5h89wh48a8");
            }

            var request = new DownloadUpdateRequest(serverUrl, authInfo, updateType);
            long offset = 0;
            using (var fs = File.Create(updateDestFilePath))
            {
                try
                {
                    using(var manager = new ServerRequestManager(request))
                    {
                        // The first chunk must arrive; its FileSize is kept only for the error
                        // message, and completion is decided solely by IsLast, not by comparing
                        // offset with the size.
                        var chunk = (FileChunk)manager.Response;
                        if(chunk == null) throw new GardalorException("Неизвестная ошибка при получении обновления. Не пришел первый пакет. jhfwa499hkher");

                        fs.Write(chunk.Chunk, 0, chunk.Chunk.Length);
                        offset += chunk.Chunk.Length;
                        var length = chunk.FileSize;
                        // Each read of manager.Response yields the next chunk. Example: a first
                        // chunk of 65536 bytes with FileSize 200000 and a missing second chunk
                        // throws with 65536 received and 200000 reported.
                        while (!chunk.IsLast)
                        {
                            chunk = (FileChunk)manager.Response;
                            if (chunk != null)
                            {
                                fs.Write(chunk.Chunk, 0, chunk.Chunk.Length);
                            }
                            else
                                throw new GardalorException(string.Format("Неизвестная ошибка при получении обновления. Не пришел очередной пакет. Принято {0} байт. Осталось {1}",
                                    offset, length));
                            offset += chunk.Chunk.Length;
                        }
                    }
                }
                catch (ServerRequestErrorException exc)
                {
                    // Server-side request errors are logged at info level and rethrown; other
                    // exceptions pass through unlogged. Either way the partly written file stays
                    // in the temp folder until the next download deletes it.
                    _logger.LogInfo(exc.Message);
                    throw;
                }
            }
        }

        readonly IMcLogger _logger = Log.Get("AutoUpdate");

        /// <summary>
        /// Returns false on every handled failure and on any exception, which
        /// ShowDownloadUpdatesDialog reports to the user. On success it starts the updater and
        /// calls ApplicationHelper.Shutdown, returning true only if that call returns.
        /// </summary>
        bool ProcessAutoUpdate(AutoUpdateLevels updateLevel, Credentials credentials, Credentials reservCredentials = null)
        {
            try
            {
                var url = ServerUrl.GetMainUrl(credentials.Host, credentials.Port);
                var updateType = new UpdateType
                {
                    UpdateLevel = updateLevel,
                    Is64Bit = Environment.Is64BitProcess,
                    UpdateTargetType = AutoUpdateType.Client
                };

                _logger.LogInfo("Начинаем закачку.");
                DownloadUpdate(url, credentials.AuthInfo, updateType);
                _logger.LogInfo("Закачка прошла успешно.");
                _logger.LogInfo("Начинаем распаковку архива.");

                // Recomputes the same path DownloadUpdate wrote to; both must derive it from the
                // same update type and temp folder.
                var updateFileName = FileNameHelper.GetFileNameFromUpdateType(updateType);
                var updateFilePath = Path.Combine(Path.GetTempPath(), updateFileName);
                var extractPath = Path.Combine(Path.GetTempPath(), "MacroscopClientUpdate");
                if (Directory.Exists(extractPath))
                {
                    _logger.LogInfo("Папка с обновлениями уже существует, пытаемся удалить. " + extractPath);
                    try
                    {
                        Directory.Delete(extractPath, true);
                        // Waits one second after the recursive delete before the existence recheck
                        // below decides whether extraction may proceed.
                        System.Threading.Thread.Sleep(1000);
                    }
                    catch (Exception exc)
                    {
                        _logger.LogException(exc, "Не удалось заменить папку с обновлениями. Возможно она используется системой. hfw44ihoae7");
                        return false;
                    }
                    if (Directory.Exists(extractPath))
                    {
                        _logger.LogInfo("Так и не удалось заменить файл обновления. Возможно она используется системой.");
                        return false;
                    }
                }
                using (ZipFile zip = new ZipFile(updateFilePath))
                {
                    // The trailing separator makes the prefix test match only paths inside the
                    // folder. Example: with extractPath C:\Temp\U, an entry "../a.dll" resolves to
                    // C:\Temp\a.dll and a path C:\Temp\U2\x does not start with C:\Temp\U\, so
                    // either aborts the update before any file is written.
                    var extractRoot = Path.GetFullPath(extractPath) + Path.DirectorySeparatorChar;
                    if (zip.Entries.Any(entry => !Path.GetFullPath(Path.Combine(extractPath, entry.FileName)).StartsWith(extractRoot, StringComparison.OrdinalIgnoreCase)))
                    {
                        _logger.LogInfo("Архив обновления содержит путь вне папки распаковки, обновление будет прервано.");
                        return false;
                    }
                    zip.ExtractAll(extractPath, ExtractExistingFileAction.OverwriteSilently);
                }
                _logger.LogInfo("Завершили распаковку архива.");
                _logger.LogInfo("Запускаем программу обновления.");

                // The updater executable is expected at the top level of the unpacked folder, not
                // in a subfolder.
                var updateProcessPath = Path.Combine(extractPath,
                    string.Format("{0}.exe", AppImage.StandardUpdateApplicationFileNameWithoutExtension));
                if (!File.Exists(updateProcessPath))
                {
                    _logger.LogInfo(string.Format(
                        "В архиве не содержится программа обновления ({0}), обновление будет прервано",
                        AppImage.StandardUpdateApplicationFileNameWithoutExtension));
                    return false;
                }

                // Reserve credentials, when present, win: the updater is told to connect to the
                // address from the settings, even though the package came from the auto-update
                // address.
                var creds = credentials.Clone();
                if (reservCredentials != null)
                    creds = reservCredentials.Clone();
                var userPassStr = CommandLineArgs.GetUserPasswordString(creds.AuthInfo);
                var userTypeStr = CommandLineArgs.GetUserTypeString(creds.AuthInfo);
                // The password is passed in the form produced by CommandLineArgs, and the current
                // version is passed so the updater knows what it replaces; a false return from the
                // launch aborts without shutting down.
                if (!ProcessHelper.LaunchProgrammSilently(updateProcessPath,
                    string.Format(
                        "-clientupdate -pname \"{0}\" -clientpath \"{1}\" -server \"{2}\"  -port \"{3}\" -user \"{4}\" -pass \"{5}\" -usertype \"{6}\"  -version \"{7}\"",
                        FixedArgumentStrings.ProcessArgumentName, AppPaths.CommonExeDirAsPath,
                        creds.Host, creds.Port, creds.AuthInfo.UserName, userPassStr,
                        userTypeStr, ProcessInfoHelper.CurrentProcessInfo.CurrentVersion), false, 120000))
                {
                    _logger.LogInfo(string.Format("Ошибка при запуске программы обновления."));
                    return false;
                }
                _logger.LogInfo("Запустили программу обновления.");
                _logger.LogInfo("Завершаем работу.");
                ApplicationHelper.Shutdown(0);
            }
            catch (Exception ex)
            {
                _logger.LogException(ex, "Не удалось обновить приложение. hfsoe48hwaew43");
                return false;
            }
            return true;
        }

        /// <summary>
        /// The result defaults to the main address. A failed request gives ServerAvailable false
        /// with that address, which makes the caller stop; a reply that cannot be turned into a Uri
        /// still gives ServerAvailable true with the main address, so the caller proceeds with the
        /// original credentials.
        /// </summary>
        GetSauUrlResponse GetSauUrl(Credentials credentials)
        {
            var retryCount = 0;
            Uri mainAddress = new Uri(ServerUrl.GetMainUrl(credentials.Host, credentials.Port));
            Uri result = new Uri(mainAddress.AbsoluteUri);
            object obj;
            try
            {
                obj = ServerRequestManager.GetDataWithRetry(new SAUAddressRequest(mainAddress.AbsoluteUri, credentials.AuthInfo, retryCount));
            }
            catch (Exception ex)
            {
                _logger.LogException(ex, "Получение адреса сервера автообновления");
                return new GetSauUrlResponse(false, result);
            }
            
            try
            {
                // Any exception here, including a null reply, is swallowed and leaves result at
                // the main address.
                result = new Uri(obj.ToString());
            }
            catch (Exception)
            {
            }
            return new GetSauUrlResponse(true, result);
        }
    }
}
