using System;

namespace Gardalor.GUI
{
    /// <summary>
    /// Базовый класс для оповещений, использующихся для межпроцессного взаимодействия посредством очереди Libros.
    /// Все внутренние оповещения должны порождаться от него.
    /// </summary>
    [Serializable]
    [GardalorSerializable]
    public abstract class InterprocessEventBase
    {
        /// <summary>
        /// Guid инициатора оповещения. Размещается на отправителе и используется получателем, чтобы не реагировать на собственные оповещения.
        /// </summary>
        public System.Guid Id;
    }

    /// <summary>
    /// Оповещение главному окну о входящем сигнале из внешнего приложения о закрытии.
    /// </summary>
    [Serializable]
    [GardalorSerializable]
    public class InterClientEventQuit : InterprocessEventBase
    {
        public InterClientEventQuit()
        {
        }
    }

    /// <summary>
    /// Оповещение главному окну о входящем сигнале из внешнего приложения о запуске клиента.
    /// Используется для вывода уже открытого клиента на передний план, если клиент был свёрнут.
    /// </summary>
    [Serializable]
    [GardalorSerializable]
    public class InterClientEventStart : InterprocessEventBase
    {
        public InterClientEventStart()
        {
        }
    }

    /// <summary>
    /// Оповещение главному окну о входящем сигнале из внешнего приложения о выборе монитора.
    /// </summary>
    [Serializable]
    [GardalorSerializable]
    public class InterClientEventSelectMonitor : InterprocessEventBase
    {
        public int ActiveMonitorNum;
        public ViewerSelectType SelectType;

        public InterClientEventSelectMonitor(int monitorNum, ViewerSelectType selectType)
        {
            ActiveMonitorNum = monitorNum;
            SelectType = selectType;
        }
    }

    /// <summary>
    /// Оповещение главному окну о входящем сигнале из внешнего приложения о показе окна сообщений.
    /// </summary>
    [Serializable]
    [GardalorSerializable]
    public class InterClientEventShowMessenger : InterprocessEventBase
    {
        public InterClientEventShowMessenger()
        {
        }
    }

    /// <summary>
    /// Оповещение приложения-менеджера о том, что активный монитор изменился внутри приложения Viewer.
    /// </summary>
    [Serializable]
    [GardalorSerializable]
    public class InterClientEventNotifyMonitorSelected : InterprocessEventBase
    {
        public int ActiveMonitorNum;

        public InterClientEventNotifyMonitorSelected(int monitorNum)
        {
            ActiveMonitorNum = monitorNum;
        }
    }

    /// <summary>
    /// Оповещение сервиса приложений о том, что клиент запущен в standalone-режиме.
    /// </summary>
    [Serializable]
    [GardalorSerializable]
    public class StartClientStandaloneNotify : InterprocessEventBase
    {
        public StartClientStandaloneNotify() { }
    }

    /// <summary>
    /// Оповещение главной форме о том, что надо  отобразить окно статуса, если сейчас это возможно.
    /// </summary>
    [Serializable]
    [GardalorSerializable]
    public class ShowStatusWindowNotify : InterprocessEventBase
    {
        public readonly string InitiatorFullPath;

        public ShowStatusWindowNotify(string initiatorFullPath)
        {
            InitiatorFullPath = initiatorFullPath;
        }
    }

    /// <summary>
    /// Сообщение о том, что для текущего рабочего места был добавлен новый канал.
    /// </summary>
    [Serializable]
    [GardalorSerializable]
    public class GuardChannelAddedNotify : InterprocessEventBase
    {
        public readonly Guid ChannelId;
        public GuardChannelAddedNotify(Guid channelId)
        {
            ChannelId = channelId;
        }
    }

    /// <summary>
    /// Сообщение о том, что для текущего рабочего места был удален канал.
    /// </summary>
    [Serializable]
    [GardalorSerializable]
    public class GuardChannelRemovedNotify : InterprocessEventBase
    {
        public readonly Guid ChannelId;
        public GuardChannelRemovedNotify(Guid channelId)
        {
            ChannelId = channelId;
        }
    }
}
