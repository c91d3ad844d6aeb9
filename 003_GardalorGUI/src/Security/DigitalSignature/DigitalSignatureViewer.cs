using System;
using GUISDK;
using GUISDK.GuiEngine;

namespace Gardalor.GUI.Security.DigitalSignature
{
    /// <summary>
    /// Показывает в окне сведения о цифровой подписи: готовый результат проверки, файл подписи или файл, выбранный пользователем.
    /// </summary>
    public class DigitalSignatureViewer : IDigitalSignatureViewer
    {
        private readonly ICertificateGuiService _certificateGuiService;
        private readonly IUserInteractiveService _userInteractiveService;
        private readonly IDigitalSignatureService _digitalSignatureService;

        public DigitalSignatureViewer(ICertificateGuiService certificateGuiService, IUserInteractiveService userInteractiveService,
            IDigitalSignatureService digitalSignatureService)
        {
            _certificateGuiService = certificateGuiService ?? throw new ArgumentNullException(nameof(certificateGuiService));
            _userInteractiveService = userInteractiveService ?? throw new ArgumentNullException(nameof(userInteractiveService));
            _digitalSignatureService = digitalSignatureService ?? throw new ArgumentNullException(nameof(digitalSignatureService));
        }

        public void View(DigitalSignatureInfo signatureInfo)
        {
            Show(vm => vm.SetSignatureInfo(signatureInfo));
        }

        public void View(string signatureFilePath)
        {
            Show(vm => vm.OpenSignatureFile(signatureFilePath));
        }

        public void View()
        {
            string signatureFilePath = _digitalSignatureService.SelectSignatureFile();
            if (string.IsNullOrEmpty(signatureFilePath))
            {
                return;
            }

            View(signatureFilePath);
        }

        private void Show(Action<SignatureSelectionPanelVm> fill)
        {
            var signatureInfoPanelVm = new SignatureInfoPanelVm(_userInteractiveService, _digitalSignatureService, _certificateGuiService);
            var selectionPanelVm = new SignatureSelectionPanelVm(signatureInfoPanelVm, _digitalSignatureService);
            fill(selectionPanelVm);
            new WindowPresenter().ShowCloseableContentDialog(new SignatureSelectionPanel { DataContext = selectionPanelVm },
                Localization.Strings.MacroscopPlayer.SignatureVerifier.DigitalSignatureFileTitle);
        }
    }
}
