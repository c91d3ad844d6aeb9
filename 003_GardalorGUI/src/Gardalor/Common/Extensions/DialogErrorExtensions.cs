using System;
using GUISDK;

namespace Gardalor.Common.Extensions
{
    /// <summary>
    /// Пишет ошибку в журнал клиента и показывает ее пользователю.
    /// </summary>
    public static class DialogErrorExtensions
    {
        public static void ShowDialogError(this Exception exception, string message)
        {
            Logger.Error(exception, message);
            new UserInteractiveService().ShowError(string.IsNullOrEmpty(message) ? exception.Message : message);
        }

        public static void ShowDialogError(this string message)
        {
            Logger.Warn(message);
            new UserInteractiveService().ShowError(message);
        }
    }
}
