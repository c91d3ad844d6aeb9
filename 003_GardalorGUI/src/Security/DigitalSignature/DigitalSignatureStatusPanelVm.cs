using System.Windows.Input;
using GUISDK;
using GUISDK.Helpers;

namespace Gardalor.GUI.Security.DigitalSignature
{
    /// <summary>
    /// Состояние цифровой подписи архива канала в просмотрщике и открытие ее сведений.
    /// </summary>
    public class DigitalSignatureStatusPanelVm : BaseViewModel
    {
        private DigitalSignatureInfo _signatureInfo;
        private IDigitalSignatureViewer _digitalSignatureViewer;

        public DigitalSignatureStatusPanelVm()
        {
            ViewSignatureCommand = new RelayCommand(_ => _digitalSignatureViewer?.View(_signatureInfo), _ => _signatureInfo != null);
        }

        public ICommand ViewSignatureCommand { get; }

        public bool IsSigned
        {
            get => NotifyPropertyGet(() => IsSigned);
            private set => NotifyPropertySet(() => IsSigned, value);
        }

        public DigitalSignatureStatus Status
        {
            get => NotifyPropertyGet(() => Status);
            private set => NotifyPropertySet(() => Status, value);
        }

        public void Initialize(DigitalSignatureInfo signatureInfo, IDigitalSignatureViewer digitalSignatureViewer)
        {
            _signatureInfo = signatureInfo;
            _digitalSignatureViewer = digitalSignatureViewer;
            IsSigned = signatureInfo != null;
            if (signatureInfo != null)
            {
                Status = signatureInfo.Status;
            }
        }
    }
}
