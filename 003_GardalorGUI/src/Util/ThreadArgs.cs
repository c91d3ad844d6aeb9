namespace Gardalor.Util
{
    public class ThreadArgs
    {
        private volatile bool _isCanceled;

        public bool IsNotCanceled => !_isCanceled;

        public void Cancel()
        {
            _isCanceled = true;
        }
    }
}
