/*
 * Code-behind of the signature selection panel, which the hosting window closes through
 * ICloseableContent.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Gardalor.GUI.Security.DigitalSignature;
using GUISDK;

namespace Gardalor.GUI.Security.DigitalSignature
{
    /// <summary>
    /// Логика взаимодействия для SignatureSelectionPanel.xaml
    /// </summary>
    public partial class SignatureSelectionPanel : UserControl, ICloseableContent
    {
        public SignatureSelectionPanel()
        {
            InitializeComponent();
        }

        public event Action Closed;
        public void Dispose()
        {
            
        }

        /// <summary>
        /// Clears the view model's opened flag when the DataContext is a SignatureSelectionPanelVm,
        /// then raises Closed. It always returns true, so closing is never refused.
        /// </summary>
        public bool TryClose()
        {
            (DataContext as SignatureSelectionPanelVm)?.CloseFile();
            Closed?.Invoke();
            return true;
        }
    }
}
