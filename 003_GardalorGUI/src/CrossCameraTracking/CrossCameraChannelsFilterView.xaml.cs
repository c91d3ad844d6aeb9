/*
 * Code-behind for the channel filter control. Whenever its DataContext becomes a
 * CrossCameraChannelsFilterViewModel, the nested ChannelsSelector gets that model's
 * ChannelsSelectorViewModel as its own DataContext.
 */
namespace Gardalor.GUI.CrossCameraTracking
{
    using System.Windows.Controls;
    using System.Windows;

    /// <summary>
    /// Логика взаимодействия для CrossCameraChannelsFilterView.xaml
    /// </summary>
    public partial class CrossCameraChannelsFilterView : UserControl
    {
        public CrossCameraChannelsFilterView()
        {
            InitializeComponent();

            DataContextChanged += OnDataContextChanged;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var viewModel = e.NewValue as CrossCameraChannelsFilterViewModel;
            // Any other DataContext, including null, leaves ChannelsSelector's DataContext as it
            // was.
            if (viewModel != null)
            {
                ChannelsSelector.DataContext = viewModel.ChannelsSelectorViewModel;
            }
        }
    }
}
