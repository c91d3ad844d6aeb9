using System.Windows.Media;

namespace Gardalor.GUI.CrossCameraTracking
{
    /// <summary>
    /// Картинка объекта по его индексу, пока кадр не загружен: её рисует система анализа.
    /// </summary>
    internal class PatternDrawer : IPatternDrawer
    {
        private readonly IAnalyseSystem _analyseSystem;

        public PatternDrawer(IAnalyseSystem analyseSystem)
        {
            _analyseSystem = analyseSystem;
        }

        public ImageSource GetPatternImage(TotalIndex index)
        {
            return index == null ? null : _analyseSystem?.DrawIndex(index.Data);
        }
    }
}
