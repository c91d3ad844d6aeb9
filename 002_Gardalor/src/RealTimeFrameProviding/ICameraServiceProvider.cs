using System;

namespace Gardalor.RealTimeFrameProviding {
    /// <summary>
    /// Провайдер видео- и звуковых потоков. Кроме того, может предоставлять доступ к управлению PTZ камер,
    /// цифровыми выходами, управлением экстренного съёма записанных данных.
    /// </summary>
    public interface ICameraServiceProvider {
        /// <summary>
        /// Получить возможности устройства и выполнить функцию обратного вызова по завершении операции.
        /// Использрется при подключении к новому устройству.
        /// </summary>
        /// <param name="callback">Функция обратного вызова для BeginGetCapabilities.</param>
        /// <param name="state">Объект состояния для BeginGetCapabilities.</param>
        /// <returns></returns>
        IAsyncResult BeginGetCapabilities(AsyncCallback callback, object state);

        /// <summary>
        /// Завершить операциию BeginGetCapabilities.
        /// </summary>
        /// <param name="asyncResult">Возвращаемое BeginGetCapabilities значение.</param>
        /// <returns></returns>
        DeviceCapabilities EndGetCapabilities(IAsyncResult asyncResult);

        /// <summary>
        /// Событие нового видеокадра.
        /// </summary>
        event NewRawFrameEventHandler NewRawFrame;
        
        /// <summary>
        /// Событие нового сгенерированного провайдером пользовательского события.
        /// </summary>
        event NewRawEventHandler NewEvent;
        
        /// <summary>
        /// Событие нового сгенерированного внутреннего лог-сообщения.
        /// </summary>
        event EventHandler NewLogRecord;
        
        /// <summary>
        /// Нужно ли записывать внутренний лог соединения.
        /// </summary>
        bool IsWritingConnectionLog { get; set; }

        /// <summary>
        /// Внутренний лог соединения.
        /// </summary>
        string ConnectionLog { get; }

        /// <summary>
        /// Вкючён ли поток данного типа.
        /// </summary>
        /// <param name="streamType">Тип потока данных.</param>
        /// <returns>Включён ли поток данного типа.</returns>
        bool IsStreamActive(ChannelStreamTypes streamType);

        /// <summary>
        /// Запустить поток данного типа.
        /// </summary>
        /// <param name="channelStreamType">Тип потока данных.</param>
        void StartStream(ChannelStreamTypes channelStreamType);

        /// <summary>
        /// Остановить поток данного типа.
        /// </summary>
        /// <param name="streamType">Тип потока данных.</param>
        void StopStream(ChannelStreamTypes streamType);

        /// <summary>
        /// Передать звуковой фрэйм на сервер.
        /// </summary>
        /// <param name="frame">Передаваемый фрэйм.</param>
        void SendSound(RawSoundFrame frame);

        /// <summary>
        /// Получить отдельный процессор для управления присоединённой PTZ камерой.
        /// </summary>
        /// <returns>Процессор для управления присоединённой PTZ камерой.</returns>
        IPtzController GetPtzController();

        /// <summary>
        /// Получить отдельный процессор для управления цифровыми выходами сервера.
        /// </summary>
        /// <returns>Процессор для управления цифровыми выходами сервера.</returns>
        IDigitalOutputsController GetDigitalOutputsController();

        /// <summary>
        /// Получить отдельный процессор для управления воспроизведением и съёмов записанных данных.
        /// </summary>
        /// <returns>Процессор для управления воспроизведением и съёмов записанных данных.</returns>
        Gardalor.Archiving.IDeviceArchiveController GetDeviceArchiveController();

        /// <summary>
        /// Освободить выделенные ресурсы.
        /// </summary>
        void Release();
    }
}
