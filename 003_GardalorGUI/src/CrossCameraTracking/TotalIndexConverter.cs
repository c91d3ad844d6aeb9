namespace Gardalor.GUI.CrossCameraTracking
{
    /// <summary>
    /// Переводит индекс объекта из ссылки на часть кадра в индекс объекта.
    /// </summary>
    public class TotalIndexConverter
    {
        private static readonly TotalIndexConverter Instance = new TotalIndexConverter();

        public static TotalIndexConverter GetInstance()
        {
            return Instance;
        }

        public TotalIndex ToTotalIndex(byte[] index)
        {
            return index == null || index.Length == 0 ? null : new TotalIndex(index);
        }
    }
}
