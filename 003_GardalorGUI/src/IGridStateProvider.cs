using System;
using Gardalor.Config;

namespace Gardalor.GUI
{
    internal interface IGridStateProvider
    {
        /// <summary>
        /// Возвращает текущий режим писетки. На момент вызова метода точно определен.
        /// </summary>
        GridModes CurrentGridMode { get; }

        /// <summary>
        /// Возвращает текущее время перемотки сетки. На момент вызова метода точно содержит корректное значение
        /// </summary>
        DateTime PlayUtcTime { get; }

        bool IsCellSmallEnoughForPopup(int cellIndex);

        ISurveillanceGrid GetSurveillanceGrid();

        IAlarmGrid GetAlarmGrid();
    }
}
