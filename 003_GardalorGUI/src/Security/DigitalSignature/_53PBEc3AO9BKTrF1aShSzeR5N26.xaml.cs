/*
 * Declares a signature-info row that also carries a command, so the row can offer an action. It
 * also holds the code-behind of the panel that shows those rows, which only loads its markup.
 */
using System.Windows;
using System.Windows.Controls;
using Gardalor.GUI.Security.DigitalSignature;

namespace Gardalor.GUI.Security.DigitalSignature
{
    /// <summary>
    /// SignatureInfoPanelVm.AddSignatureInfoItem creates this type only when a command is passed.
    /// Every other row is a plain SignatureInfoItemVm.
    /// </summary>
    public class SignatureInfoItemWithCommandVm : SignatureInfoItemVm
    {
        public System.Windows.Input.ICommand Command
        {
            get { return NotifyPropertyGet(() => Command); }
            set { NotifyPropertySet(() => Command, value); }
        }
    }
}

namespace Gardalor.GUI.Security.DigitalSignature
{
    /// <summary>
    /// Логика взаимодействия для SignatureInfoPanel.xaml
    /// </summary>
    public partial class SignatureInfoPanel : UserControl
    {
        public SignatureInfoPanel()
        {
            InitializeComponent();
        }
    }
}
