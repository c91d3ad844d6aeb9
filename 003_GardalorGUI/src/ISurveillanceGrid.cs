using System;
using System.Collections.Generic;
using Gardalor.Config;
using Gardalor.GUI.Grids;
using Gardalor.GUI.InputControllers;
using Gardalor.GUI.IssueNotification;
using Gardalor.GUI.LocalViews;

namespace Gardalor.GUI
{
    public interface ISurveillanceGrid : IDisposable, IDraggableViewersGrid, IChannelsGrid, IInputControllerActionsProcessor
    {
        /// <summary>
        /// Вызывается после окончания пакетного вызова метода PutViewer
        /// </summary>
        event Action BulkDisplacementFinished;

        /// <summary>
        /// Метод для пакетного вызова метода PutViewer.
        /// </summary>
        /// <param name="currentViewVm">View</param>
        /// <param name="exitingAction">Действие, которое необходимо выполнить, если нет конфигурации камеры</param>
        /// <param name="startPlaceIndex">Начальная ячейка, в которую нужно ставить</param>
        void BulkDisplacement(LocalViewVm currentViewVm, Action exitingAction = null, int startPlaceIndex = 0);

        event Action GridClicked;

        event GridPlaceEventHandler ViewerDoubleClicked;

        event GridPlaceEventHandler ViewerSelected;

        event GridPlaceEventHandler ViewerUnselected;

        event GridSelectionIndexExceededEventHandler ViewerSelectionIndexExceeded;

        event GridDragAndDroppedToPlaceEventHandler DragAndDroppedToPlace;

        event Action<List<Guid>> DragAndDroppedCameras;

        event GridExchangePlacesEventHandler ViewersExchanged;

        event EventHandler<PopupViewerShownEventArgs> PopupViewerShown;

        /// <summary>
        /// Событие подключения плагина в ячейку.
        /// </summary>
        event VideoPlacementEventHandler ViewerAttached;

        /// <summary>
        /// Событие отключения плагина из ячейки.
        /// </summary>
        event VideoPlacementEventHandler ViewerDetached;

        /// <summary>
        /// Индекс выбранной ячейки
        /// </summary>
        int SelectedPlaceIndex { get; }

        /// <summary>
        /// Признак того, что разрешено перемещение выбранного вьюера в неуправляемом режиме - модификаторы ctrl + alt как для Drag so Drop,
        /// так и для DoubleClick - перемещение (перемещает в последнюю пустую ячейку)
        /// </summary>
        bool IsSelectedViewerSwitchingEnabled { get; set; }

        void PutViewer(int placeIndex, GridCellConfig gridCellConfigOrNull);

        void ExchangeViewers(int firstPlaceIndex, int secondPlaceIndex);

        GridCellConfig TryGetVideoViewerConfig(int placeIndex);

        bool TrySelectViewer(int placeIndex);

        void UnselectViewer();

        List<GridViewerInfo> GetViewersInfo();

        bool TurnOnFullScreenMode(int placeIndex);

        void TurnOffFullScreenMode();

        bool IsCellSmallEnoughForPopup(int cellIndex);

        GridCellMode GetCellMode(int cellIndex);

        CellPanelType GetCellPanelType(int celIndex);
    }
}
