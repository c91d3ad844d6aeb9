namespace Gardalor.Analysis
{
    public interface IIndexSerializer
    {
        MotionObjectIndex Deserialize(byte[] data);
    }
}
