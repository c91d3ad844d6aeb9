/*
 * Code-behind for a WPF panel that holds a channels tree and two view lists, with a view model
 * built from the local views interactor as its data context. The constructor fills the tree with
 * the allowed channels and registers the tree as a drag source. A mouse press on a channel node
 * becomes a drag item. When the view model reports a selected view, the selection in the other
 * list is cleared, so the default list and the views list never both show one.
 * NotifyMonitorChanged passes monitor info to the view model, and Dispose releases the builder and
 * drag helper and unhooks the view model event.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Gardalor.ClientServer.RemoteClientControl;
using Gardalor.GUI.Videowall.Controller;
using Gardalor.GUI.LocalViews;
using GUISDK;
using GUISDK.DragAndDrop;
using GUISDK.Helpers;

namespace Gardalor.GUI.Videowall
{
	/// <summary>
	/// Логика взаимодействия для VideowallControllerLeft.xaml
	/// </summary>
	public partial class VideowallControllerLeft : IDisposable, IDragAndDropable
	{
		/// <summary>
		/// Registered with default false so it can be bound from XAML.
		/// </summary>
		public static readonly DependencyProperty IsMonitorConnectedProperty = DependencyProperty.Register(
			"IsMonitorConnected",
			typeof(bool),
			typeof(VideowallControllerLeft),
			new PropertyMetadata(false));

		public static readonly DependencyProperty IsCurrentMonitorProperty = DependencyProperty.Register(
			"IsCurrentMonitor",
			typeof(bool),
			typeof(VideowallControllerLeft),
			new PropertyMetadata(false));

		public bool IsMonitorConnected
		{
			get => (bool) GetValue(IsMonitorConnectedProperty);
			set => SetValue(IsMonitorConnectedProperty, value);
		}

		public bool IsCurrentMonitor
		{
			get => (bool) GetValue(IsCurrentMonitorProperty);
			set => SetValue(IsCurrentMonitorProperty, value);
		}

		private readonly VideowallControllerLeftPanelVm _viewModel;
		private readonly DragAndDropHelper _dragAndDropHelper;

		private readonly ChannelsTreeBuilder _channelsBuilder;

		/// <summary>
		/// InitializeComponent runs first because Initialize fills ChannelsTree, and ChannelsTree
		/// is also what this control exposes as its drag surface.
		/// </summary>
		public VideowallControllerLeft(
			ILocalViewsInteractor localViewsInteractor,
			List<Guid> allowedChannels,
			ISecObjectDescription rootSecObjectDescription)
		{
			InitializeComponent();

			_viewModel = new VideowallControllerLeftPanelVm(localViewsInteractor);
			// Removed in Dispose.
			_viewModel.ViewsUpdated += OnViewsUpdated;
			
			DataContext = _viewModel;


			_channelsBuilder = new ChannelsTreeBuilder();
			_dragAndDropHelper = new DragAndDropHelper(this);

			Initialize(allowedChannels, rootSecObjectDescription);
		}

		/// <summary>
		/// The channels tree is the drag source used by DragAndDropHelper.
		/// </summary>
		public UserControl DragAndDropableUserControl => ChannelsTree;

		public void NotifyMonitorChanged(MonitorInfo monitorInfo)
		{
			_viewModel.UpdateRemoteViews(monitorInfo);
		}


		/// <summary>
		/// Hit-tests at the press point and walks up to the enclosing TreeListViewItem. Returns the
		/// node's item only when the node is a ChannelTreeViewModel, and null otherwise or when the
		/// press is outside any tree item.
		/// </summary>
		public DragAndDropableItem GetItemByMouseButtonDown(object sender, MouseButtonEventArgs e)
		{
			var frameworkElement = (FrameworkElement) sender;
			var pressedKeyPosition = e.GetPosition(frameworkElement);

			var hitTest = frameworkElement.InputHitTest(pressedKeyPosition);
			var clickedLevel = hitTest as FrameworkElement;

			var expander = clickedLevel.FindAncestor<TreeListViewItem>();
			if (expander == null)
				return null;

			var node = expander.Node as ChannelTreeViewModel;
			bool needDrag = node != null;
			var item = needDrag ? node.GetItem(node) : null;

			return item;
		}

		/// <summary>
		/// Both arguments are required. The builder is disposed before each build and then reused
		/// to fill ChannelsTree.
		/// </summary>
		private void Initialize(
			List<Guid> allowedChannels,
			ISecObjectDescription rootSecObjectDescription)
		{
			if (allowedChannels == null)
				throw new ArgumentNullException("allowedChannels");

			if (rootSecObjectDescription == null)
				throw new ArgumentNullException("rootSecObjectDescription");

			_channelsBuilder.Dispose();
			_channelsBuilder.BuildChannelsTree(ChannelsTree, rootSecObjectDescription, allowedChannels);
		}

		/// <summary>
		/// The optional parameters let this serve both as a mouse handler and as a plain call from
		/// OnViewsUpdated; it clears the default list and scrolls the chosen view into sight.
		/// </summary>
		private void OnViewSelected(object sender = null, MouseButtonEventArgs e = null)
		{
			DefaultViews.SelectedIndex = -1;
			Views.ScrollIntoView(Views.SelectedItem);
		}

		/// <summary>
		/// Mirror of OnViewSelected: clears the views list when a default view is chosen.
		/// </summary>
		private void OnDefaultViewSelected(object sender = null, MouseButtonEventArgs e = null)
		{
			Views.SelectedIndex = -1;
		}

		/// <summary>
		/// If the selected view belongs to DefaultViews, the Views list is cleared; otherwise the
		/// DefaultViews list is cleared.
		/// </summary>
		private void OnViewsUpdated(LocalViewVm selectedLocaViewVm)
		{
			if (DefaultViews.Items.Contains(selectedLocaViewVm))
			{
				OnDefaultViewSelected();
				return;
			}

			OnViewSelected();
		}

		/// <summary>
		/// Unhooking ViewsUpdated stops the view model from calling back into a disposed control.
		/// </summary>
		public void Dispose()
		{
			_channelsBuilder.Dispose();
			_dragAndDropHelper.Dispose();

			_viewModel.ViewsUpdated -= OnViewsUpdated;
		}
	}
}
