/*
 * A user control that shows the tool panel logo and opens an about window when double-clicked. Its
 * three dependency properties are set from outside through bindings or code. The XAML wires
 * MouseDoubleClick to the handler below, which forwards the click to whatever LogoExternalData
 * holds.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Gardalor.GUI
{
    public partial class ToolPanelLogo : UserControl
    {
        /// <summary>
        /// Defaults to null, and the double-click handler calls into this value without a check, so
        /// it must be set before the user can double-click the logo.
        /// </summary>
        public static readonly DependencyProperty LogoExternalDataProperty = DependencyProperty.Register(
                nameof(LogoExternalData),
                typeof(IPanelLogoExternalData),
                typeof(ToolPanelLogo),
                new PropertyMetadata(default(IPanelLogoExternalData))
        );

        /// <summary>
        /// Registered under the name IsBlackStyle, so bindings and XAML use that name while code
        /// uses this field; the default is false.
        /// </summary>
        public static readonly DependencyProperty IsBlackStyleDataProperty = DependencyProperty.Register(
                nameof(IsBlackStyle),
                typeof(bool),
                typeof(ToolPanelLogo),
                new PropertyMetadata(false)
        );

        public static readonly DependencyProperty IsSmallLogoProperty = DependencyProperty.Register(
                nameof(IsSmallLogo),
                typeof(bool),
                typeof(ToolPanelLogo),
                new PropertyMetadata(false)
        );

        public IPanelLogoExternalData LogoExternalData
        {
            get => (IPanelLogoExternalData)GetValue(LogoExternalDataProperty);
            set => SetValue(LogoExternalDataProperty, value);
        }

        public bool IsBlackStyle
        {
            get => (bool)GetValue(IsBlackStyleDataProperty);
            set => SetValue(IsBlackStyleDataProperty, value);
        }

        public bool IsSmallLogo
        {
            get => (bool)GetValue(IsSmallLogoProperty);
            set => SetValue(IsSmallLogoProperty, value);
        }

        public ToolPanelLogo()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Wired by the MouseDoubleClick attribute in the XAML; the about window comes entirely
        /// from the bound LogoExternalData.
        /// </summary>
        private void Logo_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            LogoExternalData.ShowAboutWindow();
        }
    }
}
