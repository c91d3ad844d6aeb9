/*
 * Sets the embedded browser's rendering mode for the running executable. It reads the WebBrowser
 * control's installed IE major version and maps it to a FEATURE_BROWSER_EMULATION value. That
 * value is written as a DWORD under the current user's key, named after the process executable. On
 * 64-bit Windows the value is written to both the 32-bit registry view and the default view. Any
 * failure is logged with the detected version and app name and is not rethrown, so the caller
 * always carries on.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Gardalor.GUI.Oauth2
{
	public static class InternetExplorerIntegrationFixer
	{
		/// <summary>
		/// Key path below the opened hive; the same path is used in every registry view written.
		/// </summary>
		private static readonly string FeatureBrowserEmulationRegPath = @"Microsoft\Internet Explorer\Main\FeatureControl\FEATURE_BROWSER_EMULATION".ToRegistryPath();
		private static readonly IMcLogger EmailOauth2Logger = "EmailOauth2".GetLogger();

		/// <summary>
		/// The values are the DWORD numbers stored in the emulation key; only Version11Edge,
		/// Version11, Version10Standards, Version9, Version8Standards and Version7 are ever chosen
		/// below.
		/// </summary>
		private enum BrowserEmulationVersion
		{
			/// <summary>
			/// Windows Internet Explorer 11. Webpages are displayed in IE11 edge mode, regardless of the declared !DOCTYPE directive. 
			/// </summary>
			Version11Edge = 11001,

			/// <summary>
			/// Windows Internet Explorer 11. Webpages containing standards-based !DOCTYPE directives are displayed in IE11 Standards mode. 
			/// </summary>
			Version11 = 11000,

			/// <summary>
			/// Windows Internet Explorer 10 Standards mode. Webpages containing standards-based !DOCTYPE directives are displayed in IE10 Standards mode. 
			/// </summary>
			Version10Standards = 10001,

			/// <summary>
			/// Windows Internet Explorer 10. Webpages containing standards-based !DOCTYPE directives are displayed in IE10 mode. 
			/// </summary>
			Version10 = 10000,

			/// <summary>
			/// Windows Internet Explorer 9. Webpages containing standards-based !DOCTYPE directives are displayed in IE9 mode.
			/// </summary>
			Version9 = 9000,

			/// <summary>
			/// Windows Internet Explorer 9, Standards mode. Webpages are displayed in IE9 Standards mode. 
			/// </summary>
			Version9Standards = 9999,

			/// <summary>
			/// Windows Internet Explorer 8, Standards mode. Webpages are displayed in IE8 Standards mode.
			/// </summary>
			Version8Standards = 8888,

			/// <summary>
			/// Windows Internet Explorer 8. Webpages containing standards-based !DOCTYPE directives are displayed in IE8 mode.
			/// </summary>
			Version8 = 8000,

			/// <summary>
			/// Windows Internet Explorer 7. Webpages containing standards-based !DOCTYPE directives are displayed in IE7 mode. In this mode, the !DOCTYPE directive is ignored.
			/// </summary>
			Version7 = 7000,

			/// <summary>
			/// Internet Explorer Win7 mode. Default Value For Internet Explorer 11.
			/// </summary>
			Default = 0
		}

		/// <summary>
		/// If the application is a browser hosting WebBrowser Control then you change the FEATURE_BROWSER_EMULATION category
		/// so that it render the content as per highest available version of IE.
		/// </summary>
		public static void TrySetAppropriateIeVersionForWebControl()
		{
			using (Process currentProcess = Process.GetCurrentProcess())
			{
				// The value name is the bare executable file name, e.g. process "Foo" gives
				// "Foo.exe", so every copy of the program with that file name shares one setting.
				string appName = currentProcess.ProcessName + ".exe";
				// Starts as an empty Version so the catch message still has a version to print if
				// creating the control throws.
				var ieVersion = new Version();

				try
				{
					BrowserEmulationVersion ieMode;
					// A throwaway control is created only to read its version and is disposed
					// right away.
					using (var webBrowser = new WebBrowser())
					{
						ieVersion = webBrowser.Version;
					}

					// For IE 7+ - set the appropriate IE version. If IE version not supported, then let IE11 handle it.
					switch (ieVersion.Major)
					{
						case 11: { ieMode = BrowserEmulationVersion.Version11Edge; break; }
						case 10: { ieMode = BrowserEmulationVersion.Version10Standards; break; }
						case 9: { ieMode = BrowserEmulationVersion.Version9; break; }
						case 8: { ieMode = BrowserEmulationVersion.Version8Standards; break; }
						// Majors above 11 get plain IE11 mode and anything below 8 gets IE7 mode,
						// e.g. major 12 gives 11000 and major 6 gives 7000.
						default: { ieMode = ieVersion.Major > 11 ? BrowserEmulationVersion.Version11 : BrowserEmulationVersion.Version7; break; }
					}

					if (Environment.Is64BitOperatingSystem)
					{
						// On a 64-bit system the 32-bit registry view gets the value as well.
						WriteToRegistryFeatureBrowserEmulationForApplication(RegistryView.Registry32, ieMode, appName);
					}
					// The default view follows the bitness of the running process, so this write
					// always happens.
					WriteToRegistryFeatureBrowserEmulationForApplication(RegistryView.Default, ieMode, appName);
				}
				catch (Exception ex)
				{
					// The error is only logged, so the browser is still created, just without a
					// new emulation value.
					EmailOauth2Logger.LogException(ex, $"Failed to register IE versions ({ieVersion}) as a built-in browser, for application {appName}");
				}
			}
		}


		/// <summary>
		/// Opens the current-user hive in the given view, creates the key path if it is missing,
		/// and overwrites any existing value for the app.
		/// </summary>
		private static void WriteToRegistryFeatureBrowserEmulationForApplication(RegistryView regView, BrowserEmulationVersion browserEmulationVersion, string appName)
		{
			using (var regKeyHklm = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, regView))
			using (var subKey = regKeyHklm.CreateSubKey(FeatureBrowserEmulationRegPath))
			{
				// A null key is logged and the write is skipped instead of throwing.
				if (subKey == null)
				{
					EmailOauth2Logger.LogError($"Failed to open / create a branch ({FeatureBrowserEmulationRegPath}) Registry ({regView})");
					return;
				}

				subKey.SetValue(appName, (int)browserEmulationVersion, RegistryValueKind.DWord);
			}
		}
	}
}
