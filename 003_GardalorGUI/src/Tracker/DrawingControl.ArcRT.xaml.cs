using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Gardalor.Analysis.TrackerNS;
using Gardalor.Common;
using GUISDK;

namespace Gardalor.GUI.Tracker
{
    /// <summary>
    /// Управляющий элемент для выбора точек линии на видео
    /// </summary>
    public partial class DrawingControlArcRT : UserControl
    {
        /// <summary>
        /// Текущая фигура
        /// </summary>
        private DrawingFigure _currentObject;
        /// <summary>
        /// Фигуры фона (рисуются под текущей фигурой и отображают все добавленные фигуры)
        /// </summary>
        private readonly List<DrawingFigure> _backgroundFigures;

        /// <summary>
        /// Параметры слежения и срабатывания тревоги
        /// </summary>
        public AlertSettings AlrSettings
        {
            get;
            set;
        }

        /// <summary>
        /// Количество людей вошедших в помещение
        /// </summary>
        public int InCount { get; set; }
        /// <summary>
        /// Количество людей вышедших из помещения
        /// </summary>
        public int OutCount { get; set; }

        /// <summary>
        /// Управляющий элемент для выбора точек линии на видео
        /// </summary>
        public DrawingControlArcRT()
        {
            this.InitializeComponent();
            this.DataContext = this;
            _currentObject = null;
            _backgroundFigures = new List<DrawingFigure>();
        }

        /// <summary>
        /// Вызывается, когда надо убить текущую линию
        /// </summary>
        public virtual void UnloadSettings()
        {
            if (_currentObject == null)
                return;

            _currentObject.ShapeChanged -= _currentObject_ShapeChanged;
            _currentObject.Unload();
            _currentObject = null;
        }

        private void _currentObject_ShapeChanged(object sender, EventArgs e)
        {
            AlrSettings.Points = _currentObject.Points;
        }

        /// <summary>
        /// Задание нового списка линий, которые нарисованы на фоне
        /// </summary>
        /// <param name="list"> Список линий </param>
        /// <param name="excludeAlert"> Настройка тревоги, которую не надо нарисовать на фоне </param>
        public void SetNewBackgroundAlertList(List<AlertSettings> list, AlertSettings excludeAlert)
        {
            foreach (DrawingFigure fig in _backgroundFigures)
                fig.Unload();
            _backgroundFigures.Clear();
            if (list == null)
                return;

            foreach (AlertSettings alert in list)
            {
                if (alert == excludeAlert)
                    continue;

                DrawingFigure backgorundObj;
                if (alert.IsZoneAlert)
                    backgorundObj = new DrawingPolyline(renderCanvas, true);
                else
                    backgorundObj = new DrawingLine(renderCanvas, alert, true, false);

                backgorundObj.Points = alert.Points;
                _backgroundFigures.Add(backgorundObj);
            }
        }

        /// <summary>
        /// Показ кол-ва объектов
        /// </summary>
        public void ShowCount()
        {
            if (spCounters == null)
                return;

            spCounters.Visibility = RadioButtonRealTime.IsChecked == true ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;

            if (AlrSettings != null)
            {
                switch (AlrSettings.PCVariant)
                {
                    case PeopleCountingVariant.OnlyIn:
                        RowCounterIn.Height = new GridLength(1, GridUnitType.Auto);
                        RowCounterOut.Height = new GridLength(0);
                        break;
                    case PeopleCountingVariant.OnlyOut:
                        RowCounterIn.Height = new GridLength(0);
                        RowCounterOut.Height = new GridLength(1, GridUnitType.Auto);
                        break;
                    default:
                        RowCounterIn.Height = new GridLength(1, GridUnitType.Auto);
                        RowCounterOut.Height = new GridLength(1, GridUnitType.Auto);
                        break;
                }
            }

            TbCountIn.Text = InCount.ToString();
            TbCountOut.Text = OutCount.ToString();
        }

        /// <summary>
        /// Скрытие кол-ва объектов
        /// </summary>
        public void HideCount()
        {
            spCounters.Visibility = Visibility.Hidden;
        }

        private void BtnResetCounters_OnClick(object sender, RoutedEventArgs e)
        {
            InCount = 0;
            OutCount = 0;
            ShowCount();
        }

        private void RadioButtonRealTime_OnChecked(object sender, RoutedEventArgs e)
        {
            ShowCount();
        }

        private void RadioButtonArchive_OnChecked(object sender, RoutedEventArgs e)
        {
            ShowCount();
        }
    }
}
