/*
 * Backs the local views editor by keeping three things in step: the checked channels in a channel
 * tree, the cells of the current local view, and a grid type selector. Changes to the tree's
 * checks are compared with CameraIds and turned into removed and added cells. A smaller grid moves
 * cells that fall outside it. Channel configuration changes from the grid controller are pushed
 * back into the tree. After each edit the view id is passed to the local views interactor, and two
 * flags stop the handlers from reacting to updates this class makes itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Config;
using GUISDK;
using GUISDK.Helpers;
using static Localization.Strings.GUI;

namespace Gardalor.GUI.LocalViews
{
	internal class ViewsEditorMainControlVm : BaseViewModel, IDisposable
	{
		private readonly CheckableChannelTreeBuilder _channelsBuilder;
		private readonly ILocalViewsInteractor _localViewsInteractor;
		private readonly IChannelsInGridController _channelsInGridController;
		/// <summary>
		/// Stays false while a newly selected view is being loaded into the tree, so check events
		/// during that load do not edit the view.
		/// </summary>
		private bool _currentViewInitialized;
		/// <summary>
		/// Stays set while the tree is synchronized from the grid controller; ItemChecked and
		/// ChannelsConfigChanged arriving in that window are ignored.
		/// </summary>
		private bool _camerasInGridUpdating;

		public ViewsEditorMainControlVm(
			IChannelsInGridController channelsInGridController,
			CheckableChannelTreeBuilder channelsBuilder,
			ILocalViewsInteractor localViewsInteractor )
		{
			_channelsInGridController = channelsInGridController;
			_channelsBuilder = channelsBuilder;
			_localViewsInteractor = localViewsInteractor;
			_channelsBuilder.ItemChecked += OnTreeCheckedStateChanged;

			// Starts on a 1x1 grid; OnCurrentViewChanged later aligns the selector with the loaded
			// view.
			GridTypeSelectorVm = new GridTypeSelectorVm( GridTypes.Grid1X1, GridTypesHelper.SortedGridTypes );
			GridTypeSelectorVm.GridTypeChanged += OnGridTypeChanged;
			_channelsInGridController.ChannelsConfigChanged += OnChannelsConfigChanged;
			_channelsInGridController.ChannelFocused += OnChannelFocused;
		}

		public string BaseViewItemInfo
		{
			get => NotifyPropertyGet(() => BaseViewItemInfo);
			protected set => NotifyPropertySet(() => BaseViewItemInfo, value);
		}

		public string AdditionalViewItemInfo
		{
			get => NotifyPropertyGet(() => AdditionalViewItemInfo);
			protected set => NotifyPropertySet(() => AdditionalViewItemInfo, value);
		}

		public GridTypeSelectorVm GridTypeSelectorVm
		{
			get => NotifyPropertyGet(() => GridTypeSelectorVm);
			set => NotifyPropertySet(() => GridTypeSelectorVm, value);
		}

		public List<Guid> CameraIds
		{
			get => NotifyPropertyGet(() => CameraIds);
			// Assigning a new list also refreshes the info texts through SetViewInfo, which reads
			// CurrentViewVm, so a view must already be set.
			private set
			{
				NotifyPropertySet(() => CameraIds, value);
				SetViewInfo();
			}
		}
		
		public LocalViewVm CurrentViewVm
		{
			get => NotifyPropertyGet(() => CurrentViewVm);
			set
			{
				// Null and the same view are ignored, so selecting the current view again does not
				// reload it.
				if (value == null ||  Equals(CurrentViewVm, value))
				{
					return;
				}
				NotifyPropertySet(() => CurrentViewVm, value);
				OnCurrentViewChanged();
			}
		}

		public void Dispose()
		{
			_channelsInGridController.ChannelsConfigChanged -= OnChannelsConfigChanged;
			_channelsInGridController.ChannelFocused -= OnChannelFocused;
			GridTypeSelectorVm.GridTypeChanged -= OnGridTypeChanged;
			_channelsBuilder.ItemChecked -= OnTreeCheckedStateChanged;
		}

		private void OnChannelFocused( Guid channelId )
		{
			if (_camerasInGridUpdating)
			{
				return;
			}

			_camerasInGridUpdating = true;
			var node = _channelsBuilder.TopVisibleNode.GetNodeById( channelId );
			if (node != null)
			{
				_camerasInGridUpdating = false;
			}
			_camerasInGridUpdating = false;
		}

		private void OnChannelsConfigChanged()
		{
			if (_camerasInGridUpdating || CurrentViewVm == null)
			{
				return;
			}

			_camerasInGridUpdating = true;
			// Checks in the tree the channels the grid controller reports as selected and reads
			// them back as the new CameraIds. Grid type availability then follows the count of
			// cells holding a non-empty channel.
			_channelsBuilder.SetCheckedChannelsByGuid( _channelsInGridController.GetSelectedChannels() );
			CameraIds = _channelsBuilder.GetCheckedChannelsGuids();
			var cellsCount = CurrentViewVm.ViewCellConfigs.Count( cell => cell.CellConfig.ChannelGuid != Guid.Empty );
			GridTypeSelectorVm.UpdateGridTypesAvailability( cellsCount );
			_camerasInGridUpdating = false;
		}

		private void OnGridTypeChanged()
		{
			// True when the new grid holds fewer cells than the view's current grid; only then can
			// cells sit beyond the new capacity.
			var complexityIncreased = GridTypesHelper.TypeCapacity( GridTypeSelectorVm.SelectedGridType.GridType ) < GridTypesHelper.TypeCapacity( CurrentViewVm.GridType );
			CurrentViewVm.GridType = GridTypeSelectorVm.SelectedGridType.GridType;
			
			if (complexityIncreased)
			{
				UpdateViewCellConfigIfNeeded();
			}

			_localViewsInteractor.SetView( CurrentViewVm.Id );
		}
		
		private void UpdateViewCellConfigIfNeeded()
		{
			var capacity = GridTypesHelper.TypeCapacity( GridTypeSelectorVm.SelectedGridType.GridType );
			foreach (var cell in CurrentViewVm.ViewCellConfigs)
			{
				// Cells inside the new capacity stay in place. For example, with capacity 4,
				// positions 0 to 3 are kept, and a cell at 6 moves to the first free position, or
				// stays where it is when -1 says none is free.
				if (cell.CellPositionInGrid < capacity)
				{
					continue;
				}
				
				var firstFreeCell = CurrentViewVm.GetFirstFreeCellPositionOrDefault();
				if (firstFreeCell != -1)
				{
					cell.CellPositionInGrid = firstFreeCell;
				}
			}
		}

		private void SetViewInfo()
		{
			// Counts non-null cells, not distinct cameras, for the cameras-count text.
			var camerasInViewCount = CurrentViewVm.ViewCellConfigs.Count( cell => cell != null );
			BaseViewItemInfo = string.Format( ClientViews.CamerasCount, camerasInViewCount );
			if (CurrentViewVm.ViewType == ViewType.Server)
			{
				BaseViewItemInfo += " " + ClientViews.NonEditableView;
			}

			// With no checked cameras, the extra text depends on whether the view has alarm
			// places.
			if (CameraIds.Any())
			{
				AdditionalViewItemInfo = string.Empty;
				return;
			}
			
			AdditionalViewItemInfo = CurrentViewVm.AlarmPlaces.Any()
				? ClientViews.EmptyViewWithAlarmCell
				: ClientViews.NounCameras;
		}

		private void SelectCamerasOfCurrentViewInTree()
		{
			if (CameraIds == null)
			{
				CameraIds = new List<Guid>();
			}
			else
			{
				// The list is cleared in place, so the setter and its SetViewInfo call do not run
				// here.
				CameraIds.Clear();
			}

			if (CurrentViewVm.ViewCellConfigs == null)
			{
				return;
			}

			foreach (var cell in CurrentViewVm.ViewCellConfigs)
			{
				// Every cell's channel is added, including cells whose channel is Guid.Empty.
				CameraIds.Add( cell.CellConfig.ChannelGuid );
			}

			_channelsBuilder.SetCheckedChannelsByGuid( CameraIds );
		}

		private void AddCamerasIntoView( List<Guid> addedCamerasIds )
		{
			if (CurrentViewVm.ViewCellConfigs == null)
			{
				return;
			}

			foreach (var channelId in addedCamerasIds)
			{
				AddCameraToViewCellConfig( channelId );
			}
		}

		private void AddCameraToViewCellConfig( Guid channelId )
		{
			var capacity = GridTypesHelper.TypeCapacity( GridTypeSelectorVm.SelectedGridType.GridType );
			var viewCellConfigs = CurrentViewVm.ViewCellConfigs;
			// Scans positions from 0 up to the grid capacity and fills the first position no cell
			// occupies; when all are taken, the channel gets no cell.
			for (int i = 0; i < capacity; i++)
			{
				if (viewCellConfigs.FirstOrDefault( c => c.CellPositionInGrid == i ) != null)
				{
					continue;
				}

				CurrentViewVm.ModifyOrCreateCellConfig( i, channelId );
				break;
			}
		}

		private void RemoveCamerasFromView( List<Guid> removedCamerasIds )
		{
			if (CurrentViewVm.ViewCellConfigs == null)
			{
				return;
			}

			foreach (var channelId in removedCamerasIds)
			{
				// Removes every cell showing that channel, not only the first.
				CurrentViewVm.ViewCellConfigs.RemoveAll( cell => cell.CellConfig.ChannelGuid == channelId );
			}
		}

		private void OnTreeCheckedStateChanged( CheckableChannelTreeViewModel checkableChannelTreeViewModel = null )
		{
			if (!_currentViewInitialized ||
				_camerasInGridUpdating)
			{
				return;
			}

			var selectedCameraIds = _channelsBuilder.GetCheckedChannelsGuids();
			// Compares with the previous selection. For example, CameraIds {A,B} and checked {B,C}
			// give added {C} and removed {A}, so availability is computed for cellCount + 1 - 1
			// cells.
			var addedCamerasId = selectedCameraIds.Where( id => !CameraIds.Contains( id ) ).ToList();
			var removedCamerasIds = CameraIds.Where( id => !selectedCameraIds.Contains( id ) ).ToList();
			var cellCount = CurrentViewVm.ViewCellConfigs.Count( cell => cell != null );
			GridTypeSelectorVm.UpdateGridTypesAvailability( cellCount + addedCamerasId.Count - removedCamerasIds.Count );

			// Removal runs before addition, so positions freed by unchecked cameras can be reused
			// by the added ones.
			if (removedCamerasIds.Count > 0)
			{
				RemoveCamerasFromView( removedCamerasIds );
			}
			if (addedCamerasId.Count > 0)
			{
				AddCamerasIntoView( addedCamerasId );
			}

			CameraIds = selectedCameraIds;
			_localViewsInteractor.SetView( CurrentViewVm.Id );
		}
		
		private void OnCurrentViewChanged()
		{
			// Cleared while the tree is set from the view, so OnTreeCheckedStateChanged ignores
			// the resulting check changes; it is set again only after the selector and info texts
			// are refreshed.
			_currentViewInitialized = false;
			SelectCamerasOfCurrentViewInTree();
			GridTypeSelectorVm?.UpdateGridTypeSelector( CurrentViewVm.GridType, CameraIds.Count );
			_localViewsInteractor.SetView( CurrentViewVm.Id );
			SetViewInfo();
			if (GridTypeSelectorVm != null)
			{
				// Only client views allow the grid type to be changed; SetViewInfo marks server
				// views as non-editable.
				GridTypeSelectorVm.GridSelectionAvailable = CurrentViewVm.ViewType == ViewType.Client;
			}
			_currentViewInitialized = true;
		}
	}
}
