using System;

namespace Gardalor.GUI.Reports
{
    /// <summary>
    /// Данные о состоянии построения отчета с возможностью доступа к UI-потоку.
    /// </summary>
    public interface IReporBuildingContext
    {
        /// <summary>
        /// Выполняет заданное действие в главном (UI) потоке. Блокирует текущий поток до завершения/отмены выполнения действия.
        /// </summary>
        /// <param name="action">Действие</param>
        void InvokeUiSync(Action action);

        /// <summary>
        /// Проверяет запрошено ли прерывание текущей операции и при положительном ответе выбрасывает исключение OperationCanceledException.
        /// </summary>
        void ThrowIfCancellationRequested();
    }
}
