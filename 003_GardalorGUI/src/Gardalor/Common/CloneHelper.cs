namespace Gardalor.Common
{
    public static class CloneHelper
    {
        public static T DeepClone<T>(T value) where T : class
        {
            return value?.ToRealCopy();
        }
    }
}
