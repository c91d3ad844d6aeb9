using System;

namespace Gardalor
{
    [Serializable]
    public class GardalorException : Exception
    {
        public GardalorException(string message) : base(message)
        {
        }

        public GardalorException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public static void Catch(Exception exception)
        {
            Logger.GetLogger().LogExceptionAsError(exception, string.Empty);
        }

        public static void Catch(Exception exception, string message)
        {
            Logger.GetLogger().LogExceptionAsError(exception, message);
        }
    }
}
