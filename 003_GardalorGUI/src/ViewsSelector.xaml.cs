/*
 * Code-behind for a layout list whose view model wraps the search box's own view model and serves
 * as the data context. Assigning an interactor subscribes to its one-time initialization signal.
 * When that signal fires, Reinitialize wires the view model's events and loads it from the
 * interactor's controller. From then on, a pick in the list goes to the interactor, and the
 * interactor's current-view changes come back into the selection. Detach undoes the wiring and
 * disposes the view model.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Gardalor.GUI.LocalViews;
using GUISDK;

namespace Gardalor.GUI
{
	public partial class ViewsSelector
	{
		public event Action ViewsEditorOpening;
		/// <summary>
		/// On change, the initialization handler is moved from the old interactor to the new one.
		/// </summary>
		public static readonly DependencyProperty LocalViewsInteractorProperty =
			DependencyProperty.Register(
				"LocalViewsInteractor",
				typeof(ILocalViewsInteractor),
				typeof(ViewsSelector),
				new PropertyMetadata(null, ExternalDataPropertyChanged));
		private readonly ViewsSelectorVm _vm;

		public ViewsSelector()
		{
			InitializeComponent();

			var searchVm = SearchTextBox.DataContext as SearchVm;
			_vm = new ViewsSelectorVm(searchVm);
			DataContext = _vm;
		}

		public ILocalViewsInteractor LocalViewsInteractor
		{
			get { return (ILocalViewsInteractor)GetValue(LocalViewsInteractorProperty); }
			set { SetValue(LocalViewsInteractorProperty, value); }
		}

		public void Reinitialize(LocalViewsController localViewsController, Guid lastViewSwitcherId)
		{
			SdkGui.InitializeDarkScrollViewer();
			Attach();
			_vm.Reinitialize(localViewsController, lastViewSwitcherId);
		}

		public void Attach()
		{
			if (_vm == null)
			{
				return;
			}

			_vm.LocalViewChanged -= OnLocalViewChanged;
			_vm.ViewsEditorOpening -= OpenViewsEditor;
			_vm.LocalViewChanged += OnLocalViewChanged;
			_vm.ViewsEditorOpening += OpenViewsEditor;

			// With no interactor yet, only the view model's events are wired, so outside view
			// changes are not followed.
			if (LocalViewsInteractor == null)
			{
				return;
			}

			LocalViewsInteractor.CurrentLocalViewChanged += OnCurrentLocalViewChanged;
		}

		public void Detach()
		{
			_vm.LocalViewChanged -= OnLocalViewChanged;
			_vm.ViewsEditorOpening -= OpenViewsEditor;
			_vm.Dispose();
			if (LocalViewsInteractor == null)
			{
				return;
			}

			LocalViewsInteractor.ExternalDataInitialized -= Initialize;
			LocalViewsInteractor.CurrentLocalViewChanged -= OnCurrentLocalViewChanged;
		}

		internal void UpdateSelectedView(BaseViewVm view)
		{
			_vm.SelectedView = view;
		}

		private static void ExternalDataPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs externalDataPropertyChangedEventArgs)
		{
			var viewsSelector = (ViewsSelector)dependencyObject;
			var oldExternalData = externalDataPropertyChangedEventArgs.OldValue as ILocalViewsInteractor;
			var newExternalData = externalDataPropertyChangedEventArgs.NewValue as ILocalViewsInteractor;
			if (oldExternalData != null)
			{
				oldExternalData.ExternalDataInitialized -= viewsSelector.Initialize;
				oldExternalData.CurrentLocalViewChanged -= viewsSelector.OnCurrentLocalViewChanged;
			}
			if (newExternalData != null)
			{
				newExternalData.ExternalDataInitialized += viewsSelector.Initialize;
			}
		}

		private void Initialize()
		{
			// Unsubscribing first makes each interactor's initialization signal reinitialize the
			// panel only once.
			LocalViewsInteractor.ExternalDataInitialized -= Initialize;
			Reinitialize(LocalViewsInteractor.CurrentViewsController, LocalViewsInteractor.LastViewsSwitcherId);
		}

		private void OnLocalViewChanged(BaseViewVm newViewVm)
		{
			var currentViewVm = LocalViewsInteractor.CurrentLocalViewVm;
			// The view switches when the ids differ, or when the same id is picked while
			// LastViewsSwitcherId is set; picking the current view with an empty switcher id does
			// nothing.
			if (newViewVm.Id == currentViewVm.Id && LocalViewsInteractor.LastViewsSwitcherId != Guid.Empty || newViewVm.Id != currentViewVm.Id)
			{
				LocalViewsInteractor.SetView(newViewVm.Id);
			}
		}

		private void OnCurrentLocalViewChanged()
		{
			var newViewVm = LocalViewsInteractor.CurrentLocalViewVm;
			// A current view absent from Items clears the list's highlight before the view model
			// takes it as selected.
			if (!_vm.Items.Contains(newViewVm))
			{
				PinnedViews.SelectedIndex = -1;
			}
			_vm.SelectedView = newViewVm;
		}

		private void OpenViewsEditor()
		{
			// With no host subscribed, the editor request is dropped.
			if (ViewsEditorOpening != null)
			{
				ViewsEditorOpening();
			}
		}
	}
}
