using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Gardalor.Config;
using Gardalor.GUI.ArchiveMarks;
using Gardalor.GUI.InputControllers;
using Gardalor.GUI.IssueNotification;
using Gardalor.GUI.LocalViews;
using GUISDK.DragAndDrop;

namespace Gardalor.GUI
{
    /// <summary>
    /// Сетка ячеек с видеовьюерами: раскладка, выбор, перестановка, полноэкранный режим.
    /// Вьюер ячейки создает наследник.
    /// </summary>
    public abstract class SurveillanceGrid : UserControl, ISurveillanceGridEx, IViewersGrid
    {
        protected readonly IArchiveEpisodesGuiService _archiveEpisodesGuiService;

        private readonly Dictionary<int, GridCellConfig> _cellConfigs = new Dictionary<int, GridCellConfig>();

        private GridTypes _gridType = GridTypes.Grid1X1;

        private int _selectedPlaceIndex = -1;

        private int _fullScreenPlaceIndex = -1;

        private Window _keysWindow;

        private bool _isLoadingEnabled;

        private IFullScreenController _fullScreenController;

        public event Action BulkDisplacementFinished;
        public event Action GridClicked;
        public event GridPlaceEventHandler ViewerDoubleClicked;
        public event GridPlaceEventHandler ViewerSelected;
        public event GridPlaceEventHandler ViewerUnselected;
        public event GridSelectionIndexExceededEventHandler ViewerSelectionIndexExceeded;
        public event GridDragAndDroppedToPlaceEventHandler DragAndDroppedToPlace;
        public event Action<List<Guid>> DragAndDroppedCameras;
        public event GridExchangePlacesEventHandler ViewersExchanged;
        public event EventHandler<PopupViewerShownEventArgs> PopupViewerShown;
        public event VideoPlacementEventHandler ViewerAttached;
        public event VideoPlacementEventHandler ViewerDetached;
        public event Action ViewerDraggingBegin;
        public event Action ViewerDraggingEnd;
        public event InteractiveSearchPatternSelectedEventHandler InteractiveSearchPatternSelected;
        public event MouseEventHandler OnGridMouseMove;

