/*
 * Backs the panel where the user chooses a signature file to check, and passes the rest of the
 * work to the nested info view model it receives. Opening a file keeps its name here and hands the
 * full path to that view model, which runs the verification. Closing only clears that view model's
 * opened flag.
 */
using System.IO;
using System.Windows.Input;
using Gardalor.GUI.Security.DigitalSignature;
using GUISDK.Helpers;

namespace Gardalor.GUI.Security.DigitalSignature
{
    public class SignatureSelectionPanelVm : BaseViewModel
    {
        #region "Services"

        private readonly IDigitalSignatureService _digitalSignatureService;

        #endregion

        public SignatureSelectionPanelVm(SignatureInfoPanelVm signatureInfoPanelVm, IDigitalSignatureService digitalSignatureService)
        {
            _digitalSignatureService = digitalSignatureService;
            SignatureInfoPanelVm = signatureInfoPanelVm;
            OpenSignatureFileCommand = new RelayCommand(obj => OpenSignatureFile());
        }

        #region "Nested view models"

        public SignatureInfoPanelVm SignatureInfoPanelVm { get; }

        #endregion

        #region "Properties"

        public string SignatureFileName
        {
            get { return NotifyPropertyGet(() => SignatureFileName); }
            set { NotifyPropertySet(() => SignatureFileName, value); }
        }

        #endregion

        #region "Commands"

        public ICommand OpenSignatureFileCommand { get; }

        #endregion
        
        /// <summary>
        /// Code that already knows the path also calls this directly. The full path goes to the
        /// info panel, and only the file name is kept here.
        /// </summary>
        public void OpenSignatureFile(string signatureFilePath)
        {
            SignatureFileName = Path.GetFileName(signatureFilePath);
            SignatureInfoPanelVm.OpenSignatureFile(signatureFilePath);
        }

        public void SetSignatureInfo(DigitalSignatureInfo signatureInfo)
        {
            SignatureInfoPanelVm.SetSignatureInfo(signatureInfo);
        }

        /// <summary>
        /// Only resets the opened flag. The last result and the values it set remain in the info
        /// panel view model.
        /// </summary>
        public void CloseFile()
        {
            SignatureInfoPanelVm.IsFileOpened = false;
        }

        /// <summary>
        /// Command handler. An empty path from a cancelled dialog ends here without touching the
        /// currently shown file.
        /// </summary>
        private void OpenSignatureFile()
        {
            string signatureFile = _digitalSignatureService.SelectSignatureFile();
            if (string.IsNullOrEmpty(signatureFile))
            {
                return;
            }

            OpenSignatureFile(signatureFile);
        }
    }
}
