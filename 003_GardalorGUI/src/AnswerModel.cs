/*
 * Holds one questionnaire answer, a number and a free-text comment, for WPF binding, and posts it
 * to a server as a URL-encoded form. Setting AnswerNumber notifies the UI and can enable sending
 * through CanSend. SendAnswerOnServerAndWait records an analytics event for the score, adds
 * machine, product and OS headers, and makes a blocking POST. It returns true once a response
 * arrives and false after logging any exception.
 */
using Common;
using System;
using System.ComponentModel;
using System.Net;
using System.Text;

namespace Gardalor.GUI
{
    public class AnswerModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The event is copied to a local first, so a handler removed between the null check and
        /// the call cannot cause a null reference.
        /// </summary>
        private void RaisePropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        private int _answerNumber;

        public int AnswerNumber
        {
            get { return _answerNumber; }
            set
            {
                _answerNumber = value;
                RaisePropertyChanged("AnswerNumber");

                // CanSend is announced only for positive numbers, so setting zero or a negative
                // value raises no CanSend notification.
                if (_answerNumber > 0)
                    RaisePropertyChanged("CanSend");
            }
        }

        public bool CanSend
        {
            // Any nonzero number counts as an answer, negatives included.
            get { return _answerNumber != 0; }
        }

        private string _answerComment;

        public string AnswerComment
        {
            get { return _answerComment; }
            set
            {
                _answerComment = value;
                RaisePropertyChanged("AnswerComment");
            }
        }

        public bool SendAnswerOnServerAndWait()
        {
            try
            {
                // Answer numbers map to score events in reverse: 1 records Score5 and 5 records
                // Score1. Any other number records no event but is still posted.
                switch (AnswerNumber)
                {
                    case 1:
                        AnalyticsTracker.Analytic(AnalyticEvent.Score5);
                        break;
                    case 2:
                        AnalyticsTracker.Analytic(AnalyticEvent.Score4);
                        break;
                    case 3:
                        AnalyticsTracker.Analytic(AnalyticEvent.Score3);
                        break;
                    case 4:
                        AnalyticsTracker.Analytic(AnalyticEvent.Score2);
                        break;
                    case 5:
                        AnalyticsTracker.Analytic(AnalyticEvent.Score1);
                        break;
                }

                // With AnswerNumber 3 and comment "a b", the body is
                // answernumber=3&answercomment=a%20b; a null comment is sent as an empty value.
                var postData = string.Format("answernumber={0}&answercomment={1}", AnswerNumber, Uri.EscapeDataString(AnswerComment ?? string.Empty));
                var request = (HttpWebRequest) WebRequest.Create("http://vendor.example/evaluation.php");
                request.Method = "POST";
                request.UserAgent = "Gardalor/1.0";

                SystemInfo system = SystemInfoProvider.GetSystemInfo();
                request.Headers.Add(HeaderNames.MachineId, system.GetMachineId());
                request.Headers.Add(HeaderNames.ProductVersion, system.GetProductVersion());
                request.Headers.Add(HeaderNames.OsVersion, system.GetOsVersion());

                // Connecting and stream reads and writes each wait at most 15 seconds, which
                // bounds how long the calling thread blocks.
                request.ReadWriteTimeout = 15000;
                request.Timeout = 15000;

                var byteArray = Encoding.UTF8.GetBytes(postData);
                request.ContentType = "application/x-www-form-urlencoded";
                request.ContentLength = byteArray.Length;
                using (var dataStream = request.GetRequestStream())
                {
                    dataStream.Write(byteArray, 0, byteArray.Length);
                }

                // The response body is ignored, and closing it releases the connection. Reaching
                // this line is what counts as success.
                request.GetResponse().Close();
                return true;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "demoquestionary fkfgmdgkdfmfg");
                return false;
            }
        }
    }
}
