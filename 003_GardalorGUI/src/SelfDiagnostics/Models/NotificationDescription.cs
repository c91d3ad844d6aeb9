/*
 * Pairs a full and a short notice text with an optional Parameter, and treats two descriptions as
 * equal when both texts match.
 */
namespace Gardalor.GUI.SelfDiagnostics.Models
{
    public sealed class NotificationDescription
    {
        public NotificationDescription(string fullText, string shortText)
        {
            FullText = fullText;
            ShortText = shortText;
        }

        public string ShortText { get; }

        public string FullText { get; }

        public string Parameter { get; set; }

        /// <summary>
        /// Parameter is not compared, so descriptions that differ only in Parameter are equal; null
        /// or an object of another type gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            NotificationDescription notificationDescription = obj as NotificationDescription;

            if (notificationDescription == null) return false;

            return ShortText == notificationDescription.ShortText && FullText == notificationDescription.FullText;
        }
    }
}
