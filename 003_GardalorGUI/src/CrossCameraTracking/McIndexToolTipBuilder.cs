namespace Gardalor.GUI.CrossCameraTracking
{
    /// <summary>
    /// Описание индекса объекта движения для подсказки: его читает система анализа.
    /// </summary>
    internal class McIndexToolTipBuilder
    {
        private readonly IAnalyseSystem _analyseSystem;

        public McIndexToolTipBuilder(IAnalyseSystem analyseSystem)
        {
            _analyseSystem = analyseSystem;
        }

        public string Build(TotalIndex index)
        {
            return index == null ? null : _analyseSystem?.GetIndexDescription(index.Data);
        }
    }
}
