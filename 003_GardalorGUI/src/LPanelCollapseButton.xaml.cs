namespace Gardalor.GUI
{
    using System.Windows;
    using System.Windows.Controls;

    internal partial class LPanelCollapseButton : Button
    {
        private static readonly DependencyProperty HideStateProperty = DependencyProperty.Register(
            "HideState",
            typeof(bool),
            typeof(LPanelCollapseButton),
            new PropertyMetadata(true));

        private static readonly DependencyProperty IsLightThemeProperty = DependencyProperty.Register(
            "IsLightTheme",
            typeof(bool),
            typeof(LPanelCollapseButton),
            new PropertyMetadata(false));

        /// <summary>
        /// Initializes a new instance of the <see cref="LPanelCollapseButton"/> class.
        /// </summary>
        public LPanelCollapseButton()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the state to hide buttons
        /// </summary>
        public bool HideState
        {
            get { return (bool)this.GetValue(HideStateProperty); }
            set { this.SetValue(HideStateProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the light theme is used.
        /// </summary>
        public bool IsLightTheme
        {
            get { return (bool)this.GetValue(IsLightThemeProperty); }
            set { this.SetValue(IsLightThemeProperty, value); }
        }
    }
}
