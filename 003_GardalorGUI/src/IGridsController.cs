using System;
using System.Collections.Generic;
using Gardalor.Config;

namespace Gardalor.GUI
{
    public interface IGridsController
    {
        GridTypes CurrentGridType { get; }

        bool DraggingViewersDisabled { get; set; }

        bool IsGridInFullScreenMode { get; }

        int FullScreenPlaceIndex { get; }

        int SelectedPlaceIndex { get; }

        /// <summary>
        /// Задаёт режим экрана - полный или обычный.
        /// 
        /// Свойство GridType устанавливает режим отображения ячеек, а SelectedPlaceIndex - индекс ячейки, режим которой
        /// установлен в данный момент в Fullscreen-режим.
        /// 
        /// При переходе в полноэкранный режим Unhandled-команды ячейки с размещённым в ней плагином (выполняющего в своём 
        /// IViewerController.ProcessCommand метод - Handled = false) передаются в полноэкранный режим (полноэкранная ячейка 
        /// с настроенным идентичным плагином), при этом её значение SelectPlaceIndex не изменяется, т.к. команда исходила от вызова метода
        /// IGridsController.GettFullScreenMode(FullScreenPlaceIndex, МодификатораКоманды, Команды, Параметра)
        /// </summary>
        void TurnOnFullScreenMode(int placeIndex);

        /// <summary>
        /// Выводит приложение из полноэкранного режима, передаёт Unhandled-команды ячейки размещённого в ней плагина 
        /// (выполняющего в своём IViewerController.ProcessCommand метод - Handled = false) в ячейку ExpandableGrid.FullScreenPlaceIndex, при 
        /// этом её значение SelectPlaceIndex получает значение, равное запрошенному из полноэкранного режима FullScreenPlaceIndex
        /// </summary>
        void TurnOffFullScreenMode();

        GridCellConfig TryModifyCellConfig(int placeIndex, GridCellMode mode, Guid channelId);

        bool TryRemoveCellConfig(int placeIndex);

        void SetMonitoringAlarmCell(int placeIndex);

        bool TryPlaceMonitoringAlarmCell(
            RealTimeFrameProviding.CoreEvent newEvent,
            AlarmInfo alarmInfo,
            out int alarmPlacedIndex);

        List<GridViewerInfo> GetAllGridViewers();

        GridViewerInfo GetGridViewerOrDefault(int placeIndex);

        void StartCrossCameraTracking(int placeIndex);
    }

    internal interface IGridsControllerHolder
    {
        IGridsController GridsController { get; }
    }
}
