using Gardalor.Analysis;

namespace CommonTools.Indexing
{
    /// <summary>
    /// Объект, найденный модулем индексации, с его индексом.
    /// </summary>
    public class ObjectDescription : IMotionObjectDescription
    {
        public MotionObjectIndex Index { get; set; }
    }
}
