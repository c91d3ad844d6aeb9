using System;
using System.Windows;
using Gardalor.GUI.LocalViews;

namespace Gardalor.GUI
{
    /// <summary>
    /// Контроллер сессии пользователя. Сессия пользователя включает в себя, помимо всего прочего, 5 сохраняемых файлов:
    /// (1) виды (видеокамерные сетки), 
    /// (2) настройки интерактивного поиска, 
    /// (3) геометрию окна клиента, 
    /// (4) локальные виды (локальные настройки сетки каждого пользователя), 
    /// (5) id вью-свитчера для запуска по-умолчанию.
    /// При чтении каждый из файлов восстанавливается независимо друг от друга. Файлы могут быть изменены на 
    /// разных мониторах, на одном мониторе, при выборе в интерфейсе клиента.
    ///
    /// В настоящий момент есть две возможности сохранения и чтения настроек: 
    /// (1) старый формат - во время существования одного пользователя (экземпляра main модуля) настройки сохраняются в одном файле,
    /// на основных мониторах (все мониторы, кроме сторожевого). Этот формат использовался при единственном мониторе
    /// или в случае, когда не все мониторы гуард. 
    /// (2) новый формат - на каждом мониторе - свой файл с настройками. Этот формат теперь используется при наличии более
    /// одного монитора, когда есть гуард-монитор. 
    /// Совместимость форматов должна обеспечиваться на уровне конфигурации.
    /// Рабочий режим клиента с одним монитором - OverviewMonitorNumber & AlarmMonitorNumber == Constants.WrongMonitorNumber, 
    /// при чём IsWindowsSplitScreen = false,
    /// Рабочий режим клиента с множественными мониторами - OverviewMonitorNumber & AlarmMonitorNumber = номер гуард-монитора, 
    /// при чём IsWindowsSplitScreen = false. 
    /// При некорректной конфигурации возможно некорректное чтение генерируемых файлов.
    /// </summary>
    internal interface IClientSessionController
    {
        /// <summary>
        /// Id вью-свитчера, который необходимо автоматически запустить при закрытии предыдущего c последующим сохранением в 
        /// настройках
        /// </summary>
        Guid LastViewSwitcherId { get; set; }

        InteractiveSearchConfigProvider InteractiveSearchConfigProvider { get; }

        LocalViewsProvider LocalViewsProvider { get; }

        ClientWindowOptionsProvider ClientWindowOptionsProvider { get; }

        /// <summary>
        /// Сохраняет геометрию окна в сессии пользователя (окно представляет собой ClientMainWindow или ClientMainWindowSplit в зависимости от конфигурации
        /// компонента клиента)
        /// </summary>
        /// <param name="windowBounds"></param>
        void UpdateWindowBounds(Rect windowBounds);

        /// <summary>
        /// Сохраняет сессию пользователя
        /// </summary>
        void SaveSession();

        void NotifyIsClientCrushedChanged(bool isClientCrushed);
    }
}
