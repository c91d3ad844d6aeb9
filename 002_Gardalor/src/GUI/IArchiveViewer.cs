using System;
using System.Windows.Controls;


namespace Gardalor.GUI {
     /// <summary>
    /// Интерфейс для провайдеров, имеющих GUI средства просмотра архива.
    /// </summary>
    public interface IArchiveViewer {
        /// <summary>
        /// Текущий идентификатор канала.
        /// </summary>
        Guid ChannelId { get; }

        /// <summary>
        /// USerControl, в котором отображается архив.
        /// </summary>
        UserControl UserControl { get; }

        /// <summary>
        /// Переключиться на канал с идентификатором newChannelId.
        /// </summary>
        /// <param name="newChannelId">Идентификатор канала.</param>
        void SwitchToChannel(Guid newChannelId);

        /// <summary>
        /// Установить режим отображения изображения - на весь доступный размер.
        /// </summary>
        void SetFillDisplayMode();

        void FindFrameNearestToTimeAction(Guid reqId, DateTime time);

        void SetPrintBtnVisibility(bool value);

        void SetSaveBtnVisibility(bool value);
    }
}
