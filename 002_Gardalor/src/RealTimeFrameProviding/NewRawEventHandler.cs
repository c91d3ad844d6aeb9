namespace Gardalor.RealTimeFrameProviding {
    /// <summary>
    /// Обработчик нового пользовательского события.
    /// </summary>
    /// <param name="sender">Источник события (провайдер потоков).</param>
    /// <param name="e">Аргументы события.</param>
    public delegate void NewRawEventHandler(object sender, NewEventEventArgs e);
}
