/*
 * Turns a server status value and an info text into the three strings a status panel shows. The
 * control class only loads its markup. The view model's properties all have private setters, so
 * UpdateStatus is the only way to change them from outside. Each call first stores both arguments,
 * then a switch on the status rewrites the display strings, taking the status and error lines from
 * localized resources.
 */
using System.Windows.Controls;
using GUISDK.Helpers;

namespace Gardalor.GUI.ServerStatusInfo
{
    public partial class ServerStatusInfo : UserControl
    {
        public ServerStatusInfo()
        {
            InitializeComponent();
        }
    }

    /// <summary>
    /// Every property is read and written through the base class's NotifyPropertyGet and
    /// NotifyPropertySet helpers, keyed by the property expression.
    /// </summary>
    public class ServerStatusInfoViewModel : BaseViewModel
    {
        public UiServerStatus ServerStatus
        {
            get
            {
                return NotifyPropertyGet(() => ServerStatus);
            }
            private set
            {
                NotifyPropertySet(() => ServerStatus, value);
            }
        }

        public string ServerStatusText
        {
            get
            {
                return NotifyPropertyGet(() => ServerStatusText);
            }
            private set
            {
                NotifyPropertySet(() => ServerStatusText, value);
            }
        }

        public string ErrorInfoText
        {
            get
            {
                return NotifyPropertyGet(() => ErrorInfoText);
            }
            private set
            {
                NotifyPropertySet(() => ErrorInfoText, value);
            }
        }

        public string ServerInfoText
        {
            get
            {
                return NotifyPropertyGet(() => ServerInfoText);
            }
            private set
            {
                NotifyPropertySet(() => ServerInfoText, value);
            }
        }

        public void UpdateStatus(UiServerStatus serverStatus, string serverInfoText)
        {
            ServerStatus = serverStatus;
            ServerInfoText = serverInfoText;

            // Each listed case sets all three texts, so no text from the previous status is left
            // behind. A status without a case keeps the earlier status and error texts and gets
            // only the new info text from the assignments above.
            switch (serverStatus)
            {
                // Unknown changes no display text, so the panel keeps what the previous status
                // left, apart from the info text already assigned above.
                case UiServerStatus.Unknown:
                    break;
                case UiServerStatus.Stopped:
                    ServerStatusText = Localization.Strings.GUI.ServerStatusInfo.ServerStopped;
                    ErrorInfoText = string.Empty;
                    // Stopped blanks the info text even though it was just set from the argument,
                    // so a stopped server shows no extra info.
                    ServerInfoText = string.Empty;
                    break;
                case UiServerStatus.ActiveWithErrors:
                    // This is the same resource as the plain active case plus a trailing period,
                    // paired with the non-critical error line.
                    ServerStatusText = Localization.Strings.GUI.ServerStatusInfo.ServerIsActive + @".";
                    ErrorInfoText = Localization.Strings.GUI.ServerStatusInfo.NonCriticalErrors;
                    ServerInfoText = serverInfoText;
                    break;
                case UiServerStatus.Active:
                    ServerStatusText = Localization.Strings.GUI.ServerStatusInfo.ServerIsActive;
                    ErrorInfoText = string.Empty;
                    ServerInfoText = serverInfoText;
                    break;
                case UiServerStatus.ActiveWithCriticalErrors:
                    // With critical errors, loading or a license error, the status line is blank
                    // and only the error line, if any, and the info text are shown.
                    ServerStatusText = string.Empty;
                    ErrorInfoText = Localization.Strings.GUI.ServerStatusInfo.CriticalErrors;
                    ServerInfoText = serverInfoText;
                    break;
                case UiServerStatus.Loading:
                    ServerStatusText = string.Empty;
                    ErrorInfoText = string.Empty;
                    ServerInfoText = serverInfoText;
                    break;
                case UiServerStatus.LicenseError:
                    ServerStatusText = string.Empty;
                    ErrorInfoText = Localization.Strings.Common.MsgIncorrectLicense;
                    ServerInfoText = serverInfoText;
                    break;
            }
        }
    }
}
