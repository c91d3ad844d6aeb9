namespace Gardalor.Util
{
    public delegate void ThreadWorkFunc(ThreadArgs threadArgs);
}
