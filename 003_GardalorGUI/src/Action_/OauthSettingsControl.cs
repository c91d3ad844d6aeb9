/*
 * Hosts a browser dialog that takes the user through a mail service's authorization page and turns
 * the resulting code into tokens. On load it opens the helper's authorization query. After each
 * page loads, the helper searches the page for a code, and the first code found is posted to the
 * token endpoint. The reply's access token, refresh token and lifetime are stored in public
 * fields. DialogResult becomes OK and the form closes only when an access token comes back;
 * otherwise the reply or error text is shown in the page.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Windows.Controls;
using System.Text;
using System.Net;
using EASendMail;

namespace Gardalor.GUI.Action_
{
    /// <summary>
    /// This form shows the authorization web page of the mail service, retrieves
    /// the authorization code and then exchanges it for an access token.
    /// </summary>
    internal class OauthSettingsControl : Form
    {

        /// <summary>
        /// Created from the constructor's address before InitializeComponent runs, because
        /// InitializeComponent reads its name for the window title; every endpoint and credential
        /// used below comes from it.
        /// </summary>
        private MailServiceHelper mServHelper;
        private System.Windows.Forms.WebBrowser webOAUTH;

        public Gardalor.Action_.MailService Service
        {
            get
            {
                return mServHelper.Service;
            }
        }

        public String TokenUri
        {
            get
            {
                return mServHelper.m_token_uri;
            }
        }

        public String ClientId
        {
            get
            {
                return mServHelper.m_client_id;
            }           
        }

        public String ClientSecret
        {
            get
            {
                return mServHelper.m_client_secret;
            }
        }

        /// <summary>
        /// Empty until an exchange succeeds; once it is non-empty, DocumentCompleted stops handling
        /// further page loads.
        /// </summary>
        public String m_access_token = "";
        public String m_refresh_token = "";
        public String m_user = "";
        /// <summary>
        /// Kept as the trimmed text taken from the JSON reply, not parsed as a number.
        /// </summary>
        public String m_expires_in = "";

        

        public OauthSettingsControl(String addr)
        {
            mServHelper = new MailServiceHelper(addr);
            InitializeComponent();
            // Preset to Cancel so that closing the window in any other way reports failure; only a
            // successful token exchange sets OK.
            DialogResult = DialogResult.Cancel;
        }
        private void InitializeComponent()
        {
            this.webOAUTH = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            // 
            // webOAUTH
            // 
            this.webOAUTH.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webOAUTH.Location = new System.Drawing.Point(0, 0);
            this.webOAUTH.MinimumSize = new System.Drawing.Size(20, 20);
            this.webOAUTH.Name = "webOAUTH";
            this.webOAUTH.Size = new System.Drawing.Size(599, 463);
            this.webOAUTH.TabIndex = 0;
            this.webOAUTH.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.webOAUTH_DocumentCompleted);
            // 
            // GmailOAUTH
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(599, 463);
            this.Controls.Add(this.webOAUTH);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = mServHelper.name;
            this.Text = mServHelper.name;
            this.Load += new System.EventHandler(this.GmailOAUTH_Load);
            this.ResumeLayout(false);

        }

        private void GmailOAUTH_Load(object sender, EventArgs e)
        {
            // Navigate to the authorization page.
            webOAUTH.Navigate(mServHelper.m_auth_query);
        }

        private void webOAUTH_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // Once a token is held, later page loads are ignored, so a code is never exchanged
            // twice.
            if (m_access_token.Length > 0)
            {
                return;
            }

            String code = mServHelper.parseCode(webOAUTH.Document);

            // An empty result means this page holds no code yet, so navigation goes on without a
            // request.
            if (code != "")
            {
                GetAccessToken(code);
            }
        }

        private void GetAccessToken(String code)
        {
            Encoding code_page = Encoding.GetEncoding("utf-8");
            // The placeholder element with id eas_auth_desc is where the JSON reply or error text
            // is written later.
            webOAUTH.Document.Body.InnerHtml = @"<div style=""padding:30px;"" id=""eas_auth_desc"">Requesting access token from Yandex server ...</div>";

            try
            {
                HttpWebRequest req = WebRequest.Create(mServHelper.m_token_uri) as HttpWebRequest;
                req.Method = "POST";
                req.ContentType = "application/x-www-form-urlencoded";

                string client_id = mServHelper.m_client_id;
                string client_secret = mServHelper.m_client_secret;
                string redirect_uri = mServHelper.m_redirect_uri;

                // Builds a form body such as
                // code=abc&client_id=id&client_secret=s&grant_type=authorization_code, adding
                // redirect_uri only when the helper has one; values are joined as they are.
                string post = "code=" + code;
                post += "&client_id=" + client_id;
                post += "&client_secret=" + client_secret;
                post += "&grant_type=authorization_code";
                if (redirect_uri != "")
                {
                    post += "&redirect_uri=" + redirect_uri;
                }

                // Calling Begin and then End at once blocks until the stream is ready, so the
                // whole exchange runs synchronously on the UI thread.
                IAsyncResult r = req.BeginGetRequestStream(null, null);
                byte[] bs = System.Text.Encoding.UTF8.GetBytes(post);
                using (Stream reqStream = req.EndGetRequestStream(r))
                {
                    reqStream.Write(bs, 0, bs.Length);
                }

                r = req.BeginGetResponse(null, null);

                String json;
                using (HttpWebResponse response = req.EndGetResponse(r) as HttpWebResponse)
                using (StreamReader sr = new StreamReader(response.GetResponseStream(), code_page))
                {
                    json = sr.ReadToEnd();
                }
                // Quotes and surrounding whitespace are trimmed, so a JSON value written as "abc"
                // is stored as abc.
                m_access_token = SimpleJsonParser.GetJsonValue(json, "access_token").Trim("\"\t\r\n ".ToCharArray());
                m_refresh_token = SimpleJsonParser.GetJsonValue(json, "refresh_token").Trim("\"\t\r\n ".ToCharArray());
                m_expires_in = SimpleJsonParser.GetJsonValue(json, "expires_in").Trim("\"\t\r\n ".ToCharArray());

                // A reply without an access token, such as an error object, is shown in the page,
                // and the dialog stays open with Cancel.
                if (m_access_token.Length == 0)
                {
                    HtmlElement ele = webOAUTH.Document.GetElementById("eas_auth_desc");
                    if (ele != null)
                    {
                        ele.InnerText = json;
                    }

                    return;
                }
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (WebException ep)
            {
                String errMsg = ep.Message;
                // An error status can still carry a body, and reading it shows the server's own
                // error text instead of the generic exception message.
                if (ep.Response != null)
                {
                    using (StreamReader esr = new StreamReader(ep.Response.GetResponseStream(), code_page))
                    {
                        errMsg = esr.ReadToEnd();
                    }
                }

                HtmlElement ele = webOAUTH.Document.GetElementById("eas_auth_desc");
                if (ele != null)
                {
                    ele.InnerText = errMsg;
                }
            }
        }
    }
}
