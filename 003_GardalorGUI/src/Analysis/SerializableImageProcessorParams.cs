namespace Gardalor.Analysis
{
    public static class SerializableImageProcessorParams
    {
        public static IIndexSerializer IndexSerializer { get; set; }
    }
}
