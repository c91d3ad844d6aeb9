using System;
using GUISDK.Helpers;
using Gardalor.GUI.SelfDiagnostics.Models;
using Gardalor.SelfDiagnostics.Issues;

namespace Gardalor.GUI.IssueNotification
{
    internal class NotificationItemVm : BaseViewModel
    {
        #region Constructors

        /// <summary>
        /// Initializes new instance of <see cref="NotificationItemVm"/>.
        /// </summary>
        /// <param name="code">Issue code.</param>
        /// <param name="description">Description.</param>
        public NotificationItemVm(IssueCode code, NotificationDescription description)
        {   
            Code = code;
            Description = description;
            Id = Guid.NewGuid();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Текстовое описание для пользователя.
        /// </summary>
        public NotificationDescription Description
        {
            get { return NotifyPropertyGet(() => Description); }
            set { NotifyPropertySet(() => Description, value); }
        }

        /// <summary>
        /// Issue code.
        /// </summary>
        public IssueCode Code
        {
            get { return NotifyPropertyGet(() => Code); }
            private set { NotifyPropertySet(() => Code, value); }
        }

        /// <summary>
        /// Notification item unique identifier.
        /// </summary>
        public Guid Id
        {
            get { return NotifyPropertyGet(() => Id); }
            private set { NotifyPropertySet(() => Id, value); }
        }

        #endregion
    }
}
