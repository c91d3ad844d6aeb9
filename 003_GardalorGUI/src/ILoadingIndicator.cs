namespace Gardalor.GUI
{
    /// <summary>
    /// Показывает и скрывает индикатор загрузки.
    /// </summary>
    public interface ILoadingIndicator
    {
        void ShowLoadingIndicator();

        void HideLoadingIndicator();
    }
}
