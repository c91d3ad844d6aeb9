namespace Gardalor.GUI
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    internal partial class LPanelCentralContainer : UserControl, IDisposable
    {
        private static readonly DependencyProperty CentralContentProperty = DependencyProperty.Register("CentralContent", typeof(IFrameworkInputElement), typeof(LPanelCentralContainer), new PropertyMetadata(null));
        private static readonly DependencyProperty ShowCollapseButtonProperty = DependencyProperty.Register("ShowCollapseButton", typeof(bool), typeof(LPanelCentralContainer), new PropertyMetadata(false));

        /// <summary>
        /// Initializes a new instance of the <see cref="LPanelCentralContainer" /> class.
        /// </summary>
        public LPanelCentralContainer()
        {
            this.CollapseButtonCommand = new RelayCommand(this.OnCollapseButtonCommand);

            this.InitializeComponent();
        }

        /// <summary>
        /// Occurs when the collapse button is clicked
        /// </summary>
        public event Action CollapseButtonClick;

        /// <summary>
        /// Gets the command for pressing the collapse button
        /// </summary>
        public ICommand CollapseButtonCommand { get; }

        /// <summary>
        /// Gets or sets the central content
        /// </summary>
        public IFrameworkInputElement CentralContent
        {
            get { return (IFrameworkInputElement)this.GetValue(CentralContentProperty); }
            set { this.SetValue(CentralContentProperty, value); }
        }

        /// <summary>
        /// Indicates if to display the collapse button
        /// </summary>
        public bool ShowCollapseButton
        {
            get { return (bool)this.GetValue(ShowCollapseButtonProperty); }
            set { this.SetValue(ShowCollapseButtonProperty, value); }
        }

        /// <inheritdoc />
        public void Dispose()
        {
            this.CollapseButtonClick = null;
        }

        private void OnCollapseButtonCommand(object o)
        {
            this.CollapseButtonClick?.Invoke();
        }
    }
}
