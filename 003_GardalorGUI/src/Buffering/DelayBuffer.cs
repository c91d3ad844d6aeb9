namespace Gardalor.Buffering
{
    public class DelayBuffer<T>
    {
        public static long ShrinkedCount;
    }
}
