namespace Gardalor.RealTimeFrameProviding {
    /// <summary>
    /// Делегат для генерации события по пользовательскому событию - для инициализации контактов с видеосервера и
    /// передачи событий, сгенерированных провайдером видео демосервера, просмотравщику архива.
    /// </summary>
    /// <param name="externalEvent">Событие для генерации пользовательского события.</param>
    /// <param name="generateAlarm">Сгенерировать ли пользовательское событие с включённым флагом Alarm.</param>

    public delegate void GenerateEventDelegate(RawChannelEvent externalEvent, bool generateAlarm);
}
