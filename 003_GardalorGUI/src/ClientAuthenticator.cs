/*
 * Logs the client in and loads the server configuration. Authenticate first tries credentials from
 * the command line. If they are incomplete or fail, it falls back to an authentication service
 * that may call back into TryAuthorize. Every login attempt runs auto-update, fetches the common
 * config and missing plan images under a wait dialog, then checks language licensing. On success
 * the accepted credentials are written back to the command-line arguments and the config is
 * installed. Local display settings are applied, the clock is synced with the server, and
 * Authorized is published.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Gardalor.ActiveDirectory;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Gardalor.GUI.Authentication;
using Gardalor.GUI.Configurator;
using Gardalor.PlatformDependent.SystemClock.Exceptions;
using Gardalor.PlatformServices;
using Gardalor.RealTimeFrameProviding;
using Gardalor.SelfDiagnostics.Issues;
using GUISDK.Controls;
using GUISDK.Helpers;
using Localization.Strings.Configurator;
using ConfigStorage = Localization.Strings.Configurator.ConfigStorage;
using GUIStrings = Localization.Strings.GUI;

namespace Gardalor.GUI
{
	public class ClientAuthenticator : IAuthenticator, IServerLogger
	{
		private readonly CommandLineArgs _commandLineArgsObj;

		private readonly ICommonConfigController _commonConfigController;

		private readonly IPlatformServicesProvider _platformServicesProvider;

		private readonly IViewerTitleParametersEdit _viewerTitleParameters;

		/// <summary>
		/// One instance is shared by every login attempt this object makes, through
		/// ProcessAutoUpdate.
		/// </summary>
		private readonly AutoUpdateRoutines _autoUpdateRoutines;

		public ClientAuthenticator(CommandLineArgs commandLineArgsObj, ICommonConfigController commonConfigController, IPlatformServicesProvider platformServicesProvider, IViewerTitleParametersEdit viewerTitleParameters)
		{
			if (commandLineArgsObj == null)
			{
				throw new ArgumentNullException("commandLineArgsObj");
			}
			if (commonConfigController == null)
			{
				throw new ArgumentNullException("commonConfigController");
			}
			if (platformServicesProvider == null)
			{
				throw new ArgumentNullException("platformServicesProvider");
			}
			if (viewerTitleParameters == null)
			{
				throw new ArgumentNullException("viewerTitleParameters");
			}
			_commandLineArgsObj = commandLineArgsObj;
			_commonConfigController = commonConfigController;
			_platformServicesProvider = platformServicesProvider;
			_viewerTitleParameters = viewerTitleParameters;
			_autoUpdateRoutines = new AutoUpdateRoutines();
		}

		public void Dispose()
		{
		}

		/// <summary>
		/// Raised after a config has been received when the language check fails; the login itself
		/// still goes on.
		/// </summary>
		public event Action TranslationLicenceError;

		/// <summary>
		/// Raised only when a server connection exception occurs while receiving the config;
		/// IssueHasBeenResolvedItself is never raised in this class.
		/// </summary>
		public event IssueDetected IssueHasBeenDetected;

        public event IssueDetected IssueHasBeenResolvedItself;

        public bool Authenticate()
        {
            try
            {
                Credentials credentials = new Credentials
                {
                    ServerAddress = _commandLineArgsObj.ServerIp,
                    ServerPort = _commandLineArgsObj.ServerPort
                };
                credentials.LoginData.UserName = _commandLineArgsObj.UserName;
                credentials.LoginData.Password = _commandLineArgsObj.PassHash;
                // Any external flag maps to ActiveDirectoryExternal, which is the only user type
                // that gets the older-password retry in GetConfigFromServer.
                credentials.LoginData.UserType = ((!_commandLineArgsObj.IsExternalUser) ? UserType.Standart : UserType.ActiveDirectoryExternal);
                CommonConfig commonConfig = null;
                // The silent login is tried only when address, a nonzero port and a user name are
                // all given. Otherwise, or if it returns null, the interactive path below runs.
                if (credentials.ServerAddress != "" && credentials.ServerPort != 0 && credentials.LoginData.UserName != "")
                {
                    commonConfig = TryLoginToServerAndGetConfig(credentials);
                }
                if (commonConfig == null)
                {
                    IAuthenticationService authenticationService = AuthenticationServiceFactory.Create();
                    // When an address is known, the credential name also carries server info built
                    // from that address and port; otherwise it holds only the client name.
                    CredentialName name = (!string.IsNullOrEmpty(credentials.ServerAddress)) ? new CredentialName(ConfigStorage.ClientName, GlobalVars.GetDefaultServerInfo(credentials.ServerAddress, credentials.ServerPort)) : new CredentialName(ConfigStorage.ClientName);
                    // This object is passed both as the authenticator and as the server logger,
                    // and the service replaces credentials through the out parameter. It is
                    // disposed on both outcomes.
                    if (!authenticationService.Authenticate(this, this, name, out credentials))
                    {
                        authenticationService.Dispose();
                        return false;
                    }
                    authenticationService.Dispose();
                    // TryAuthorize only reports success and throws its config away, so a full
                    // login attempt is made again with the credentials the service returned.
                    commonConfig = TryLoginToServerAndGetConfig(credentials);
                    if (commonConfig == null)
                    {
                        return false;
                    }
                }
                // The credentials stored here may differ from those given. The AD fallback can
                // rewrite password and user type in place, and any non-Standart type sets
                // IsExternalUser to true.
                _commandLineArgsObj.ServerIp = credentials.ServerAddress;
                _commandLineArgsObj.ServerPort = credentials.ServerPort;
                _commandLineArgsObj.UserName = credentials.LoginData.UserName;
                _commandLineArgsObj.PassHash = credentials.LoginData.Password;
                _commandLineArgsObj.IsExternalUser = credentials.LoginData.UserType != UserType.Standart;
                _commonConfigController.SetCommonConfig(commonConfig);
                InterClientChannelEx.SetCredentials(credentials);
                // The local config is keyed by the common config's Id, so Id X is read from
                // "X.LocalConf" under the local config root.
                string localConfigFileName = string.Concat(commonConfig.Id, ".LocalConf");
                string localConfigPath = Path.Combine(CoreFolders.GetLocalConfigRoot(), localConfigFileName);
                if (FileHelper.FileExists(localConfigPath))
                {
                    try
                    {
                        LocalConfig localConfig;
                        using (MemoryStream memoryStream = new MemoryStream(FileHelper.ReadAllBytes(localConfigPath)))
                        {
                            localConfig = DtoWrapperHelper.GetConfigFromStream<LocalConfig>(memoryStream);
                            localConfig.ValidateAndRepair();
                        }
                        // Proxy mode needs both the local proxy setting and more than one server
                        // in the common config.
                        GlobalVars.IsProxyMode = (localConfig.IsProxyServers && commonConfig.ServersCount > 1);
                        // The debug info type takes precedence over the main one. When neither
                        // flag is true, the viewer's info type is left as it was.
                        if (localConfig.IsShowDebugVideoInfo == true)
                        {
                            _viewerTitleParameters.UpdateInfoType(ViewerTitleInfoType.Debug);
                        }
                        else if (localConfig.IsShowVideoInfo == true)
                        {
                            _viewerTitleParameters.UpdateInfoType(ViewerTitleInfoType.Main);
                        }
                        _viewerTitleParameters.CaptionParameters = localConfig.VideoViewerCaptionParameters;
                    }
                    catch (Exception ex)
                    {
                        // A bad or unreadable local config file is only logged and does not abort
                        // the login.
                        LogHelper.ErrorException(ex, "Не удалось загрузить файл локальной конфигурации сразу после авторизации.");
                    }
                }
                ClientConfigHolder.Initialize();
                // Clock sync runs under a wait dialog. A sync failure is only logged as a warning,
                // and the null result of the dialog is not used.
                using (var waitDialog = new WaitDialog(null, ConfiguratorMain.ConnectingToServer, host =>
                {
                    ISystemClock systemClock = _platformServicesProvider.GetSystemClock();
                    try
                    {
                        systemClock.SynchronizeWithServer(credentials.ServerAddress);
                    }
                    catch (SynchronizeSystemTimeException ex)
                    {
                        LogHelper.Warn(ex.ToString());
                    }
                    return null;
                }))
                {
                    waitDialog.Run();
                }
                // If the host name lookup fails, an empty name is still sent in the client log
                // below.
                string hostName = "";
                try
                {
                    hostName = Dns.GetHostName();
                }
                catch (Exception ex2)
                {
                    LogHelper.ErrorException(ex2, "Не удалось узнать имя хоста.");
                }
                User user = InterClientChannelEx.CurrentUser;
                // The client log entry is sent only when the channel knows the current user.
                if (user != null)
                {
                    CoreServerChannelEx.ClientLog(user.Id, GlobalVars.ApplicationId, hostName);
                }
                AppEventAggregator.Publish(AppEvents.Authorized);
                LogHelper.GetLogger("Authentification").LogInfo(string.Format("Успешная авторизация: {0}.", user != null ? user.Name : string.Empty));
                ClientCoreEx.GenerateCoreEventOnServer(CoreEvent.CreateSystemEvent(new AuthorizationEvent(), CoreServerChannelEx.GetInitiator(), EventCategories.Common));
                ExtraOperations.Start(ClientSettings.Instance.GetExtraOperationsSettings());
                return true;
            }
            catch (Exception exc)
            {
                // Any exception not handled above ends the login with false after being logged.
                LogHelper.ErrorException(exc, "");
                return false;
            }
        }

		/// <summary>
		/// Runs a full login attempt, with auto-update, config and plans, just to report success;
		/// the received config is discarded.
		/// </summary>
		bool IAuthenticator.TryAuthorize(Credentials credentials)
		{
			return TryLoginToServerAndGetConfig(credentials) != null;
		}

		/// <summary>
		/// Returns a copy made by CloneHelper.Clone, not the holder's own instance, or null when
		/// the holder has no config. Connection failures are rethrown as they are and are never
		/// retried with older AD password formats.
		/// </summary>
		private CommonConfig GetConfigFromServer(Credentials credentials)
		{
			try
			{
				ClientConfigHolder.LoadConfig(credentials);
				CommonConfig receivedConfig = ClientConfigHolder.ClientCmnConfig;
				if (receivedConfig == null)
				{
					return null;
				}
				return CloneHelper.Clone<CommonConfig>(receivedConfig);
			}
			catch (ConfigProviderServConnException)
			{
				throw;
			}
			catch (ConfigProviderException)
			{
				// Only external AD users get the retry. For everyone else, and when the retry
				// fails, the original ConfigProviderException is rethrown.
				if (credentials.LoginData.UserType != UserType.ActiveDirectoryExternal)
				{
					throw;
				}
				CommonConfig result;
				if (!this.TryGetConfigWithOldUnencryptedAdPasswordIfNeed(credentials, out result))
				{
					throw;
				}
				return result;
			}
		}

		/// <summary>
		/// Auto-update is skipped when NoAutoUpdate is set on ClientCoreEx's command line. Notice
		/// of a failed earlier update is given regardless of that flag.
		/// </summary>
		private void ProcessAutoUpdate(Credentials credentials)
		{
			if (!ClientCoreEx.GetCommandLine().NoAutoUpdate)
			{
				this._autoUpdateRoutines.CheckVersionAndUpdateIfNeed(credentials);
			}
			if (ClientCoreEx.GetCommandLine().UnsuccessfullUpdate)
			{
				this._autoUpdateRoutines.NotifyAboutUnsuccessfullUpdate();
			}
		}

		private CommonConfig TryLoginToServerAndGetConfig(Credentials credentials)
		{
			try
			{
				// Any auto-update failure aborts this attempt with null before the config is
				// requested.
				this.ProcessAutoUpdate(credentials);
			}
			catch (Exception exc)
			{
				LogHelper.ErrorException(exc, "TryLoginToServerAndGetConfig -> ProcessAutoUpdate");
				return null;
			}
			CommonConfig commonConfig = this.TryReceiveCommonConfig(credentials);
			if (commonConfig == null)
			{
				return null;
			}
			ServerLoginTypesHolder serverLoginTypesHolder = new ServerLoginTypesHolder(ClientActionControllerEx.ActionController.EventDescriptions);
			// The user's group is found from the login data, and its forbidden analytic modules
			// are handed to the login-types holder.
			UserGroup group = commonConfig.TryGetStandartAuthenticatedUserOrActiveDirectoryUserWithoutAuthentication(credentials.LoginData).Group;
			serverLoginTypesHolder.ForbiddenAnaliticModulesIds = group.ForbiddenAnaliticModules;
			ClientLanguageChecker clientLanguageChecker = new ClientLanguageChecker(commonConfig.GetAllowedLanguage());
			LanguageCheckResult languageCheckResult = clientLanguageChecker.Check();
			// A failed language check does not block the login. The warning is shown on the UI
			// thread through InvokeIfRequired, the licence event is raised, and the config is
			// still returned.
			if (languageCheckResult.CheckFail)
			{
				string errorMessage = languageCheckResult.ErrorMessage;
				if (!string.IsNullOrEmpty(errorMessage))
				{
					Invoking.InvokeIfRequired(delegate
					{
						GUIcommon.ShowInfo(errorMessage, GUIStrings.GUIcommon.InformationTitle, McMessageBoxButton.OK, MessageBoxType.Warning);
					});
				}
				if (this.TranslationLicenceError != null)
				{
					this.TranslationLicenceError();
				}
			}
			return commonConfig;
		}

		/// <summary>
		/// Receives config and plans inside a wait dialog. Product-type, connection and other
		/// config provider errors show the exception message and publish ExitRequested. Any other
		/// error shows a can't-find-server message and logs it without asking to exit. All of these
		/// return null.
		/// </summary>
		private CommonConfig TryReceiveCommonConfig(Credentials credentials)
		{
			try
			{
				string text = ConfiguratorMain.ConnectingToServer;
				using (var waitDialog = new WaitDialog(null, text, host => this.ReceiveCommonConfigAndPlans(credentials)))
				{
					waitDialog.Run();
					return waitDialog.Result as CommonConfig;
				}
			}
			catch (ConfigProviderProductTypeException ex)
			{
				string warning;
				ProductTypeChecker.CheckProductTypesWithWarning(AppWorkModeHelper.GetCurrentWorkMode(), ServerChannelEx.ServerProductType, ServerChannelEx.ClientProductType, ServerChannelEx.ClientProductType, GUIStrings.AutoUpdate.DifferentTypesWarning, out warning);
				GUIcommon.ShowInfo(ex.Message);
				AppEventAggregator.Publish(AppEvents.ExitRequested);
			}
			catch (ConfigProviderServConnException ex2)
			{
				// The issue starts processing with the server address before subscribers are told
				// a connection loss was detected.
				IssueInformation issueInformation = new IssueInformation(IssueCode.ConnectToServerLost);
				issueInformation.StartProcessing(credentials.Address);
				IssueInformation issueInformation2 = issueInformation;
				if (this.IssueHasBeenDetected != null)
				{
					this.IssueHasBeenDetected(issueInformation2);
				}
				GUIcommon.ShowInfo(ex2.Message);
				AppEventAggregator.Publish(AppEvents.ExitRequested);
			}
			catch (ConfigProviderException ex3)
			{
				GUIcommon.ShowInfo(ex3.Message);
				AppEventAggregator.Publish(AppEvents.ExitRequested);
			}
			catch (Exception exc)
			{
				GUIcommon.ShowInfo(string.Format(ConfigStorage.CantFindServer, credentials.Address));
				LogHelper.ErrorException(exc, string.Format("Exception occurred while TryReceiveCommonConfig from server: {0}", credentials.Address));
			}
			return null;
		}

		private CommonConfig ReceiveCommonConfigAndPlans(Credentials credentials)
		{
			CommonConfig configFromServer = this.GetConfigFromServer(credentials);
			// Plans load only after the config arrives. LoadPlans does nothing when the config or
			// its plan list is null.
			ClientAuthenticator.LoadPlans(credentials, configFromServer);
			return configFromServer;
		}

		/// <summary>
		/// Plan images are cached under plan cache root, then config Id, then image Id. Uncached
		/// ids are collected, and the server is asked which of them no longer exist. The rest are
		/// downloaded. For example, with plans A, B and C where A is cached and the server reports
		/// C missing, only B is fetched. Stale files are pruned afterwards.
		/// </summary>
		private static void LoadPlans(Credentials credentials, CommonConfig commonConfig)
		{
			try
			{
				if (commonConfig != null && commonConfig.Plans != null)
				{
					List<Guid> list = new List<Guid>();
					for (int i = 0; i < commonConfig.Plans.Count; i++)
					{
						string path = Path.Combine(CoreFolders.GetPlanCacheRoot(), commonConfig.Id.ToString(), commonConfig.Plans[i].ImageId.ToString());
						if (!FileHelper.FileExists(path))
						{
							list.Add(commonConfig.Plans[i].ImageId);
						}
					}
					if (list.Count > 0)
					{
						ConfigProvider configProvider = new ConfigProvider(GlobalVars.GetDefaultServerInfo(credentials.ServerAddress, credentials.ServerPort), credentials.LoginData, 60000);
						// A null result, or one that is not a List of Guid, counts as "none
						// missing", so every uncached id is requested.
						List<Guid> list2 = (configProvider.GetNonExistedPlans(list) as List<Guid>) ?? new List<Guid>();
						for (int j = 0; j < list.Count; j++)
						{
							// Each download is guarded on its own, so one failed plan does not
							// stop the others or the pruning.
							try
							{
								if (!list2.Contains(list[j]))
								{
									byte[] plan = configProvider.GetPlan(list[j]);
									if (plan != null)
									{
										FileHelper.WriteAllBytes(Path.Combine(CoreFolders.GetPlanCacheRoot(), commonConfig.Id.ToString(), list[j].ToString()), plan);
									}
								}
							}
							catch (Exception exc)
							{
								LogHelper.ErrorException(exc, "Не удалось считать и сохранить план на клиенте");
							}
						}
					}
					// Pruning runs even when nothing had to be downloaded.
					ClientAuthenticator.RemoveNonActualPlans(commonConfig);
				}
			}
			catch (Exception exc2)
			{
				LogHelper.ErrorException(exc2, "Error occurred during plans' images loading");
			}
		}

		/// <summary>
		/// Removes files in this config's plan folder whose Guid name matches no plan in the
		/// config. Files not named as a Guid are only warned about. A failure on one file does not
		/// stop the loop.
		/// </summary>
		private static void RemoveNonActualPlans(CommonConfig commonConfig)
		{
			string text = Path.Combine(CoreFolders.GetPlanCacheRoot(), commonConfig.Id.ToString());
			if (!Directory.Exists(text))
			{
				return;
			}
			foreach (string text2 in Directory.GetFiles(text))
			{
				try
				{
					Guid imageId;
					if (!Guid.TryParse(Path.GetFileName(text2), out imageId))
					{
						LogHelper.Warn(string.Format("Wrong file in folder with plan images: {0}", text2));
					}
					else if (PlansCommonProcessor.GetPlansIndexByImageId(imageId, commonConfig.Plans) < 0)
					{
						FileHelper.TryDeleteFileSilently(text2);
					}
				}
				catch (Exception exc)
				{
					LogHelper.ErrorException(exc, "Error occurred during deleting plans");
				}
			}
		}

		/// <summary>
		/// Asks the server for its version. An empty version string skips parsing, so serverVersion
		/// stays 1.0 for the base64 comparison. A parsed version below VersionWithEncryptedPassword
		/// also takes the older format. An unparsable version takes no fallback.
		/// </summary>
		private bool TryGetConfigWithOldUnencryptedAdPasswordIfNeed(Credentials credentials, out CommonConfig config)
		{
			config = null;
			try
			{
				ServerInfoEx serverInfoEx = (ServerInfoEx)ServerChannelEx.RequestServer(new ServerInfoRequest(credentials.Address));
				Version versionWithBase64 = ActiveDirectoryUser.VersionWithBase64EncodedPassword;
				Version versionWithEncryption = ActiveDirectoryUser.VersionWithEncryptedPassword;
				Version serverVersion = new Version(1, 0);
				if (string.IsNullOrEmpty(serverInfoEx.ServerVersion) || (Version.TryParse(serverInfoEx.ServerVersion, out serverVersion) && serverVersion < versionWithEncryption))
				{
					string decryptedPassword = ActiveDirectoryUser.GetDecryptedPassword(credentials.LoginData.Password);
					if (serverVersion < versionWithBase64)
					{
						// The credentials object is changed in place, so the caller's Authenticate
						// later stores this re-encoded password and type.
						credentials.LoginData.Password = decryptedPassword;
						credentials.LoginData.UserType = UserType.ActiveDirectoryUnencrypted;
					}
					else
					{
						credentials.LoginData.Password = Common.EncryptString(decryptedPassword);
						credentials.LoginData.UserType = UserType.ActiveDirectoryEncrypted;
					}
					ClientConfigHolder.LoadConfig(credentials);
					config = ClientConfigHolder.ClientCmnConfig;
					if (config != null)
					{
						return true;
					}
				}
			}
			catch (Exception exc)
			{
				LogHelper.ErrorException(exc, "Ошибка при попытке подключиться с данными Active Directory к старой версии ПО");
			}
			// False means no fallback applied or it failed, and GetConfigFromServer then rethrows
			// the original exception.
			return false;
		}
	}
}