        protected SurveillanceGrid(
            IGridConfigsProvider gridConfigsProvider,
            IArchiveExportService archiveExportService,
            IArchiveEpisodesGuiService archiveEpisodesGuiService)
        {
            GridConfigsProvider = gridConfigsProvider;
            ArchiveExportService = archiveExportService;
            _archiveEpisodesGuiService = archiveEpisodesGuiService;

            ViewersGrid = new ChannelsGridLayout();
            ArchiveControlPanel = new ContentControl { VerticalAlignment = VerticalAlignment.Bottom };
            ProgressBar = new ProgressBar
            {
                VerticalAlignment = VerticalAlignment.Top,
                Height = 4,
                Maximum = 100,
                Visibility = Visibility.Collapsed
            };
            MainGrid = new Grid();
            MainGrid.Children.Add(ViewersGrid);
            MainGrid.Children.Add(ArchiveControlPanel);
            MainGrid.Children.Add(ProgressBar);
            Content = MainGrid;

            ViewersGrid.InitBorders(GridTypesHelper.SortedGridTypes.Max(t => t.TypeCapacity()), 1, 1);
            ViewersGrid.Type = _gridType;
            ViewersGrid.MouseLeftButtonDown += (sender, args) => GridClicked?.Invoke();
            MainGrid.MouseMove += (sender, args) => OnGridMouseMove?.Invoke(sender, args);
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        public IGridConfigsProvider GridConfigsProvider { get; }

        public IArchiveExportService ArchiveExportService { get; }

        public IGridContextMenuCreator GridContextMenuCreator { get; private set; }

        public IFullScreenController FullScreenController
        {
            get { return _fullScreenController; }
            set
            {
                if (_fullScreenController != null)
                {
                    _fullScreenController.FullScreenClosed -= TurnOffFullScreenMode;
                }
                _fullScreenController = value;
                if (_fullScreenController != null)
                {
                    _fullScreenController.FullScreenClosed += TurnOffFullScreenMode;
                }
            }
        }

        protected Grid MainGrid { get; }

        protected ChannelsGridLayout ViewersGrid { get; }

        protected ContentControl ArchiveControlPanel { get; }

        protected ProgressBar ProgressBar { get; }

        protected bool IsFullScreenMode => _fullScreenPlaceIndex >= 0;

        /// <summary>
        /// Разрешено ли клиенту менять пропорции видео в ячейках.
        /// </summary>
        protected bool IsCanChangeInClientVideoProportions => GridConfigsProvider.CanWorkWithCell;

        protected bool IsLoadingEnabled
        {
            get { return _isLoadingEnabled; }
            set
            {
                _isLoadingEnabled = value;
                Cursor = value ? Cursors.Wait : null;
            }
        }

        public GridTypes GridType
        {
            get { return _gridType; }
            set
            {
                if (_gridType == value)
                {
                    return;
                }

                int capacity = value.TypeCapacity();
                foreach (int placeIndex in _cellConfigs.Keys.Where(i => i >= capacity).ToList())
                {
                    PutViewer(placeIndex, null);
                }

                _gridType = value;
                ViewersGrid.Type = value;
                if (_selectedPlaceIndex >= capacity)
                {
                    UnselectViewer();
                }
            }
        }

        public int SelectedPlaceIndex => _selectedPlaceIndex;

        public bool IsSelectedViewerSwitchingEnabled { get; set; }

        public bool DraggingDisabled { get; set; }

        public bool SizeChangeHandlersDisabled { get; set; }

        public virtual void SetGridContextMenuCreator(IGridContextMenuCreator gridContextMenuCreator)
        {
            GridContextMenuCreator = gridContextMenuCreator;
            UpdateVideoViewersContextMenu();
        }

        public void BulkDisplacement(LocalViewVm currentViewVm, Action exitingAction = null, int startPlaceIndex = 0)
        {
            GridType = currentViewVm.GridType;
            int capacity = GridType.TypeCapacity();
            for (int placeIndex = startPlaceIndex; placeIndex < capacity; placeIndex++)
            {
                ViewCellConfig viewCellConfig = currentViewVm.ViewCellConfigs.FirstOrDefault(c => c.CellPositionInGrid == placeIndex);
                PutViewer(placeIndex, viewCellConfig?.CellConfig);
            }

            exitingAction?.Invoke();
            BulkDisplacementFinished?.Invoke();
        }

        public void PutViewer(int placeIndex, GridCellConfig gridCellConfigOrNull)
        {
            if (placeIndex < 0 || placeIndex >= GridType.TypeCapacity())
            {
                return;
            }

            RemoveViewer(placeIndex);

            IChannelDescription channelDescription = gridCellConfigOrNull == null
                ? null
                : GridConfigsProvider.TryGetChannelDescription(gridCellConfigOrNull.ChannelGuid);
            if (channelDescription == null)
            {
                ViewersGrid.SetPanel(placeIndex, CreateGridCellStub(placeIndex));
                return;
            }

            VideoViewer viewer = CreateViewer(gridCellConfigOrNull, channelDescription);
            _cellConfigs[placeIndex] = gridCellConfigOrNull;
            AttachViewerHandlers(viewer);
            ViewersGrid.SetPanel(placeIndex, viewer);
            ViewerAttached?.Invoke(new ViewerPlacementEventArgs(placeIndex, viewer));
        }

        public void ExchangeViewers(int firstPlaceIndex, int secondPlaceIndex)
        {
            if (firstPlaceIndex == secondPlaceIndex)
            {
                return;
            }

            GridCellConfig first = TryGetVideoViewerConfig(firstPlaceIndex);
            GridCellConfig second = TryGetVideoViewerConfig(secondPlaceIndex);
            PutViewer(firstPlaceIndex, second);
            PutViewer(secondPlaceIndex, first);
            ViewersExchanged?.Invoke(firstPlaceIndex, secondPlaceIndex);
        }

        public GridCellConfig TryGetVideoViewerConfig(int placeIndex)
        {
            GridCellConfig config;
            return _cellConfigs.TryGetValue(placeIndex, out config) ? config : null;
        }

        public bool TrySelectViewer(int placeIndex)
        {
            VideoViewer viewer = ViewersGrid.FindVideoViewer(placeIndex);
            if (viewer == null)
            {
                return false;
            }

            if (_selectedPlaceIndex == placeIndex)
            {
                return true;
            }

            UnselectViewer();
            _selectedPlaceIndex = placeIndex;
            viewer.IsSelected = true;
            ViewerSelected?.Invoke(placeIndex);
            return true;
        }

        public void UnselectViewer()
        {
            if (_selectedPlaceIndex < 0)
            {
                return;
            }

            int placeIndex = _selectedPlaceIndex;
            _selectedPlaceIndex = -1;
            VideoViewer viewer = ViewersGrid.FindVideoViewer(placeIndex);
            if (viewer != null)
            {
                viewer.IsSelected = false;
            }
            ViewerUnselected?.Invoke(placeIndex);
        }

        protected VideoViewer GetSelectedViewer()
        {
            return _selectedPlaceIndex < 0 ? null : ViewersGrid.FindVideoViewer(_selectedPlaceIndex);
        }

        /// <summary>
        /// Ячейки текущего вида, которые раскладывает тип сетки.
        /// </summary>
        public virtual List<GridViewerInfo> GetViewersInfo()
        {
            int capacity = GridType.TypeCapacity();
            return WithArchivePlayback(GridConfigsProvider.GetViewersInfo().Where(info => info.PlaceIndex < capacity));
        }

        /// <summary>
        /// Ячейки, которые показывает сама сетка.
        /// </summary>
        protected List<GridViewerInfo> GetShownViewersInfo()
        {
            return WithArchivePlayback(_cellConfigs.Select(c => new GridViewerInfo(c.Key, c.Value.Mode, c.Value.ChannelGuid, null, null)));
        }

        /// <summary>
        /// Ячейки по порядку; время и скорость архивной ячейки дает ее вьюер.
        /// </summary>
        private List<GridViewerInfo> WithArchivePlayback(IEnumerable<GridViewerInfo> viewersInfo)
        {
            return viewersInfo.OrderBy(info => info.PlaceIndex).Select(info =>
            {
                var archiveViewer = ViewersGrid.FindVideoViewer(info.PlaceIndex) as ArchiveViewer;
                return archiveViewer == null || archiveViewer.ChannelId != info.ChannelId
                    ? info
                    : new GridViewerInfo(info.PlaceIndex, info.Mode, info.ChannelId, archiveViewer.PlayTime, archiveViewer.Speed);
            }).ToList();
        }

        public bool TurnOnFullScreenMode(int placeIndex)
        {
            VideoViewer viewer = ViewersGrid.FindVideoViewer(placeIndex);
            if (viewer == null || FullScreenController == null || IsFullScreenMode)
            {
                return false;
            }

            _fullScreenPlaceIndex = placeIndex;
            _fullScreenViewer = viewer;
            ViewersGrid.SetPanel(placeIndex, null);
            PresentViewerInFullScreenMode(FullScreenController, viewer, placeIndex);
            return true;
        }

        public void TurnOffFullScreenMode()
        {
            if (!IsFullScreenMode)
            {
                return;
            }

            int placeIndex = _fullScreenPlaceIndex;
            _fullScreenPlaceIndex = -1;
            VideoViewer viewer = _fullScreenViewer;
            _fullScreenViewer = null;
            HideViewerFromFullScreenMode(FullScreenController, viewer);
            ViewersGrid.SetPanel(placeIndex, viewer);
        }

        protected VideoViewer _fullScreenViewer;

        protected virtual void PresentViewerInFullScreenMode(IFullScreenController fullScreenPresenter, VideoViewer viewer, int placeIndex)
        {
            fullScreenPresenter.Present(viewer, true);
        }

        protected virtual void HideViewerFromFullScreenMode(IFullScreenController fullScreenPresenter, VideoViewer viewer)
        {
            fullScreenPresenter.Hide();
        }

        /// <summary>
        /// Ячейка достаточно мала, чтобы показывать вьюер во всплывающем окне, если она меньше трети сетки.
        /// </summary>
        public bool IsCellSmallEnoughForPopup(int cellIndex)
        {
            VideoViewer viewer = ViewersGrid.FindVideoViewer(cellIndex);
            if (viewer == null || ViewersGrid.ActualWidth <= 0)
            {
                return false;
            }
            return viewer.ActualWidth * 3 < ViewersGrid.ActualWidth;
        }

        public GridCellMode GetCellMode(int cellIndex)
        {
            return TryGetVideoViewerConfig(cellIndex)?.Mode ?? GridCellMode.Realtime;
        }

        public CellPanelType GetCellPanelType(int celIndex)
        {
            VideoViewer viewer = ViewersGrid.FindVideoViewer(celIndex);
            if (viewer == null)
            {
                return CellPanelType.Empty;
            }
            if (!(viewer is ArchiveViewer))
            {
                return CellPanelType.RealTimePanel;
            }
            return IsCellSmallEnoughForPopup(celIndex) ? CellPanelType.SmallArchivePanel : CellPanelType.ArchivePanel;
        }

        public void SetProgress(double percents)
        {
            ProgressBar.Visibility = Visibility.Visible;
            ProgressBar.Value = percents;
        }

        public void HideProgressBar()
        {
            ProgressBar.Visibility = Visibility.Collapsed;
        }

        public virtual void StartInteractiveSearch(int placeIndex)
        {
            VideoViewer viewer = ViewersGrid.FindVideoViewer(placeIndex);
            if (viewer != null)
            {
                InteractiveSearchPatternSelected?.Invoke(placeIndex, viewer.ChannelId);
            }
        }

        /// <summary>
        /// Передает искомый объект на поиск по каналам <paramref name="channelIds"/>, показанным в сетке.
        /// </summary>
        protected void FindObject(List<Guid> channelIds)
        {
            foreach (KeyValuePair<int, GridCellConfig> cell in _cellConfigs.OrderBy(c => c.Key).ToList())
            {
                if (cell.Value != null && channelIds.Contains(cell.Value.ChannelGuid))
                {
                    InteractiveSearchPatternSelected?.Invoke(cell.Key, cell.Value.ChannelGuid);
                }
            }
        }

        public void UpdateVideoViewersContextMenu()
        {
            foreach (int placeIndex in _cellConfigs.Keys.ToList())
            {
                VideoViewer viewer = placeIndex == _fullScreenPlaceIndex ? _fullScreenViewer : ViewersGrid.FindVideoViewer(placeIndex);
                IChannelDescription channelDescription = GridConfigsProvider.TryGetChannelDescription(_cellConfigs[placeIndex].ChannelGuid);
                if (viewer == null || channelDescription == null)
                {
                    continue;
                }
                viewer.ApplySettings(CreateViewerSettings(viewer, _cellConfigs[placeIndex], channelDescription));
            }
        }

        public void AttachChannelName(int placeIndex, string channelName)
        {
            VideoViewer viewer = ViewersGrid.FindVideoViewer(placeIndex);
            if (viewer != null)
            {
                viewer.ToolTip = channelName;
            }
        }

        public void ClearAllAdditionalLayersInViewers()
        {
            foreach (VideoViewer viewer in ViewersGrid.GetViewers())
            {
                viewer.SetAdditionalLayer(null);
            }
        }

        public virtual void SaveArchiveEpisode(int placeIndex)
        {
        }

        public virtual void OnInputControllerActions(object sender, EventArg<List<ActivatedAction>> arg)
        {
        }

        /// <summary>
        /// Создает вьюер ячейки.
        /// </summary>
        protected abstract VideoViewer CreateViewer(GridCellConfig gridCellConfig, IChannelDescription channelDescription);

        /// <summary>
        /// Настройки вьюера с пунктами меню, которые дает создатель контекстного меню сетки.
        /// </summary>
        protected VideoViewerSettings CreateViewerSettings(VideoViewer viewer, GridCellConfig gridCellConfig, IChannelDescription channelDescription)
        {
            var settings = viewer.Settings;
            settings.UseContextMenu = GridConfigsProvider.CanWorkWithCell;
            settings.MenuActions = GridContextMenuCreator?.GetVideoViewerMenuActions(
                    CreateMenuActionsInitParams(),
                    gridCellConfig.Mode,
                    gridCellConfig.ChannelGuid,
                    channelDescription,
                    channelDescription.IsUseDeviceArchive,
                    new ViewerPlaceFinder(viewer, this))
                ?? new List<MenuAction>();
            return settings;
        }

        /// <summary>
        /// Параметры, с которыми сетка просит пункты меню вьюера.
        /// </summary>
        protected virtual GridMenuActionsInitParams CreateMenuActionsInitParams()
        {
            return new GridMenuActionsInitParams();
        }

        /// <summary>
        /// Место вьюера; вьюер на весь экран стоит на месте ячейки, из которой открыт.
        /// </summary>
        int IViewersGrid.FindVideoViewerIndex(VideoViewer viewer)
        {
            return viewer != null && viewer == _fullScreenViewer ? _fullScreenPlaceIndex : ViewersGrid.FindVideoViewerIndex(viewer);
        }

        int IViewersGrid.FindGridCellStubIndex(GridCellStub gridCellStub)
        {
            return ViewersGrid.FindGridCellStubIndex(gridCellStub);
        }

        protected virtual void WindowOnPreviewKeyDown(object sender, KeyEventArgs keyEventArgs)
        {
        }

        private GridCellStub CreateGridCellStub(int placeIndex)
        {
            // A transparent background lets the empty cell take right-clicks and drops.
            var gridCellStub = new GridCellStub { Background = Brushes.Transparent };
            List<MenuAction> menuActions = GridContextMenuCreator?.GetGridCellStubMenuActions(new GridCellStubPlaceFinder(gridCellStub, ViewersGrid));
            if (menuActions != null && menuActions.Count > 0)
            {
                var contextMenu = new ContextMenu();
                foreach (MenuAction menuAction in menuActions)
                {
                    contextMenu.Items.Add(new MenuItem { Header = menuAction.Header, Command = menuAction.Command, CommandParameter = menuAction.CommandParameter });
                }
                gridCellStub.ContextMenu = contextMenu;
            }
            gridCellStub.AllowDrop = true;
            gridCellStub.Drop += (sender, args) => OnDrop(ViewersGrid.FindGridCellStubIndex(gridCellStub), args);
            return gridCellStub;
        }

        private void RemoveViewer(int placeIndex)
        {
            if (placeIndex == _fullScreenPlaceIndex)
            {
                TurnOffFullScreenMode();
            }

            VideoViewer viewer = ViewersGrid.FindVideoViewer(placeIndex);
            _cellConfigs.Remove(placeIndex);
            if (placeIndex == _selectedPlaceIndex)
            {
                UnselectViewer();
            }

            ViewersGrid.SetPanel(placeIndex, null);
            if (viewer == null)
            {
                return;
            }

            ViewerDetached?.Invoke(new ViewerPlacementEventArgs(placeIndex, viewer));
            viewer.Dispose();
        }

        private void AttachViewerHandlers(VideoViewer viewer)
        {
            viewer.AllowDrop = true;
            viewer.MouseLeftButtonDown += (sender, args) =>
            {
                int placeIndex = ViewersGrid.FindVideoViewerIndex(viewer);
                if (args.ClickCount == 2)
                {
                    ViewerDoubleClicked?.Invoke(placeIndex);
                    return;
                }

                TrySelectViewer(placeIndex);
            };
            viewer.MouseMove += (sender, args) =>
            {
                if (DraggingDisabled || args.LeftButton != MouseButtonState.Pressed)
                {
                    return;
                }

                ViewerDraggingBegin?.Invoke();
                DragDrop.DoDragDrop(viewer, new DataObject(typeof(VideoViewer), viewer), DragDropEffects.Move);
                ViewerDraggingEnd?.Invoke();
            };
            viewer.Drop += (sender, args) => OnDrop(((IViewersGrid)this).FindVideoViewerIndex(viewer), args);
        }

        private void OnDrop(int placeIndex, DragEventArgs args)
        {
            if (placeIndex < 0)
            {
                return;
            }

            var draggedViewer = args.Data.GetData(typeof(VideoViewer)) as VideoViewer;
            if (draggedViewer != null)
            {
                int fromIndex = ViewersGrid.FindVideoViewerIndex(draggedViewer);
                if (fromIndex >= 0)
                {
                    ExchangeViewers(fromIndex, placeIndex);
                }
                return;
            }

            var channelIds = args.Data.GetData(typeof(List<Guid>)) as List<Guid>;
            if (channelIds != null)
            {
                DragAndDroppedCameras?.Invoke(channelIds);
                return;
            }

            if (args.Data.GetData(typeof(DragAndDropableItem)) is DragAndDropableItem droppedItem)
            {
                DragAndDroppedToPlace?.Invoke(placeIndex, droppedItem.Id);
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            OnUnloaded(sender, e);
            _keysWindow = Window.GetWindow(this);
            if (_keysWindow != null)
            {
                _keysWindow.PreviewKeyDown += WindowOnPreviewKeyDown;
                _keysWindow.PreviewKeyDown += OnWindowPreviewKeyDownForSelection;
            }
        }

        /// <summary>
        /// Unloaded приходит, когда сетка уже вне окна, поэтому обработчики снимаются с окна, к которому их присоединили.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (_keysWindow != null)
            {
                _keysWindow.PreviewKeyDown -= WindowOnPreviewKeyDown;
                _keysWindow.PreviewKeyDown -= OnWindowPreviewKeyDownForSelection;
                _keysWindow = null;
            }
        }

        private void OnWindowPreviewKeyDownForSelection(object sender, KeyEventArgs e)
        {
            if (_selectedPlaceIndex < 0 || (e.Key != Key.Tab))
            {
                return;
            }

            bool backwards = Keyboard.Modifiers.HasFlag(ModifierKeys.Shift);
            int step = backwards ? -1 : 1;
            for (int next = _selectedPlaceIndex + step; next >= 0 && next < GridType.TypeCapacity(); next += step)
            {
                if (TrySelectViewer(next))
                {
                    return;
                }
            }

            ViewerSelectionIndexExceeded?.Invoke(!backwards);
        }

        public virtual void Dispose()
        {
            OnUnloaded(this, null);
            TurnOffFullScreenMode();
            FullScreenController = null;
            foreach (int placeIndex in _cellConfigs.Keys.ToList())
            {
                RemoveViewer(placeIndex);
            }
        }
    }
}
