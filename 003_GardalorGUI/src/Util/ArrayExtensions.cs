namespace Gardalor.Util
{
    public static class ArrayExtensions
    {
        public static T[] CloneArray<T>(this T[] array)
        {
            return (T[])array.Clone();
        }
    }
}
