/*
 * Chooses the WPF data template for a notification item from the item's runtime type, with
 * IssueTemplate as the fallback.
 */
using System.Windows;
using System.Windows.Controls;

namespace Gardalor.GUI.IssueNotification
{
    internal class NotificationItemDataTemplateSelector : DataTemplateSelector
    {
        #region Templates
        
        /// <summary>
        /// These are set from outside, for example in XAML. If one is left unset, SelectTemplate
        /// returns null for the matching items.
        /// </summary>
        public DataTemplate ReloadApplicationTemplate { get; set; }
        public DataTemplate AlarmTemplate { get; set; }
        public DataTemplate DoorphoneCallTemplate { get; set; }
        public DataTemplate IssueTemplate { get; set; }
        public DataTemplate UntrustedSslCertificateTemplate { get; set; }

        #endregion
        
        #region Methods

        /// <summary>
        /// The checks run in a fixed order and the first one that matches wins. A subclass of an
        /// earlier checked type therefore gets that earlier type's template.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is ReloadApplicationNotificationItemVm)
                return ReloadApplicationTemplate;

            if (item is MissedAlarmNotificationItemVm)
                return AlarmTemplate;

            if (item is MissedDoorphoneCallNotificationItemVm)
                return DoorphoneCallTemplate;

            if (item is UntrustedSslCertificateNotificationItemVm)
                return UntrustedSslCertificateTemplate;

            // Reached for null and for any other type, such as IssueNotificationItemVm or a plain
            // ClosableNotificationItemVm.
            return IssueTemplate;
        }
        
        #endregion
    }
}
