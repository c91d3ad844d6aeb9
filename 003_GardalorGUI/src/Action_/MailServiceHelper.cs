/*
 * Picks OAuth settings for a mail address. The constructor asks MailServiceFinder which service
 * the address belongs to, then fills the client, endpoint and query fields for the GMail or Yandex
 * case. It also sets parseCode to the routine that pulls the authorization code out of that
 * service's result page, given as a Windows Forms HtmlDocument.
 */
using System;
using System.Windows.Forms;
using Gardalor.Action_;

namespace Gardalor.GUI.Action_
{
    public class MailServiceHelper
    {
        public string m_client_id;
        public string m_client_secret;
        public string m_redirect_uri;
        public string m_scope;
        public string m_auth_uri;
        public string m_token_uri;
        public string m_plus_api_uri;
        public string m_auth_query;
        public string name;

        string _addr;
        MailService _mserv;

        public MailService Service { get { return _mserv; } }

        public MailServiceHelper(string addr)
        {
            _addr = addr;
            _mserv = MailServiceFinder.FindByAddr(_addr);

            // For any other service, every setting, name and parseCode stay null, so callers must
            // check Service before using them.
            switch (_mserv)
            {
                case MailService.GMail:

                    m_client_id = "YOUR_GOOGLE_CLIENT_ID";
                    m_client_secret = "YOUR_GOOGLE_CLIENT_SECRET";
                    m_redirect_uri = "urn:ietf:wg:oauth:2.0:oob";
                    m_scope = "https://www.googleapis.com/auth/plus.profile.emails.read%20https://www.googleapis.com/auth/plus.me%20https://mail.google.com";
                    m_auth_uri = "https://accounts.google.com/o/oauth2/v2/auth";
                    m_token_uri = "https://www.googleapis.com/oauth2/v4/token";
                    m_plus_api_uri = "https://www.googleapis.com/plus/v1/people/me?fields=emails&access_token=";
                    // The query is built from the fields set above, so those must be assigned
                    // first.
                    m_auth_query = string.Format("{0}?scope={1}&redirect_uri={2}&response_type=code&client_id={3}", m_auth_uri, m_scope, m_redirect_uri, m_client_id);
                    name = "GmailOAUTH";
                    parseCode = ParseCodeGMail;

                    break;

                case MailService.Yandex:

                    m_client_id = "YOUR_YANDEX_CLIENT_ID";
                    m_client_secret = "YOUR_YANDEX_CLIENT_SECRET";
                    // This case leaves m_scope and m_plus_api_uri null and the redirect empty.
                    m_redirect_uri = "";
                    m_auth_uri = "https://oauth.yandex.ru/authorize";
                    m_token_uri = "https://oauth.yandex.ru/token";
                    m_auth_query = string.Format("{0}?&response_type=code&client_id={1}", m_auth_uri, m_client_id);
                    name = "YandexOAUTH";
                    parseCode = ParseCodeYandex;

                    break;
            }
        }

        public delegate string ParseCodeMethod(HtmlDocument doc);

        private string ParseCodeGMail(HtmlDocument doc)
        {
            // Returns an empty string when the page has no element with id code.
            HtmlElement element = doc.GetElementById("code");
            if (element != null)
            {
                return element.GetAttribute("value");
            }
            return "";
        }

        private string ParseCodeYandex(HtmlDocument doc)
        {
            // Takes the text of the first H1 whose markup carries the verification-code-code
            // class, or an empty string when none matches.
            foreach (HtmlElement el in doc.All)
            {
                if (el.TagName == "H1" && el.OuterHtml.Contains("class=\"verification-code-code\""))
                {
                    return el.InnerText;
                }
            }
            return "";
        }

        public ParseCodeMethod parseCode;
    }
}
