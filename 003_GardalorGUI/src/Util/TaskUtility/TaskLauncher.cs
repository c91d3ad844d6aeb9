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

        public static Task LaunchTask(Func<Task> taskFactory, string errorMessage)
        {
            if (taskFactory == null)
                throw new ArgumentNullException(nameof(taskFactory));

            return Task.Run(async () =>
            {
                try
                {
                    await taskFactory();
                }
                catch (OperationCanceledException)
                {
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex, errorMessage);
                }
            });
        }
    }
}
