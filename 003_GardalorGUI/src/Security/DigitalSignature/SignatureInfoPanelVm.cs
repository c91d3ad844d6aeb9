/*
 * Holds the state of the signature viewer. It asks the signature service to verify a signature
 * file, copies the result into bindable properties and rebuilds a fixed list of name/value rows. A
 * result arrives in one of two ways. OpenSignatureFile verifies against the data file derived from
 * the signature path and asks the user for the data file when that file is missing.
 * SetSignatureInfo takes a result that was verified elsewhere. The last result is kept in
 * _signatureInfo, which the certificate command and the data-file command share, and the rows are
 * snapshots that change only when FillItemsViewModels runs again.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Input;
using Gardalor.GUI.Security.DigitalSignature;
using GUISDK;
using GUISDK.Helpers;

namespace Gardalor.GUI.Security.DigitalSignature
{
    public class SignatureInfoPanelVm : BaseViewModel
    {
        #region "Fields"

        private readonly IUserInteractiveService _userInteractiveService;
        private readonly IDigitalSignatureService _digitalSignatureService;
        private readonly ICertificateGuiService _certificateGuiService;

        /// <summary>
        /// The last verification result. It is replaced on every verification, and the certificate
        /// viewer reads its raw certificate bytes.
        /// </summary>
        private DigitalSignatureInfo _signatureInfo;
        private string _dataFilePath;
        /// <summary>
        /// Only OpenSignatureFile sets this. It is reused as the signature side when the user picks
        /// a data file by hand.
        /// </summary>
        private string _signatureFilePath;

        #endregion"

        public SignatureInfoPanelVm(IUserInteractiveService userInteractiveService, IDigitalSignatureService digitalSignatureService,
            ICertificateGuiService certificateGuiService)
        {
            _userInteractiveService = userInteractiveService;
            _digitalSignatureService = digitalSignatureService;
            _certificateGuiService = certificateGuiService;
            ViewCertificateCommand = new RelayCommand(obj => ViewCertificate());
            OpenDataFileCommand = new RelayCommand(obj => OpenDataFile());

            SignatureInfoItems = new ObservableCollection<SignatureInfoItemVm>();

            // Runs once here so the view has its five rows before any file is opened. All values
            // are still null at this point, and the time row formats the null timestamp as an
            // empty string.
            FillItemsViewModels();
        }
        
        public ObservableCollection<SignatureInfoItemVm> SignatureInfoItems { get; }


        #region "Properties"

        public bool IsFileOpened
        {
            get { return NotifyPropertyGet(() => IsFileOpened); }
            set { NotifyPropertySet(() => IsFileOpened, value); }
        }

        public DigitalSignatureStatus SignatureStatus
        {
            get { return NotifyPropertyGet(() => SignatureStatus); }
            set { NotifyPropertySet(() => SignatureStatus, value); }
        }

        public string AuthorName
        {
            get { return NotifyPropertyGet(() => AuthorName); }
            set { NotifyPropertySet(() => AuthorName, value); }
        }

        public DateTime? LocalTimestamp
        {
            get { return NotifyPropertyGet(() => LocalTimestamp); }
            set { NotifyPropertySet(() => LocalTimestamp, value); }
        }

        public string SignatureFileName
        {
            get { return NotifyPropertyGet(() => SignatureFileName); }
            set { NotifyPropertySet(() => SignatureFileName, value); }
        }

        public string DataFilePath
        {
            get { return NotifyPropertyGet(() => DataFilePath); }
            set { NotifyPropertySet(() => DataFilePath, value); }
        }

        #endregion

        #region "Commands"

        public ICommand ViewCertificateCommand { get; }

        public ICommand OpenDataFileCommand { get; }

        #endregion

        /// <summary>
        /// Sets the opened flag first, then verifies against the data file whose path is the
        /// signature path without its .msig extension. When the result is DataFileNotFound, the
        /// user is prompted at once to pick the data file. Cancelling that prompt leaves the
        /// DataFileNotFound result in place.
        /// </summary>
        public void OpenSignatureFile(string signatureFilePath)
        {
            IsFileOpened = true;
            _signatureFilePath = signatureFilePath;
            _signatureInfo = _digitalSignatureService.VerifySignatureFile(signatureFilePath);
            InitFromSignatureInfo();

            if (_signatureInfo.Status == DigitalSignatureStatus.DataFileNotFound)
            {
                OpenDataFile();
            }
        }

        /// <summary>
        /// Shows a result produced by the caller without verifying it again. _signatureFilePath is
        /// taken from the result and _dataFilePath is left as it was.
        /// </summary>
        public void SetSignatureInfo(DigitalSignatureInfo signatureInfo)
        {
            IsFileOpened = true;
            _signatureInfo = signatureInfo;
            _signatureFilePath = signatureInfo.SignatureFilePath;
            InitFromSignatureInfo();
        }

        #region "Private Methods"

        /// <summary>
        /// Rebuilds every row from the current property values in a fixed order: signature file,
        /// data file, signer, signing time, certificate. The time row shows the day, month and
        /// year, then the 24-hour time.
        /// </summary>
        private void FillItemsViewModels()
        {
            SignatureInfoItems.Clear();

            AddSignatureInfoItem(Localization.Strings.MacroscopPlayer.SignatureVerifier.DigitalSignatureFileTitle, SignatureFileName);
            AddSignatureInfoItem(Localization.Strings.MacroscopPlayer.SignatureVerifier.DataFileTitle, DataFilePath);
            AddSignatureInfoItem(Localization.Strings.MacroscopPlayer.SignatureVerifier.WhoSignedTitle, AuthorName);
            AddSignatureInfoItem(Localization.Strings.MacroscopPlayer.SignatureVerifier.DateTimeOfSignature,
                String.Format("{0:dd.MM.yyyy HH:mm:ss}", LocalTimestamp));
            AddSignatureInfoItem(Localization.Strings.MacroscopPlayer.SignatureVerifier.CertificateTitle,
                Localization.Strings.MacroscopPlayer.SignatureVerifier.ViewCertificate, ViewCertificateCommand);
        }

        /// <summary>
        /// A row gets the command-carrying subtype only when a command is passed, which here
        /// happens only for the certificate row. In that case the first instance is discarded.
        /// </summary>
        private void AddSignatureInfoItem(string name, string value, ICommand command = null)
        {
            SignatureInfoItemVm itemViewModel = new SignatureInfoItemVm { Name = name, Value = value };
            if (command != null)
            {
                itemViewModel = new SignatureInfoItemWithCommandVm { Name = name, Value = value, Command = command };
            }

            SignatureInfoItems.Add(itemViewModel);
        }

        /// <summary>
        /// Does nothing before any result exists or when the result has no certificate bytes, so
        /// clicking it on an empty panel has no effect.
        /// </summary>
        private void ViewCertificate()
        {
            if (_signatureInfo?.CertificateRawData != null)
            {
                _certificateGuiService.DisplayCertificate(_signatureInfo.CertificateRawData);
            }
        }

        /// <summary>
        /// Lets the user pick the data file by hand and verifies the stored signature file against
        /// it again. A cancelled dialog returns an empty string and changes nothing. Picking the
        /// signature file itself is refused with an error; the check is an exact, case-sensitive
        /// comparison of the full paths.
        /// </summary>
        private void OpenDataFile()
        {
            string dataFilePath = _digitalSignatureService.SelectDataFile();
            if (String.IsNullOrEmpty(dataFilePath))
            {
                return;
            }

            if (dataFilePath == _signatureFilePath)
            {
                _userInteractiveService.ShowError(Localization.Strings.MacroscopPlayer.SignatureVerifier
                    .SelectingSignatureFileAsDataFileIsNotAllowed);
                return;
            }

            _dataFilePath = dataFilePath;
            _signatureInfo = _digitalSignatureService.Verify(_signatureFilePath, _dataFilePath);
            InitFromSignatureInfo();
        }

        /// <summary>
        /// DataFilePath receives only the file name, so D:\Export\cam1.mp4 becomes cam1.mp4. For
        /// DataFileNotFound and CorruptedSignature the method returns right after setting the
        /// status. In that case the author and the timestamp are cleared rather than taken from
        /// this result, and the rows are rebuilt.
        /// </summary>
        private void InitFromSignatureInfo()
        {
            SignatureFileName = Path.GetFileName(_signatureInfo.SignatureFilePath);
            DataFilePath = Path.GetFileName(_signatureInfo.DataFilePath);

            SignatureStatus = _signatureInfo.Status;
            if (SignatureStatus == DigitalSignatureStatus.DataFileNotFound ||
                SignatureStatus == DigitalSignatureStatus.CorruptedSignature)
            {
                LocalTimestamp = null;
                AuthorName = null;
                FillItemsViewModels();
                return;
            }

            // Converts the timestamp to local time for display; a missing timestamp stays null.
            LocalTimestamp = _signatureInfo.Timestamp?.ToLocalTime();
            AuthorName = _signatureInfo.CertificateCommonName;
            FillItemsViewModels();
        }

        #endregion
    }
}
