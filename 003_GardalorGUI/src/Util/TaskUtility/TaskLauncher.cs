using System;
using System.Threading.Tasks;

namespace Gardalor.Util.TaskUtility
{
    public static class TaskLauncher
    {
        public static Task RunLongRunningTaskAsync(Action action, string errorMessage)
        {
            if (action == null)
                throw new ArgumentNullException(nameof(action));

            return Task.Factory.StartNew(() =>
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex, errorMessage);
                }
            }, TaskCreationOptions.LongRunning);
        }
    }
}
