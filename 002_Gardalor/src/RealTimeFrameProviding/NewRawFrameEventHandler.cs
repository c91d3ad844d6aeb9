namespace Gardalor.RealTimeFrameProviding {
    /// <summary>
    /// Обработчик нового протучившегося кадра видеотрансляции.
    /// </summary>
    /// <param name="sender">Источник события (провайдер потоков).</param>
    /// <param name="e">Аргументы события.</param>
    public delegate void NewRawFrameEventHandler(object sender, NewRawFrameEventArgs e);
}
