using System.Windows;
using System.Windows.Media;


namespace Gardalor.GUI {
    /// <summary>
    /// Абстрактная панель - область, в рамках которой отображается видеопоток.
    /// </summary>
    public interface IDrawingPanel {
        /// <summary>
        /// Ширина панели.
        /// </summary>
        double PanelWidth { get; }

        /// <summary>
        /// высота панели.
        /// </summary>
        double PanelHeight { get; }

        /// <summary>
        /// Добавить визуализацию фигуры альтернативного видео.
        /// </summary>
        /// <param name="visual">Визуализируемая фигура.</param>
        void AddVisual(Visual visual);
    }
}
