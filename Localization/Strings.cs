namespace Localization
{
    public static class Strings
    {
        public static class AutoVPRSPlugin
        {
            public static class ExportControlMain
            {
                public static string CSVFiles => LocalizationManager.Instance.Translate("AutoVPRSPlugin.ExportControlMain.CSVFiles");
            }
        }

        public static class ClientLib
        {
            public static string CloudConnectionError => LocalizationManager.Instance.Translate("ClientLib.CloudConnectionError");

            public static string ConnectingToCloud => LocalizationManager.Instance.Translate("ClientLib.ConnectingToCloud");

            public static string EmptyCloudConnection => LocalizationManager.Instance.Translate("ClientLib.EmptyCloudConnection");

            public static string MergeBaseInfo => LocalizationManager.Instance.Translate("ClientLib.MergeBaseInfo");

            public static string MergeInfoFaceRecognition => LocalizationManager.Instance.Translate("ClientLib.MergeInfoFaceRecognition");

            public static string MergeInfoPlateRecognition => LocalizationManager.Instance.Translate("ClientLib.MergeInfoPlateRecognition");

            public static string NoOneSystemException => LocalizationManager.Instance.Translate("ClientLib.NoOneSystemException");

            public static string OnlyCloudCameras => LocalizationManager.Instance.Translate("ClientLib.OnlyCloudCameras");

            public static string PeerToPeerError => LocalizationManager.Instance.Translate("ClientLib.PeerToPeerError");

            public static string UnionConnectionError => LocalizationManager.Instance.Translate("ClientLib.UnionConnectionError");
        }

        public static class Common
        {
            public static string DialogNoValue => LocalizationManager.Instance.Translate("Common.DialogNoValue");

            public static string DialogOkValue => LocalizationManager.Instance.Translate("Common.DialogOkValue");

            public static string DialogTitle => LocalizationManager.Instance.Translate("Common.DialogTitle");

            public static string MsgIncorrectLicense => LocalizationManager.Instance.Translate("Common.MsgIncorrectLicense");

            public static string MsgSauUnavailable => LocalizationManager.Instance.Translate("Common.MsgSauUnavailable");

            public static string MsgServerUnavailable => LocalizationManager.Instance.Translate("Common.MsgServerUnavailable");

            public static string MsgWrongAuthentificate => LocalizationManager.Instance.Translate("Common.MsgWrongAuthentificate");

            public static class Action
            {
                public static string ApplicationsDialogFilter => LocalizationManager.Instance.Translate("Common.Action.ApplicationsDialogFilter");

                public static string CameraOutputNumber => LocalizationManager.Instance.Translate("Common.Action.CameraOutputNumber");

                public static string CameraOutputValue => LocalizationManager.Instance.Translate("Common.Action.CameraOutputValue");

                public static string CameraOutputValueActivated => LocalizationManager.Instance.Translate("Common.Action.CameraOutputValueActivated");

                public static string CameraOutputValueDeactivated => LocalizationManager.Instance.Translate("Common.Action.CameraOutputValueDeactivated");

                public static string CancelButton => LocalizationManager.Instance.Translate("Common.Action.CancelButton");

                public static string ErrorLabel => LocalizationManager.Instance.Translate("Common.Action.ErrorLabel");

                public static string ExternalAppPathHelpButtonText => LocalizationManager.Instance.Translate("Common.Action.ExternalAppPathHelpButtonText");

                public static string ExternalAppPathHelpText => LocalizationManager.Instance.Translate("Common.Action.ExternalAppPathHelpText");

                public static string ExternalApplicationArguments => LocalizationManager.Instance.Translate("Common.Action.ExternalApplicationArguments");

                public static string ExternalApplicationPath => LocalizationManager.Instance.Translate("Common.Action.ExternalApplicationPath");

                public static string OKButton => LocalizationManager.Instance.Translate("Common.Action.OKButton");

                public static string PresetNumberLabel => LocalizationManager.Instance.Translate("Common.Action.PresetNumberLabel");

                public static string RecTimeLabel => LocalizationManager.Instance.Translate("Common.Action.RecTimeLabel");

                public static string SMSAddGSMModem => LocalizationManager.Instance.Translate("Common.Action.SMSAddGSMModem");

                public static string SMSComPortsNotFound => LocalizationManager.Instance.Translate("Common.Action.SMSComPortsNotFound");

                public static string SMSDefaultModemName => LocalizationManager.Instance.Translate("Common.Action.SMSDefaultModemName");

                public static string SMSEditGSMModem => LocalizationManager.Instance.Translate("Common.Action.SMSEditGSMModem");

                public static string SMSGSMModemLabel => LocalizationManager.Instance.Translate("Common.Action.SMSGSMModemLabel");

                public static string SMSModemComPort => LocalizationManager.Instance.Translate("Common.Action.SMSModemComPort");

                public static string SMSModemDataBits => LocalizationManager.Instance.Translate("Common.Action.SMSModemDataBits");

                public static string SMSModemEmptyNameError => LocalizationManager.Instance.Translate("Common.Action.SMSModemEmptyNameError");

                public static string SMSModemName => LocalizationManager.Instance.Translate("Common.Action.SMSModemName");

                public static string SMSModemParityControl => LocalizationManager.Instance.Translate("Common.Action.SMSModemParityControl");

                public static string SMSModemParityControlItem1 => LocalizationManager.Instance.Translate("Common.Action.SMSModemParityControlItem1");

                public static string SMSModemParityControlItem2 => LocalizationManager.Instance.Translate("Common.Action.SMSModemParityControlItem2");

                public static string SMSModemParityControlItem3 => LocalizationManager.Instance.Translate("Common.Action.SMSModemParityControlItem3");

                public static string SMSModemParityControlItem4 => LocalizationManager.Instance.Translate("Common.Action.SMSModemParityControlItem4");

                public static string SMSModemParityControlItem5 => LocalizationManager.Instance.Translate("Common.Action.SMSModemParityControlItem5");

                public static string SMSModemSettingsTitle1 => LocalizationManager.Instance.Translate("Common.Action.SMSModemSettingsTitle1");

                public static string SMSModemSettingsTitle2 => LocalizationManager.Instance.Translate("Common.Action.SMSModemSettingsTitle2");

                public static string SMSModemStopBits => LocalizationManager.Instance.Translate("Common.Action.SMSModemStopBits");

                public static string SMSModemTransferSpeed => LocalizationManager.Instance.Translate("Common.Action.SMSModemTransferSpeed");

                public static string SMSModemTransferSpeedMeasure => LocalizationManager.Instance.Translate("Common.Action.SMSModemTransferSpeedMeasure");

                public static string SMSRemoveGSMModem => LocalizationManager.Instance.Translate("Common.Action.SMSRemoveGSMModem");

                public static string SMSSend => LocalizationManager.Instance.Translate("Common.Action.SMSSend");

                public static string SMSSendError => LocalizationManager.Instance.Translate("Common.Action.SMSSendError");

                public static string SMSTelephoneNumber => LocalizationManager.Instance.Translate("Common.Action.SMSTelephoneNumber");

                public static string SMSText => LocalizationManager.Instance.Translate("Common.Action.SMSText");

                public static string SetExternalApplicationButtonHint => LocalizationManager.Instance.Translate("Common.Action.SetExternalApplicationButtonHint");
            }

            public static class ExportedFilesSigning
            {
                public static string CertificateSelectorMessage => LocalizationManager.Instance.Translate("Common.ExportedFilesSigning.CertificateSelectorMessage");

                public static string CertificateSelectorTitle => LocalizationManager.Instance.Translate("Common.ExportedFilesSigning.CertificateSelectorTitle");
            }
        }

        public static class ConfigStorage
        {
            public static class Errors
            {
                public static string ErrorWhileReceivingNetoworkAdapters => LocalizationManager.Instance.Translate("ConfigStorage.Errors.ErrorWhileReceivingNetoworkAdapters");

                public static string UserBlocked => LocalizationManager.Instance.Translate("ConfigStorage.Errors.UserBlocked");

                public static string UserLimitExceeded => LocalizationManager.Instance.Translate("ConfigStorage.Errors.UserLimitExceeded");
            }
        }

        public static class Configurator
        {
            public static class ChannelSettingsEditor
            {
                public static string MobilePushScenarioActionHintCaption => LocalizationManager.Instance.Translate("Configurator.ChannelSettingsEditor.MobilePushScenarioActionHintCaption");

                public static string MobilePushScenarioActionHintText => LocalizationManager.Instance.Translate("Configurator.ChannelSettingsEditor.MobilePushScenarioActionHintText");
            }

            public static class ConfigStorage
            {
                public static string AutoSearchHeader => LocalizationManager.Instance.Translate("Configurator.ConfigStorage.AutoSearchHeader");

                public static string CantFindServer => LocalizationManager.Instance.Translate("Configurator.ConfigStorage.CantFindServer");

                public static string ClientName => LocalizationManager.Instance.Translate("Configurator.ConfigStorage.ClientName");

                public static string ConnectToserver => LocalizationManager.Instance.Translate("Configurator.ConfigStorage.ConnectToserver");

                public static string ConnectingToServer => LocalizationManager.Instance.Translate("Configurator.ConfigStorage.ConnectingToServer");

                public static string IpAddressesAdapters => LocalizationManager.Instance.Translate("Configurator.ConfigStorage.IpAddressesAdapters");

                public static string SearchHeader => LocalizationManager.Instance.Translate("Configurator.ConfigStorage.SearchHeader");
            }

            public static class ConfiguratorMain
            {
                public static string ConnectingToServer => LocalizationManager.Instance.Translate("Configurator.ConfiguratorMain.ConnectingToServer");
            }

            public static class GeneralEditor
            {
                public static string RestartButton => LocalizationManager.Instance.Translate("Configurator.GeneralEditor.RestartButton");
            }

            public static class MapsConfigEditor
            {
                public static string NewProfileDefaultName => LocalizationManager.Instance.Translate("Configurator.MapsConfigEditor.NewProfileDefaultName");
            }

            public static class PermissionsEditor
            {
                public static string PasswordAreNotEquals => LocalizationManager.Instance.Translate("Configurator.PermissionsEditor.PasswordAreNotEquals");

                public static class ChangePassword
                {
                    public static string ChangePassHeader => LocalizationManager.Instance.Translate("Configurator.PermissionsEditor.ChangePassword.ChangePassHeader");

                    public static string ConfirmPassword => LocalizationManager.Instance.Translate("Configurator.PermissionsEditor.ChangePassword.ConfirmPassword");

                    public static string ErrorChangePass => LocalizationManager.Instance.Translate("Configurator.PermissionsEditor.ChangePassword.ErrorChangePass");

                    public static string NewPassword => LocalizationManager.Instance.Translate("Configurator.PermissionsEditor.ChangePassword.NewPassword");

                    public static string OldPassword => LocalizationManager.Instance.Translate("Configurator.PermissionsEditor.ChangePassword.OldPassword");

                    public static string PassSuccessChanged => LocalizationManager.Instance.Translate("Configurator.PermissionsEditor.ChangePassword.PassSuccessChanged");
                }
            }

            public static class PlansImageEditor
            {
                public static string AllImages => LocalizationManager.Instance.Translate("Configurator.PlansImageEditor.AllImages");

                public static string MsgAttention => LocalizationManager.Instance.Translate("Configurator.PlansImageEditor.MsgAttention");
            }

            public static class ProfilesEditor
            {
                public static string AutoSwitcher => LocalizationManager.Instance.Translate("Configurator.ProfilesEditor.AutoSwitcher");
            }

            public static class ScenarioControl
            {
                public static string ActionSettings => LocalizationManager.Instance.Translate("Configurator.ScenarioControl.ActionSettings");

                public static string AddConditionHint => LocalizationManager.Instance.Translate("Configurator.ScenarioControl.AddConditionHint");

                public static string AdjustSchedule => LocalizationManager.Instance.Translate("Configurator.ScenarioControl.AdjustSchedule");

                public static string Comparison => LocalizationManager.Instance.Translate("Configurator.ScenarioControl.Comparison");

                public static string ComparisonBigger => LocalizationManager.Instance.Translate("Configurator.ScenarioControl.ComparisonBigger");

                public static string ComparisonEqual => LocalizationManager.Instance.Translate("Configurator.ScenarioControl.ComparisonEqual");

                public static string ComparisonLike => LocalizationManager.Instance.Translate("Configurator.ScenarioControl.ComparisonLike");

                public static string ComparisonNotEqual => LocalizationManager.Instance.Translate("Configurator.ScenarioControl.ComparisonNotEqual");

                public static string ComparisonSmaller => LocalizationManager.Instance.Translate("Configurator.ScenarioControl.ComparisonSmaller");

                public static string ComparisonSmallerOrEqual => LocalizationManager.Instance.Translate("Configurator.ScenarioControl.ComparisonSmallerOrEqual");

                public static string ComparsionBiggerOrEqual => LocalizationManager.Instance.Translate("Configurator.ScenarioControl.ComparsionBiggerOrEqual");

                public static string Conditions => LocalizationManager.Instance.Translate("Configurator.ScenarioControl.Conditions");

                public static string DeleteActionHint => LocalizationManager.Instance.Translate("Configurator.ScenarioControl.DeleteActionHint");

                public static string DeleteConditionHint => LocalizationManager.Instance.Translate("Configurator.ScenarioControl.DeleteConditionHint");

                public static string ErrorWhenAddConditionForChannel => LocalizationManager.Instance.Translate("Configurator.ScenarioControl.ErrorWhenAddConditionForChannel");

                public static string ErrorWhenAddConditionForSecObject => LocalizationManager.Instance.Translate("Configurator.ScenarioControl.ErrorWhenAddConditionForSecObject");

                public static string EventAttribute => LocalizationManager.Instance.Translate("Configurator.ScenarioControl.EventAttribute");

                public static string InAllChannels => LocalizationManager.Instance.Translate("Configurator.ScenarioControl.InAllChannels");

                public static string InCurrentChannel => LocalizationManager.Instance.Translate("Configurator.ScenarioControl.InCurrentChannel");

                public static string InCustomChannels => LocalizationManager.Instance.Translate("Configurator.ScenarioControl.InCustomChannels");

                public static string LimitRunByTime => LocalizationManager.Instance.Translate("Configurator.ScenarioControl.LimitRunByTime");

                public static string MoveDown => LocalizationManager.Instance.Translate("Configurator.ScenarioControl.MoveDown");

                public static string MoveUp => LocalizationManager.Instance.Translate("Configurator.ScenarioControl.MoveUp");

                public static string NoValue => LocalizationManager.Instance.Translate("Configurator.ScenarioControl.NoValue");

                public static string OnlyChannelsAttachedToThisServerHelpNoteText => LocalizationManager.Instance.Translate("Configurator.ScenarioControl.OnlyChannelsAttachedToThisServerHelpNoteText");

                public static string OnlyChannelsAttachedToThisServerHelpNoteTitle => LocalizationManager.Instance.Translate("Configurator.ScenarioControl.OnlyChannelsAttachedToThisServerHelpNoteTitle");

                public static string RunInChannels => LocalizationManager.Instance.Translate("Configurator.ScenarioControl.RunInChannels");

                public static string RunInterval => LocalizationManager.Instance.Translate("Configurator.ScenarioControl.RunInterval");

                public static string RunIntervalSeconds => LocalizationManager.Instance.Translate("Configurator.ScenarioControl.RunIntervalSeconds");

                public static string RunLimitationBySchedule => LocalizationManager.Instance.Translate("Configurator.ScenarioControl.RunLimitationBySchedule");

                public static string RunLimits => LocalizationManager.Instance.Translate("Configurator.ScenarioControl.RunLimits");

                public static string SpecialSettings => LocalizationManager.Instance.Translate("Configurator.ScenarioControl.SpecialSettings");

                public static string Value => LocalizationManager.Instance.Translate("Configurator.ScenarioControl.Value");

                public static string YesValue => LocalizationManager.Instance.Translate("Configurator.ScenarioControl.YesValue");
            }

            public static class SensorOrRelayToCameraBinder
            {
                public static string NewSensor => LocalizationManager.Instance.Translate("Configurator.SensorOrRelayToCameraBinder.NewSensor");
            }

            public static class StagesControl
            {
                public static string PlansStage => LocalizationManager.Instance.Translate("Configurator.StagesControl.PlansStage");
            }

            public static class VideoFrameViewer
            {
                public static string BitRateUnit => LocalizationManager.Instance.Translate("Configurator.VideoFrameViewer.BitRateUnit");

                public static string FrameRateUnit => LocalizationManager.Instance.Translate("Configurator.VideoFrameViewer.FrameRateUnit");
            }
        }

        public static class GUI
        {
            public static class AlarmInfo
            {
                public static string Motion => LocalizationManager.Instance.Translate("GUI.AlarmInfo.Motion");
            }

            public static class Archive
            {
                public static string ExportFinishing => LocalizationManager.Instance.Translate("GUI.Archive.ExportFinishing");

                public static class ArchiveBottomPanel
                {
                    public static string ActionFilter => LocalizationManager.Instance.Translate("GUI.Archive.ArchiveBottomPanel.ActionFilter");

                    public static string AlarmFilter => LocalizationManager.Instance.Translate("GUI.Archive.ArchiveBottomPanel.AlarmFilter");

                    public static string All => LocalizationManager.Instance.Translate("GUI.Archive.ArchiveBottomPanel.All");

                    public static string AnalystFilter => LocalizationManager.Instance.Translate("GUI.Archive.ArchiveBottomPanel.AnalystFilter");

                    public static string BookmarksFilter => LocalizationManager.Instance.Translate("GUI.Archive.ArchiveBottomPanel.BookmarksFilter");

                    public static string MotionFilter => LocalizationManager.Instance.Translate("GUI.Archive.ArchiveBottomPanel.MotionFilter");
                }

                public static class Report
                {
                    public static string ChannelHeader => LocalizationManager.Instance.Translate("GUI.Archive.Report.ChannelHeader");

                    public static string ExportDialogTitle => LocalizationManager.Instance.Translate("GUI.Archive.Report.ExportDialogTitle");

                    public static string ExportFileName => LocalizationManager.Instance.Translate("GUI.Archive.Report.ExportFileName");

                    public static string ExportFinished => LocalizationManager.Instance.Translate("GUI.Archive.Report.ExportFinished");

                    public static string IsArchiveExists => LocalizationManager.Instance.Translate("GUI.Archive.Report.IsArchiveExists");

                    public static string MaxArchiveDepthFromSettingsHeader => LocalizationManager.Instance.Translate("GUI.Archive.Report.MaxArchiveDepthFromSettingsHeader");

                    public static string MinArchiveDepthFromSettingsHeader => LocalizationManager.Instance.Translate("GUI.Archive.Report.MinArchiveDepthFromSettingsHeader");

                    public static string MonthNameHeader => LocalizationManager.Instance.Translate("GUI.Archive.Report.MonthNameHeader");

                    public static string None => LocalizationManager.Instance.Translate("GUI.Archive.Report.None");

                    public static string SumOfDaysWithArchiveHeader => LocalizationManager.Instance.Translate("GUI.Archive.Report.SumOfDaysWithArchiveHeader");
                }
            }

            public static class ArchiveEpisodes
            {
                public static string SaveEpisode => LocalizationManager.Instance.Translate("GUI.ArchiveEpisodes.SaveEpisode");

                public static string ServiceError => LocalizationManager.Instance.Translate("GUI.ArchiveEpisodes.ServiceError");
            }

            public static class ArchiveEventsWindow
            {
                public static string GridTimeColumn => LocalizationManager.Instance.Translate("GUI.ArchiveEventsWindow.GridTimeColumn");
            }

            public static class ArchiveExport
            {
                public static string AviExportType => LocalizationManager.Instance.Translate("GUI.ArchiveExport.AviExportType");

                public static string CopyingPortablePlayer => LocalizationManager.Instance.Translate("GUI.ArchiveExport.CopyingPortablePlayer");

                public static string McmExportType => LocalizationManager.Instance.Translate("GUI.ArchiveExport.McmExportType");

                public static string Mp4ExportType => LocalizationManager.Instance.Translate("GUI.ArchiveExport.Mp4ExportType");

                public static string Mp4NoTimeStampsExportType => LocalizationManager.Instance.Translate("GUI.ArchiveExport.Mp4NoTimeStampsExportType");

                public static string NoFramesFoundError => LocalizationManager.Instance.Translate("GUI.ArchiveExport.NoFramesFoundError");

                public static string QuestionAboutWatermark => LocalizationManager.Instance.Translate("GUI.ArchiveExport.QuestionAboutWatermark");

                public static string SelectWatermark => LocalizationManager.Instance.Translate("GUI.ArchiveExport.SelectWatermark");

                public static class FileSigner
                {
                    public static string CertificateNotFound => LocalizationManager.Instance.Translate("GUI.ArchiveExport.FileSigner.CertificateNotFound");

                    public static string FileSigningError => LocalizationManager.Instance.Translate("GUI.ArchiveExport.FileSigner.FileSigningError");
                }
            }

            public static class ArchiveManipulator
            {
                public static string PlaySpeed => LocalizationManager.Instance.Translate("GUI.ArchiveManipulator.PlaySpeed");
            }

            public static class ArchiveMarksViewer
            {
                public static string Title => LocalizationManager.Instance.Translate("GUI.ArchiveMarksViewer.Title");
            }

            public static class ArchiveSearch
            {
                public static string FaceClassName => LocalizationManager.Instance.Translate("GUI.ArchiveSearch.FaceClassName");

                public static string HumanClassName => LocalizationManager.Instance.Translate("GUI.ArchiveSearch.HumanClassName");

                public static string OtherClassName => LocalizationManager.Instance.Translate("GUI.ArchiveSearch.OtherClassName");

                public static string VehicleClassName => LocalizationManager.Instance.Translate("GUI.ArchiveSearch.VehicleClassName");

                public static class Filters
                {
                    public static string MessageColorSearch => LocalizationManager.Instance.Translate("GUI.ArchiveSearch.Filters.MessageColorSearch");

                    public static string MessageOtherSearch => LocalizationManager.Instance.Translate("GUI.ArchiveSearch.Filters.MessageOtherSearch");
                }
            }

            public static class ArchiveSearchManyWindow
            {
                public static string Archive => LocalizationManager.Instance.Translate("GUI.ArchiveSearchManyWindow.Archive");
            }

            public static class AuthenticateWnd
            {
                public static string ActiveDirectoryUser => LocalizationManager.Instance.Translate("GUI.AuthenticateWnd.ActiveDirectoryUser");

                public static string Cancel => LocalizationManager.Instance.Translate("GUI.AuthenticateWnd.Cancel");

                public static string Password => LocalizationManager.Instance.Translate("GUI.AuthenticateWnd.Password");

                public static string SecureConnection => LocalizationManager.Instance.Translate("GUI.AuthenticateWnd.SecureConnection");

                public static string SignIn => LocalizationManager.Instance.Translate("GUI.AuthenticateWnd.SignIn");

                public static string Title => LocalizationManager.Instance.Translate("GUI.AuthenticateWnd.Title");

                public static string UseActiveDirectoryCredentials => LocalizationManager.Instance.Translate("GUI.AuthenticateWnd.UseActiveDirectoryCredentials");

                public static string UserName => LocalizationManager.Instance.Translate("GUI.AuthenticateWnd.UserName");

                public static string UseMacroscopCredentials => LocalizationManager.Instance.Translate("GUI.AuthenticateWnd.UseMacroscopCredentials");
            }

            public static class AutoUpdate
            {
                public static string AutoUpdateErrorTryLoadCurVer => LocalizationManager.Instance.Translate("GUI.AutoUpdate.AutoUpdateErrorTryLoadCurVer");

                public static string AutoUpdateWarning => LocalizationManager.Instance.Translate("GUI.AutoUpdate.AutoUpdateWarning");

                public static string CheckingForUpdates => LocalizationManager.Instance.Translate("GUI.AutoUpdate.CheckingForUpdates");

                public static string ConfIncorrectProtocolVersion => LocalizationManager.Instance.Translate("GUI.AutoUpdate.ConfIncorrectProtocolVersion");

                public static string ConfIncorrectProtocolVersionUpdateServer => LocalizationManager.Instance.Translate("GUI.AutoUpdate.ConfIncorrectProtocolVersionUpdateServer");

                public static string DifferentTypesWarning => LocalizationManager.Instance.Translate("GUI.AutoUpdate.DifferentTypesWarning");

                public static string DifferentVersionsWarning => LocalizationManager.Instance.Translate("GUI.AutoUpdate.DifferentVersionsWarning");

                public static string DownloadingUpdates => LocalizationManager.Instance.Translate("GUI.AutoUpdate.DownloadingUpdates");
            }

            public static class AviConverter
            {
                public static string ConvertationProcessError => LocalizationManager.Instance.Translate("GUI.AviConverter.ConvertationProcessError");

                public static string FileLockedError => LocalizationManager.Instance.Translate("GUI.AviConverter.FileLockedError");

                public static string Hours => LocalizationManager.Instance.Translate("GUI.AviConverter.Hours");

                public static string Minutes => LocalizationManager.Instance.Translate("GUI.AviConverter.Minutes");

                public static string NotEnoughSpaceStatus => LocalizationManager.Instance.Translate("GUI.AviConverter.NotEnoughSpaceStatus");

                public static string ProgressText => LocalizationManager.Instance.Translate("GUI.AviConverter.ProgressText");

                public static string Seconds => LocalizationManager.Instance.Translate("GUI.AviConverter.Seconds");

                public static string SetEndTimeItem => LocalizationManager.Instance.Translate("GUI.AviConverter.SetEndTimeItem");

                public static string SetStartTimeItem => LocalizationManager.Instance.Translate("GUI.AviConverter.SetStartTimeItem");

                public static string StartConvertItem => LocalizationManager.Instance.Translate("GUI.AviConverter.StartConvertItem");

                public static string SuccessConvertation => LocalizationManager.Instance.Translate("GUI.AviConverter.SuccessConvertation");

                public static string TimeStampsDisabledAtLeastOneVide => LocalizationManager.Instance.Translate("GUI.AviConverter.TimeStampsDisabledAtLeastOneVide");

                public static string WindowTitle => LocalizationManager.Instance.Translate("GUI.AviConverter.WindowTitle");
            }

            public static class ChannelCheckTree
            {
                public static string FaceDetectionModule => LocalizationManager.Instance.Translate("GUI.ChannelCheckTree.FaceDetectionModule");

                public static string InteractiveSearchModule => LocalizationManager.Instance.Translate("GUI.ChannelCheckTree.InteractiveSearchModule");

                public static string PTZModule => LocalizationManager.Instance.Translate("GUI.ChannelCheckTree.PTZModule");

                public static string SearchBoxDefaultText => LocalizationManager.Instance.Translate("GUI.ChannelCheckTree.SearchBoxDefaultText");

                public static string SoundModule => LocalizationManager.Instance.Translate("GUI.ChannelCheckTree.SoundModule");

                public static string TransmitSound => LocalizationManager.Instance.Translate("GUI.ChannelCheckTree.TransmitSound");
            }

            public static class ClientViews
            {
                public static string CamerasCount => LocalizationManager.Instance.Translate("GUI.ClientViews.CamerasCount");

                public static string EmptyViewWithAlarmCell => LocalizationManager.Instance.Translate("GUI.ClientViews.EmptyViewWithAlarmCell");

                public static string MyLocalView => LocalizationManager.Instance.Translate("GUI.ClientViews.MyLocalView");

                public static string NonEditableView => LocalizationManager.Instance.Translate("GUI.ClientViews.NonEditableView");

                public static string NounCameras => LocalizationManager.Instance.Translate("GUI.ClientViews.NounCameras");
            }

            public static class ColorPicker
            {
                public static string MoreColors => LocalizationManager.Instance.Translate("GUI.ColorPicker.MoreColors");
            }

            public static class CrossCameraTracking
            {
                public static string CameraFilter => LocalizationManager.Instance.Translate("GUI.CrossCameraTracking.CameraFilter");

                public static string ChannelsFilterTitle => LocalizationManager.Instance.Translate("GUI.CrossCameraTracking.ChannelsFilterTitle");

                public static string CrossCameraTrackingText => LocalizationManager.Instance.Translate("GUI.CrossCameraTracking.CrossCameraTrackingText");

                public static string EditChosen => LocalizationManager.Instance.Translate("GUI.CrossCameraTracking.EditChosen");

                public static string HelpBrowseChosen => LocalizationManager.Instance.Translate("GUI.CrossCameraTracking.HelpBrowseChosen");

                public static string HelpContinueSelectPatterns => LocalizationManager.Instance.Translate("GUI.CrossCameraTracking.HelpContinueSelectPatterns");

                public static string HelpEndOfArchiveReached => LocalizationManager.Instance.Translate("GUI.CrossCameraTracking.HelpEndOfArchiveReached");

                public static string HelpPatternsNotFound => LocalizationManager.Instance.Translate("GUI.CrossCameraTracking.HelpPatternsNotFound");

                public static string HelpSelectPatterns => LocalizationManager.Instance.Translate("GUI.CrossCameraTracking.HelpSelectPatterns");

                public static string HelpSlideShow => LocalizationManager.Instance.Translate("GUI.CrossCameraTracking.HelpSlideShow");

                public static string HelpVideo => LocalizationManager.Instance.Translate("GUI.CrossCameraTracking.HelpVideo");

                public static string HelpVideoTrajectoryForClose => LocalizationManager.Instance.Translate("GUI.CrossCameraTracking.HelpVideoTrajectoryForClose");

                public static string PrepositionOf => LocalizationManager.Instance.Translate("GUI.CrossCameraTracking.PrepositionOf");

                public static string RefineButtonToolTip => LocalizationManager.Instance.Translate("GUI.CrossCameraTracking.RefineButtonToolTip");

                public static string SelectedObject => LocalizationManager.Instance.Translate("GUI.CrossCameraTracking.SelectedObject");

                public static string SlideShow => LocalizationManager.Instance.Translate("GUI.CrossCameraTracking.SlideShow");

                public static string Video => LocalizationManager.Instance.Translate("GUI.CrossCameraTracking.Video");

                public static string VideoExport => LocalizationManager.Instance.Translate("GUI.CrossCameraTracking.VideoExport");

                public static string VideoExportFinished => LocalizationManager.Instance.Translate("GUI.CrossCameraTracking.VideoExportFinished");

                public static string VideoTrajectory => LocalizationManager.Instance.Translate("GUI.CrossCameraTracking.VideoTrajectory");
            }

            public static class DayActiveIntervalSelector
            {
                public static string EveryDay => LocalizationManager.Instance.Translate("GUI.DayActiveIntervalSelector.EveryDay");

                public static string Friday => LocalizationManager.Instance.Translate("GUI.DayActiveIntervalSelector.Friday");

                public static string Monday => LocalizationManager.Instance.Translate("GUI.DayActiveIntervalSelector.Monday");

                public static string Saturday => LocalizationManager.Instance.Translate("GUI.DayActiveIntervalSelector.Saturday");

                public static string Sunday => LocalizationManager.Instance.Translate("GUI.DayActiveIntervalSelector.Sunday");

                public static string Thursday => LocalizationManager.Instance.Translate("GUI.DayActiveIntervalSelector.Thursday");

                public static string Tuesday => LocalizationManager.Instance.Translate("GUI.DayActiveIntervalSelector.Tuesday");

                public static string Wednesday => LocalizationManager.Instance.Translate("GUI.DayActiveIntervalSelector.Wednesday");
            }

            public static class DemoQuestionary
            {
                public static string SendErrorOccured => LocalizationManager.Instance.Translate("GUI.DemoQuestionary.SendErrorOccured");

                public static string SendSucces => LocalizationManager.Instance.Translate("GUI.DemoQuestionary.SendSucces");

                public static string WaitWindowText => LocalizationManager.Instance.Translate("GUI.DemoQuestionary.WaitWindowText");
            }

            public static class DigitalSignature
            {
                public static string CertificatePrivateKeyNotFound => LocalizationManager.Instance.Translate("GUI.DigitalSignature.CertificatePrivateKeyNotFound");
            }

            public static class DoorphoneLog
            {
                public static string Answer => LocalizationManager.Instance.Translate("GUI.DoorphoneLog.Answer");
                public static string Decline => LocalizationManager.Instance.Translate("GUI.DoorphoneLog.Decline");
                public static string DoorphoneLogCaption => LocalizationManager.Instance.Translate("GUI.DoorphoneLog.DoorphoneLogCaption");
                public static string Hangup => LocalizationManager.Instance.Translate("GUI.DoorphoneLog.Hangup");
                public static string IncomingCall => LocalizationManager.Instance.Translate("GUI.DoorphoneLog.IncomingCall");
                public static string Remove => LocalizationManager.Instance.Translate("GUI.DoorphoneLog.Remove");
            }

            public static class EasyCrossCameraTracking
            {
                public static string EmptyPlan => LocalizationManager.Instance.Translate("GUI.EasyCrossCameraTracking.EmptyPlan");
            }

            public static class EventsWindow
            {
                public static string CategoriesFilter => LocalizationManager.Instance.Translate("GUI.EventsWindow.CategoriesFilter");

                public static string ChannelsFilter => LocalizationManager.Instance.Translate("GUI.EventsWindow.ChannelsFilter");

                public static string EventsFilter => LocalizationManager.Instance.Translate("GUI.EventsWindow.EventsFilter");

                public static string InitiatorsFilter => LocalizationManager.Instance.Translate("GUI.EventsWindow.InitiatorsFilter");

                public static string NothingSelectedInFilter => LocalizationManager.Instance.Translate("GUI.EventsWindow.NothingSelectedInFilter");

                public static string ErrorSearch => LocalizationManager.Instance.Translate("GUI.EventsWindow.ErrorSearch");

                public static string EventWithoutArchive => LocalizationManager.Instance.Translate("GUI.EventsWindow.EventWithoutArchive");

                public static string NoArchiveImage => LocalizationManager.Instance.Translate("GUI.EventsWindow.NoArchiveImage");

                public static string NoCameraImage => LocalizationManager.Instance.Translate("GUI.EventsWindow.NoCameraImage");

                public static string NoSelect => LocalizationManager.Instance.Translate("GUI.EventsWindow.NoSelect");

                public static class Export
                {
                    public static string SaveDialogTitle => LocalizationManager.Instance.Translate("GUI.EventsWindow.Export.SaveDialogTitle");
                }
            }

            public static class GridContextMenu
            {
                public static string AlarmCellItem => LocalizationManager.Instance.Translate("GUI.GridContextMenu.AlarmCellItem");

                public static string ChannelItem => LocalizationManager.Instance.Translate("GUI.GridContextMenu.ChannelItem");

                public static string FullScreenItem => LocalizationManager.Instance.Translate("GUI.GridContextMenu.FullScreenItem");

                public static string CreateMarkItem => LocalizationManager.Instance.Translate("GUI.GridContextMenu.CreateMarkItem");

                public static string HideItem => LocalizationManager.Instance.Translate("GUI.GridContextMenu.HideItem");

                public static string NewMarkName => LocalizationManager.Instance.Translate("GUI.GridContextMenu.NewMarkName");

                public static string SearchItem => LocalizationManager.Instance.Translate("GUI.GridContextMenu.SearchItem");
            }

            public static class ExpertGrid
            {
                public static string Archive => LocalizationManager.Instance.Translate("GUI.ExpertGrid.Archive");

                public static string ArchiveProviderSelect => LocalizationManager.Instance.Translate("GUI.ExpertGrid.ArchiveProviderSelect");

                public static string ExportAviItem => LocalizationManager.Instance.Translate("GUI.ExpertGrid.ExportAviItem");

                public static string DeviceArchiveProvider => LocalizationManager.Instance.Translate("GUI.ExpertGrid.DeviceArchiveProvider");

                public static string McArchiveProvider => LocalizationManager.Instance.Translate("GUI.ExpertGrid.McArchiveProvider");

                public static string SaveFrameItem => LocalizationManager.Instance.Translate("GUI.ExpertGrid.SaveFrameItem");

                public static string SearchResultIsEmpty => LocalizationManager.Instance.Translate("GUI.ExpertGrid.SearchResultIsEmpty");

                public static string SendToSearchItem => LocalizationManager.Instance.Translate("GUI.ExpertGrid.SendToSearchItem");
            }

            public static class FoldersSelector
            {
                public static string FolderDialogDescription => LocalizationManager.Instance.Translate("GUI.FoldersSelector.FolderDialogDescription");
            }

            public static class FragmentsMode
            {
                public static string FragmentsModeTitle => LocalizationManager.Instance.Translate("GUI.FragmentsMode.FragmentsModeTitle");
            }

            public static class GIS
            {
                public static string GisFeatureHeader => LocalizationManager.Instance.Translate("GUI.GIS.GisFeatureHeader");

                public static class MainView
                {
                    public static string CameraExistsWarning => LocalizationManager.Instance.Translate("GUI.GIS.MainView.CameraExistsWarning");

                    public static string DeviceIsNotOnMapWarning => LocalizationManager.Instance.Translate("GUI.GIS.MainView.DeviceIsNotOnMapWarning");

                    public static string RemoveObjectConfirmation => LocalizationManager.Instance.Translate("GUI.GIS.MainView.RemoveObjectConfirmation");

                    public static string SensorExistsWarning => LocalizationManager.Instance.Translate("GUI.GIS.MainView.SensorExistsWarning");
                }
            }

            public static class GUIcommon
            {
                public static string InformationTitle => LocalizationManager.Instance.Translate("GUI.GUIcommon.InformationTitle");
            }

            public static class InterceptPatternAddWindow
            {
                public static string BackgroundRemoverTitle => LocalizationManager.Instance.Translate("GUI.InterceptPatternAddWindow.BackgroundRemoverTitle");

                public static string ErrorFileLoading => LocalizationManager.Instance.Translate("GUI.InterceptPatternAddWindow.ErrorFileLoading");

                public static string GraphFile => LocalizationManager.Instance.Translate("GUI.InterceptPatternAddWindow.GraphFile");

                public static string NoChannelsWithIndexation => LocalizationManager.Instance.Translate("GUI.InterceptPatternAddWindow.NoChannelsWithIndexation");

                public static string NoIndexWarning => LocalizationManager.Instance.Translate("GUI.InterceptPatternAddWindow.NoIndexWarning");

                public static string NoIndexWarningBadFormat => LocalizationManager.Instance.Translate("GUI.InterceptPatternAddWindow.NoIndexWarningBadFormat");

                public static string NoIndexWarningSmallObject => LocalizationManager.Instance.Translate("GUI.InterceptPatternAddWindow.NoIndexWarningSmallObject");

                public static string ObjectSelectorTitle => LocalizationManager.Instance.Translate("GUI.InterceptPatternAddWindow.ObjectSelectorTitle");

                public static string OpenFileDialogFilter => LocalizationManager.Instance.Translate("GUI.InterceptPatternAddWindow.OpenFileDialogFilter");

                public static string OpenFileDialogTitle => LocalizationManager.Instance.Translate("GUI.InterceptPatternAddWindow.OpenFileDialogTitle");
            }

            public static class JoystickHotkeysBox
            {
                public static string AssignHotkeys => LocalizationManager.Instance.Translate("GUI.JoystickHotkeysBox.AssignHotkeys");

                public static string AxisRX => LocalizationManager.Instance.Translate("GUI.JoystickHotkeysBox.AxisRX");

                public static string AxisRY => LocalizationManager.Instance.Translate("GUI.JoystickHotkeysBox.AxisRY");

                public static string AxisRZ => LocalizationManager.Instance.Translate("GUI.JoystickHotkeysBox.AxisRZ");

                public static string AxisX => LocalizationManager.Instance.Translate("GUI.JoystickHotkeysBox.AxisX");

                public static string AxisY => LocalizationManager.Instance.Translate("GUI.JoystickHotkeysBox.AxisY");

                public static string AxisZ => LocalizationManager.Instance.Translate("GUI.JoystickHotkeysBox.AxisZ");

                public static string JoystickButton => LocalizationManager.Instance.Translate("GUI.JoystickHotkeysBox.JoystickButton");
            }

            public static class LanguageCheck
            {
                public static string LanguageFileCorruptedMessage => LocalizationManager.Instance.Translate("GUI.LanguageCheck.LanguageFileCorruptedMessage");

                public static string LanguageMustBeChangedMessage => LocalizationManager.Instance.Translate("GUI.LanguageCheck.LanguageMustBeChangedMessage");

                public static string LanguageNotSupportedMessage => LocalizationManager.Instance.Translate("GUI.LanguageCheck.LanguageNotSupportedMessage");
            }

            public static class MainWindow
            {
                public static string ChangeUserButtonHint => LocalizationManager.Instance.Translate("GUI.MainWindow.ChangeUserButtonHint");

                public static string ChannelSelectionDialogTitle => LocalizationManager.Instance.Translate("GUI.MainWindow.ChannelSelectionDialogTitle");

                public static string EventsLogButton => LocalizationManager.Instance.Translate("GUI.MainWindow.EventsLogButton");

                public static string LoadingLocalConfigError => LocalizationManager.Instance.Translate("GUI.MainWindow.LoadingLocalConfigError");

                public static string LoadingSessionError => LocalizationManager.Instance.Translate("GUI.MainWindow.LoadingSessionError");

                public static string Reload => LocalizationManager.Instance.Translate("GUI.MainWindow.Reload");

                public static string SearchButton => LocalizationManager.Instance.Translate("GUI.MainWindow.SearchButton");

                public static string SessionFormatMaybeChanged => LocalizationManager.Instance.Translate("GUI.MainWindow.SessionFormatMaybeChanged");

                public static string UserHaveNoRightsToCloseClient => LocalizationManager.Instance.Translate("GUI.MainWindow.UserHaveNoRightsToCloseClient");
            }

            public static class PasswordEditor
            {
                public static string ChangedSuccessfully => LocalizationManager.Instance.Translate("GUI.PasswordEditor.ChangedSuccessfully");

                public static string EmptyPassword => LocalizationManager.Instance.Translate("GUI.PasswordEditor.EmptyPassword");

                public static string PasswordMismatch => LocalizationManager.Instance.Translate("GUI.PasswordEditor.PasswordMismatch");
            }

            public static class PlansViewer
            {
                public static string RtFieldOfViewPictureProviderName => LocalizationManager.Instance.Translate("GUI.PlansViewer.RtFieldOfViewPictureProviderName");
            }

            public static class PluginLicensing
            {
                public static string TrialLicenseExpiringNotificationShortText => LocalizationManager.Instance.Translate("GUI.PluginLicensing.TrialLicenseExpiringNotificationShortText");
            }

            public static class RTVideoViewer
            {
                public static string ArchiveRecording12hoursItem => LocalizationManager.Instance.Translate("GUI.RTVideoViewer.ArchiveRecording12hoursItem");

                public static string ArchiveRecording15minItem => LocalizationManager.Instance.Translate("GUI.RTVideoViewer.ArchiveRecording15minItem");

                public static string ArchiveRecording1minItem => LocalizationManager.Instance.Translate("GUI.RTVideoViewer.ArchiveRecording1minItem");

                public static string ArchiveRecording24hoursItem => LocalizationManager.Instance.Translate("GUI.RTVideoViewer.ArchiveRecording24hoursItem");

                public static string ArchiveRecording2hoursItem => LocalizationManager.Instance.Translate("GUI.RTVideoViewer.ArchiveRecording2hoursItem");

                public static string ArchiveRecording5minItem => LocalizationManager.Instance.Translate("GUI.RTVideoViewer.ArchiveRecording5minItem");

                public static string ArchiveRecording60minItem => LocalizationManager.Instance.Translate("GUI.RTVideoViewer.ArchiveRecording60minItem");

                public static string ArchiveRecording6hoursItem => LocalizationManager.Instance.Translate("GUI.RTVideoViewer.ArchiveRecording6hoursItem");

                public static string DigitalZoomItem => LocalizationManager.Instance.Translate("GUI.RTVideoViewer.DigitalZoomItem");

                public static string DrawMotionRectsItem => LocalizationManager.Instance.Translate("GUI.RTVideoViewer.DrawMotionRectsItem");

                public static string ManualRecordMenuAction => LocalizationManager.Instance.Translate("GUI.RTVideoViewer.ManualRecordMenuAction");

                public static string PresetItem => LocalizationManager.Instance.Translate("GUI.RTVideoViewer.PresetItem");

                public static string PtzItem => LocalizationManager.Instance.Translate("GUI.RTVideoViewer.PtzItem");

                public static string SoundMenuActionOn => LocalizationManager.Instance.Translate("GUI.RTVideoViewer.SoundMenuActionOn");

                public static string SoundItem => LocalizationManager.Instance.Translate("GUI.RTVideoViewer.SoundItem");

                public static string ToursItem => LocalizationManager.Instance.Translate("GUI.RTVideoViewer.ToursItem");

                public static string UserScenarioHeader => LocalizationManager.Instance.Translate("GUI.RTVideoViewer.UserScenarioHeader");
            }

            public static class Report
            {
                public static string BuildReport => LocalizationManager.Instance.Translate("GUI.Report.BuildReport");

                public static string MessageReportBuildFail => LocalizationManager.Instance.Translate("GUI.Report.MessageReportBuildFail");
            }

            public static class SelfDiagnostics
            {
                public static string ArchiveSaveProblemFull => LocalizationManager.Instance.Translate("GUI.SelfDiagnostics.ArchiveSaveProblemFull");

                public static string ArchiveSaveProblemShort => LocalizationManager.Instance.Translate("GUI.SelfDiagnostics.ArchiveSaveProblemShort");

                public static string ClientMemoryOverloadRecomendation => LocalizationManager.Instance.Translate("GUI.SelfDiagnostics.ClientMemoryOverloadRecomendation");

                public static string ClientMemoryOverloadShort => LocalizationManager.Instance.Translate("GUI.SelfDiagnostics.ClientMemoryOverloadShort");

                public static string ConfigurationSettingsChangedFull => LocalizationManager.Instance.Translate("GUI.SelfDiagnostics.ConfigurationSettingsChangedFull");

                public static string ConfigurationSettingsChangedShort => LocalizationManager.Instance.Translate("GUI.SelfDiagnostics.ConfigurationSettingsChangedShort");

                public static string DeviceConnectionLostRecomendation => LocalizationManager.Instance.Translate("GUI.SelfDiagnostics.DeviceConnectionLostRecomendation");

                public static string DeviceConnectionLostShort => LocalizationManager.Instance.Translate("GUI.SelfDiagnostics.DeviceConnectionLostShort");

                public static string HighCpuConsumptionDetectedFull => LocalizationManager.Instance.Translate("GUI.SelfDiagnostics.HighCpuConsumptionDetectedFull");

                public static string HighCpuConsumptionDetectedShort => LocalizationManager.Instance.Translate("GUI.SelfDiagnostics.HighCpuConsumptionDetectedShort");

                public static string IncompatibilityDetectedFull => LocalizationManager.Instance.Translate("GUI.SelfDiagnostics.IncompatibilityDetectedFull");

                public static string IncompatibilityDetectedShort => LocalizationManager.Instance.Translate("GUI.SelfDiagnostics.IncompatibilityDetectedShort");

                public static string InterserverReservingProblemDetectedFull => LocalizationManager.Instance.Translate("GUI.SelfDiagnostics.InterserverReservingProblemDetectedFull");

                public static string InterserverReservingProblemDetectedShort => LocalizationManager.Instance.Translate("GUI.SelfDiagnostics.InterserverReservingProblemDetectedShort");

                public static string MissedCallDoorphone => LocalizationManager.Instance.Translate("GUI.SelfDiagnostics.MissedCallDoorphone");

                public static string PossibleProxyModeNotActivatedFull => LocalizationManager.Instance.Translate("GUI.SelfDiagnostics.PossibleProxyModeNotActivatedFull");

                public static string PossibleProxyModeNotActivatedShort => LocalizationManager.Instance.Translate("GUI.SelfDiagnostics.PossibleProxyModeNotActivatedShort");

                public static string ReloadApplicationRequired => LocalizationManager.Instance.Translate("GUI.SelfDiagnostics.ReloadApplicationRequired");

                public static string SkippedAlarmFull => LocalizationManager.Instance.Translate("GUI.SelfDiagnostics.SkippedAlarmFull");

                public static string SkippedAlarmShort => LocalizationManager.Instance.Translate("GUI.SelfDiagnostics.SkippedAlarmShort");

                public static class HelpfulNotes
                {
                    public static class FaceDatabaseUpdate
                    {
                        public static string Description => LocalizationManager.Instance.Translate("GUI.SelfDiagnostics.HelpfulNotes.FaceDatabaseUpdate.Description");

                        public static string Title => LocalizationManager.Instance.Translate("GUI.SelfDiagnostics.HelpfulNotes.FaceDatabaseUpdate.Title");
                    }

                    public static class VideoAnalitycsServerLostConnection
                    {
                        public static string Title => LocalizationManager.Instance.Translate("GUI.SelfDiagnostics.HelpfulNotes.VideoAnalitycsServerLostConnection.Title");
                    }
                }
            }

            public static class ServerStatusInfo
            {
                public static string CriticalErrors => LocalizationManager.Instance.Translate("GUI.ServerStatusInfo.CriticalErrors");

                public static string NonCriticalErrors => LocalizationManager.Instance.Translate("GUI.ServerStatusInfo.NonCriticalErrors");

                public static string ServerIsActive => LocalizationManager.Instance.Translate("GUI.ServerStatusInfo.ServerIsActive");

                public static string ServerStopped => LocalizationManager.Instance.Translate("GUI.ServerStatusInfo.ServerStopped");
            }

            public static class SetupNetworkPorts
            {
                public static string AllPortsAvailable => LocalizationManager.Instance.Translate("GUI.SetupNetworkPorts.AllPortsAvailable");

                public static string CheckPorts => LocalizationManager.Instance.Translate("GUI.SetupNetworkPorts.CheckPorts");

                public static string CheckPortsAvailibilityTitle => LocalizationManager.Instance.Translate("GUI.SetupNetworkPorts.CheckPortsAvailibilityTitle");

                public static string Save => LocalizationManager.Instance.Translate("GUI.SetupNetworkPorts.Save");

                public static string SomePortsClosed => LocalizationManager.Instance.Translate("GUI.SetupNetworkPorts.SomePortsClosed");
            }

            public static class SoundDetector
            {
                public static string ShowDetector => LocalizationManager.Instance.Translate("GUI.SoundDetector.ShowDetector");
            }

            public static class SslCertificate
            {
                public static string AcceptCertificateHeader => LocalizationManager.Instance.Translate("GUI.SslCertificate.AcceptCertificateHeader");

                public static string Cancel => LocalizationManager.Instance.Translate("GUI.SslCertificate.Cancel");

                public static string CertificateUnavailable => LocalizationManager.Instance.Translate("GUI.SslCertificate.CertificateUnavailable");

                public static string IssuedBy => LocalizationManager.Instance.Translate("GUI.SslCertificate.IssuedBy");

                public static string IssuedTo => LocalizationManager.Instance.Translate("GUI.SslCertificate.IssuedTo");

                public static string NotificationFullText => LocalizationManager.Instance.Translate("GUI.SslCertificate.NotificationFullText");

                public static string NotificationShortText => LocalizationManager.Instance.Translate("GUI.SslCertificate.NotificationShortText");

                public static string Server => LocalizationManager.Instance.Translate("GUI.SslCertificate.Server");

                public static string Thumbprint => LocalizationManager.Instance.Translate("GUI.SslCertificate.Thumbprint");

                public static string ValidFrom => LocalizationManager.Instance.Translate("GUI.SslCertificate.ValidFrom");

                public static string ValidTo => LocalizationManager.Instance.Translate("GUI.SslCertificate.ValidTo");
            }

            public static class ToolPanel
            {
                public static string About => LocalizationManager.Instance.Translate("GUI.ToolPanel.About");

                public static string AdditionalPrograms => LocalizationManager.Instance.Translate("GUI.ToolPanel.AdditionalPrograms");

                public static string ArchiveEpisodes => LocalizationManager.Instance.Translate("GUI.ToolPanel.ArchiveEpisodes");

                public static string Channels => LocalizationManager.Instance.Translate("GUI.ToolPanel.Channels");

                public static string ClientViewsEditor => LocalizationManager.Instance.Translate("GUI.ToolPanel.ClientViewsEditor");

                public static string CloudPersonalArea => LocalizationManager.Instance.Translate("GUI.ToolPanel.CloudPersonalArea");

                public static string Configurator => LocalizationManager.Instance.Translate("GUI.ToolPanel.Configurator");

                public static string Exit => LocalizationManager.Instance.Translate("GUI.ToolPanel.Exit");

                public static string ExitButton => LocalizationManager.Instance.Translate("GUI.ToolPanel.ExitButton");

                public static string Guard => LocalizationManager.Instance.Translate("GUI.ToolPanel.Guard");

                public static string LocalConfig => LocalizationManager.Instance.Translate("GUI.ToolPanel.LocalConfig");

                public static string LocalConfigButton => LocalizationManager.Instance.Translate("GUI.ToolPanel.LocalConfigButton");

                public static string Messenger => LocalizationManager.Instance.Translate("GUI.ToolPanel.Messenger");

                public static string MessengerSend => LocalizationManager.Instance.Translate("GUI.ToolPanel.MessengerSend");

                public static string Modules => LocalizationManager.Instance.Translate("GUI.ToolPanel.Modules");

                public static string Reports => LocalizationManager.Instance.Translate("GUI.ToolPanel.Reports");

                public static string Settings => LocalizationManager.Instance.Translate("GUI.ToolPanel.Settings");
            }

            public static class Tracker
            {
                public static class BindingUtils
                {
                    public static string AddLine => LocalizationManager.Instance.Translate("GUI.Tracker.BindingUtils.AddLine");

                    public static string AddZone => LocalizationManager.Instance.Translate("GUI.Tracker.BindingUtils.AddZone");

                    public static string Delete => LocalizationManager.Instance.Translate("GUI.Tracker.BindingUtils.Delete");

                    public static string Down => LocalizationManager.Instance.Translate("GUI.Tracker.BindingUtils.Down");

                    public static string Rename => LocalizationManager.Instance.Translate("GUI.Tracker.BindingUtils.Rename");

                    public static string Up => LocalizationManager.Instance.Translate("GUI.Tracker.BindingUtils.Up");
                }

                public static class DetectorThresholdsSetterEditor
                {
                    public static string WrongSizesErrorMax => LocalizationManager.Instance.Translate("GUI.Tracker.DetectorThresholdsSetterEditor.WrongSizesErrorMax");
                }

                public static class DialogWindow
                {
                    public static string Warning => LocalizationManager.Instance.Translate("GUI.Tracker.DialogWindow.Warning");
                }

                public static class MainWindowPC
                {
                    public static string Entering => LocalizationManager.Instance.Translate("GUI.Tracker.MainWindowPC.Entering");

                    public static string Exiting => LocalizationManager.Instance.Translate("GUI.Tracker.MainWindowPC.Exiting");

                    public static string PeopleDirectionEntering => LocalizationManager.Instance.Translate("GUI.Tracker.MainWindowPC.PeopleDirectionEntering");

                    public static string PeopleDirectionExiting => LocalizationManager.Instance.Translate("GUI.Tracker.MainWindowPC.PeopleDirectionExiting");
                }

                public static class PCSettingsControl
                {
                    public static string HideMiscSettings => LocalizationManager.Instance.Translate("GUI.Tracker.PCSettingsControl.HideMiscSettings");

                    public static string ShowMiscSettings => LocalizationManager.Instance.Translate("GUI.Tracker.PCSettingsControl.ShowMiscSettings");
                }

                public static class SettingsChannelControlPC
                {
                    public static string SwitchingToOpticalFlow => LocalizationManager.Instance.Translate("GUI.Tracker.SettingsChannelControlPC.SwitchingToOpticalFlow");
                }

                public static class SizeEditor
                {
                    public static string ObjSize => LocalizationManager.Instance.Translate("GUI.Tracker.SizeEditor.ObjSize");
                }

                public static class ZoneEditor
                {
                    public static string Zones => LocalizationManager.Instance.Translate("GUI.Tracker.ZoneEditor.Zones");
                }
            }

            public static class VideoFrameViewer
            {
                public static string NoConnection => LocalizationManager.Instance.Translate("GUI.VideoFrameViewer.NoConnection");

                public static string Wait => LocalizationManager.Instance.Translate("GUI.VideoFrameViewer.Wait");
            }

            public static class Videowall
            {
                public static string Configurator => LocalizationManager.Instance.Translate("GUI.Videowall.Configurator");

                public static string ConfiguratorGridHeader => LocalizationManager.Instance.Translate("GUI.Videowall.ConfiguratorGridHeader");

                public static string Controller => LocalizationManager.Instance.Translate("GUI.Videowall.Controller");

                public static string VideowallName => LocalizationManager.Instance.Translate("GUI.Videowall.VideowallName");
            }
        }

        public static class MacroscopPlayer
        {
            public static class SignatureVerifier
            {
                public static string CertificateTitle => LocalizationManager.Instance.Translate("MacroscopPlayer.SignatureVerifier.CertificateTitle");

                public static string DataFileSelectionDialogTitle => LocalizationManager.Instance.Translate("MacroscopPlayer.SignatureVerifier.DataFileSelectionDialogTitle");

                public static string DataFileTitle => LocalizationManager.Instance.Translate("MacroscopPlayer.SignatureVerifier.DataFileTitle");

                public static string DateTimeOfSignature => LocalizationManager.Instance.Translate("MacroscopPlayer.SignatureVerifier.DateTimeOfSignature");

                public static string DigitalSignatureFileTitle => LocalizationManager.Instance.Translate("MacroscopPlayer.SignatureVerifier.DigitalSignatureFileTitle");

                public static string SelectingSignatureFileAsDataFileIsNotAllowed => LocalizationManager.Instance.Translate("MacroscopPlayer.SignatureVerifier.SelectingSignatureFileAsDataFileIsNotAllowed");

                public static string SignatureFileSelectionDialogTitle => LocalizationManager.Instance.Translate("MacroscopPlayer.SignatureVerifier.SignatureFileSelectionDialogTitle");

                public static string SignatureFileTypeName => LocalizationManager.Instance.Translate("MacroscopPlayer.SignatureVerifier.SignatureFileTypeName");

                public static string ViewCertificate => LocalizationManager.Instance.Translate("MacroscopPlayer.SignatureVerifier.ViewCertificate");

                public static string WhoSignedTitle => LocalizationManager.Instance.Translate("MacroscopPlayer.SignatureVerifier.WhoSignedTitle");
            }
        }

        public static class Plugins
        {
            public static class CrowdCounter
            {
                public static string ConfPlayFrame => LocalizationManager.Instance.Translate("Plugins.CrowdCounter.ConfPlayFrame");

                public static string ConfStopFrame => LocalizationManager.Instance.Translate("Plugins.CrowdCounter.ConfStopFrame");
            }

            public static class InteractiveSearch
            {
                public static string Item => LocalizationManager.Instance.Translate("Plugins.InteractiveSearch.Item");

                public static class Filters
                {
                    public static string EnableCrossLineSearch => LocalizationManager.Instance.Translate("Plugins.InteractiveSearch.Filters.EnableCrossLineSearch");

                    public static string EnableLineCrossSearchHint => LocalizationManager.Instance.Translate("Plugins.InteractiveSearch.Filters.EnableLineCrossSearchHint");

                    public static string EnablePositionSearch => LocalizationManager.Instance.Translate("Plugins.InteractiveSearch.Filters.EnablePositionSearch");

                    public static string EnablePositionSearchHint => LocalizationManager.Instance.Translate("Plugins.InteractiveSearch.Filters.EnablePositionSearchHint");

                    public static string LineCrossSearch => LocalizationManager.Instance.Translate("Plugins.InteractiveSearch.Filters.LineCrossSearch");

                    public static string PositionSearch => LocalizationManager.Instance.Translate("Plugins.InteractiveSearch.Filters.PositionSearch");

                    public static string SearchSettingApplyButton => LocalizationManager.Instance.Translate("Plugins.InteractiveSearch.Filters.SearchSettingApplyButton");
                }
            }
        }

        public static class UnifiedLog
        {
            public static class EventDescriptions
            {
                public static string AlarmFilesRemovingError => LocalizationManager.Instance.Translate("UnifiedLog.EventDescriptions.AlarmFilesRemovingError");

                public static string EpisodeSaveFailed => LocalizationManager.Instance.Translate("UnifiedLog.EventDescriptions.EpisodeSaveFailed");
            }
        }
    }
}
