using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Gardalor.GUI {
    public delegate void RegisterChannelMenuItemHandler(MenuItem item);

    /// <summary>
    /// Провайдер для для получения мультимедийных потоков (видео и звука) с сервера.
    /// </summary>
    public interface IRtVideoViewer {
        /// <summary>
        /// ID канала, для котрого предоставляются мультимедийные потоки.
        /// </summary>
        Guid ChannelId { get; }

        /// <summary>
        /// Список элементов меню для управления данным провайдером.
        /// </summary>
        IEnumerable<Control> MenuItems { get; }

        /// <summary>
        /// Можно ли использовать плеер для изменения параметров устройства.
        /// </summary>
        bool IsActive { get; set; }

        /// <summary>
        /// Разрешены ли действия пользователя по управления плеером
        /// (например, отображение элемента меню для поворота потока оператором).
        /// </summary>
        bool IsActivatable { get; set; }

        /// <summary>
        /// Освободить выделенные ресурсы.
        /// </summary>
        void Dispose();

        /// <summary>
        /// UserControl, требуемый для отображения видеопотока и менюю управления плеером.
        /// (обычно DVREditor).
        /// </summary>
        UserControl UserControl { get; }

        /// <summary>
        /// Громкость звука получаемого звука от сервера.
        /// </summary>
        int SoundVolume { get; set; }

        /// <summary>
        /// Переключиться на канал с идентификатором channelId.
        /// </summary>
        /// <param name="channelId"></param>
        void SwitchToChannel(Guid channelId);

        /// <summary>
        /// Установить реэжим отображения, когда видимая область заполняется доступным видеопотоком.
        /// </summary>
        void SetFillMode();
    }
}
