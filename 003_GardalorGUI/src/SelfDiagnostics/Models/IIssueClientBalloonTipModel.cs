using System;
using System.Windows.Controls;
using Gardalor.SelfDiagnostics.Issues;

namespace Gardalor.GUI.SelfDiagnostics.Models
{
    /// <summary>
    /// Делегат обработчика события запроса закрытия подсказки о проблемах 
    /// </summary>
    /// <param name="isChecked">Необходимо отключить подсказку навсегда</param>
    public delegate void IssueClientTipModelSwitchOffEventHandler(Boolean isChecked);

    /// <summary>
    /// Интерфейс модели подсказки о проблемах к клиенте системы
    /// </summary>
    public interface IIssueClientBalloonTipModel
    {
        /// <summary>
        /// Событие запроса закрытия подсказки о проблемах 
        /// </summary>
        event IssueClientTipModelSwitchOffEventHandler SwitchOffEventHandler;

        /// <summary>
        /// Код проблемы
        /// </summary>
        IssueCode IssueCode { get; set; }

        /// <summary>
        /// Контрол подсказки о проблемах к клиенте системы
        /// </summary>
        UserControl UserControl { get; }

        /// <summary>
        /// Состояние видимости подсказки о проблемах
        /// </summary>
        Boolean IsVisible { get; }

        /// <summary>
        /// Установить состояние видимости подсказки о проблемах
        /// </summary>
        /// <param name="isVisible">Признак необходимости отображения подсказки о проблемах</param>
        void SetVisibility(Boolean isVisible);
    }
}
