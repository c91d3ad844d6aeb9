using Gardalor.GUI.SelfDiagnostics.Models;
using Gardalor.SelfDiagnostics.Issues;

namespace Gardalor.GUI.SelfDiagnostics
{
    /// <summary>
    /// Интерфейс строителя подсказки о проблемах к клиенте системы
    /// </summary>
    public interface IIssueClientBalloonTipBuilder
    {
        /// <summary>
        /// Построить модель подсказки о проблемах к клиенте системы
        /// </summary>
        /// <param name="issueDescription">Описание проблемы</param>
        /// <param name="issueCode">Код проблемы</param>
        /// <param name="isVisible">Признак отображения подсказки о проблемах к клиенте системы</param>
        /// <returns>Модель подсказки о проблемах</returns>
        IIssueClientBalloonTipModel Build(IssueDescription issueDescription, IssueCode issueCode, bool isVisible);
    }
}
