/*
 * Exception for report errors whose message is meant for display. LocalizedMessage simply returns
 * Message, and BaseReport passes it unchanged to ExeptionOccured.
 */
using System;
using System.Runtime.Serialization;


namespace Gardalor.GUI.Reports
{
    [Serializable]
    public class ReportBuildingException : Exception
    {
        public string LocalizedMessage
        {
            get { return Message; }
        }

        public ReportBuildingException()
        {
        }

        public ReportBuildingException(string localizedMessage) : base(localizedMessage)
        {
        }

        public ReportBuildingException(string localizedMessage, Exception inner) : base(localizedMessage, inner)
        {
        }

        /// <summary>
        /// Serialization constructor that goes with the Serializable attribute.
        /// </summary>
        protected ReportBuildingException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
