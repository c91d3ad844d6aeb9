namespace Gardalor.Analysis
{
    public class IndexProvider
    {
        private static readonly IndexProvider Instance = new IndexProvider();

        public static IndexProvider GetInstance()
        {
            return Instance;
        }

        public MotionObjectIndex GetIndex(byte[] serializedIndex)
        {
            if (serializedIndex == null || SerializableImageProcessorParams.IndexSerializer == null)
                return null;

            return SerializableImageProcessorParams.IndexSerializer.Deserialize(serializedIndex);
        }
    }
}
