/*
 * Rebuilds the channel tree from the view model, then selects an initial channel, each time the
 * data context changes.
 */
using System.Windows;
using System.Windows.Controls;

namespace Gardalor.GUI.Grids.ContextMenu
{
	public partial class ChannelSelectorForCell : UserControl
	{
		public ChannelSelectorForCell()
		{
			InitializeComponent();

			DataContextChanged += OnDataContextChanged;
		}

		private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
		{
			// A cleared or differently typed data context leaves vm null, so both calls are
			// skipped.
			var vm = DataContext as ChannelSelectorForCellVm;
			// The tree is filled before the initial channel is selected.
			vm?.BuildChannelTree(ChannelsTree);
			vm?.SelectInitialChannel();
		}
	}
}
