namespace Gardalor.GUI.CrossCameraTracking
{
    /// <summary>
    /// Индекс объекта движения, полученный от индексатора архива.
    /// </summary>
    public class TotalIndex
    {
        public TotalIndex(byte[] data)
        {
            Data = data;
        }

        public byte[] Data { get; }
    }
}
