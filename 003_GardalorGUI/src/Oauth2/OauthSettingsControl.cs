/*
 * A modal dialog that runs the whole sign-in. It builds a MailServiceHelper from the address, sets
 * the IE emulation value before creating its WebBrowser, and on load navigates to the
 * authorization URL. Each completed page goes to ParseCode, and the first non-empty code is posted
 * to the token endpoint. The access token is then used to fetch the user info, whose address fills
 * User and InputEmail. DialogResult starts as Cancel and becomes OK, with the form closed, only
 * when an address was read; failures are logged or shown in the page and leave the dialog open.
 */
using System;
using System.Drawing;
using System.Net.Http;
using System.Windows.Forms;
using Gardalor.Email;

namespace Gardalor.GUI.Oauth2
{
	public class OauthSettingsControl : Form
	{
		private readonly MailServiceHelper _mServHelper;

		public MailService Service => _mServHelper.Service;
		public string TokenUri => _mServHelper.TokenUri;
		public string ClientId => _mServHelper.ClientId;
		public string ClientSecret => _mServHelper.ClientSecret;
		/// <summary>
		/// Results filled during the flow; they stay empty strings until set.
		/// </summary>
		public string User = "";
		public string InputEmail = "";
		public string AccessToken = "";
		public string RefreshToken = "";
		public string ExpiresIn = "";

		private WebBrowser _webOauth;
		private bool _tokenRequested;

		private readonly IMcLogger _emailOauth2Logger = "EmailOauth2".GetLogger();

		public OauthSettingsControl(string addr)
		{
			_mServHelper = new MailServiceHelper(addr);
			InitializeComponent();
			// Cancel by default, so closing the window any other way reports no sign-in.
			DialogResult = DialogResult.Cancel;
		}

		/// <summary>
		/// The emulation value is written before the WebBrowser is created, so the new control can
		/// pick it up.
		/// </summary>
		private void InitializeComponent()
		{
			InternetExplorerIntegrationFixer.TrySetAppropriateIeVersionForWebControl();
			_webOauth = new WebBrowser();
			SuspendLayout();
			
			_webOauth.Dock = DockStyle.Fill;
			_webOauth.Location = new Point(0, 0);
			_webOauth.MinimumSize = new Size(20, 20);
			_webOauth.Name = "_webOauth";
			_webOauth.Size = new Size(599, 463);
			_webOauth.TabIndex = 0;
			_webOauth.ScriptErrorsSuppressed = true;
			_webOauth.DocumentCompleted += webOAUTH_DocumentCompleted;

			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;

			ClientSize = new Size(599, 463);
			Controls.Add(_webOauth);

			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = _mServHelper.Name;
			Text = _mServHelper.Name;
			Load += OnLoad;
			ResumeLayout(false);
		}

		private void OnLoad(object sender, EventArgs e)
		{
			WebBrowserHelper.ClearCache();
			_webOauth.Navigate(_mServHelper.AuthQuery);
		}

		private void webOAUTH_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
		{
			// Once a token is held or requested, later page loads are ignored, so a code is not
			// exchanged twice.
			if (AccessToken.Length > 0 || _tokenRequested)
				return;

			string code = _mServHelper.ParseCode(_webOauth.Document);
			if (!string.IsNullOrEmpty(code))
			{
				_tokenRequested = true;
				GetAccessToken(code);
			}
		}

		/// <summary>
		/// An async void handler: it is not awaited, so every failure must be caught inside.
		/// </summary>
		private async void GetAccessToken(string code)
		{
			if (_webOauth.Document == null)
				return;

			if (_webOauth.Document.Body != null)
			{
				// Replaces the page with status text; the div id lets a failure message replace it
				// later.
				_webOauth.Document.Body.InnerHtml = @"<div style=""padding:30px;"" id=""eas_auth_desc"">Requesting access token from server ...</div>";
			}

			try
			{
				string tokenUri = _mServHelper.TokenUri;
				
				using (var client = new HttpClient())
				{
					string clientId = _mServHelper.ClientId;
					string clientSecret = _mServHelper.ClientSecret;
					string redirectUri = _mServHelper.RedirectUri;

					var tokenPostRequest = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>>
						{
							new System.Collections.Generic.KeyValuePair<string, string>("code", code),
							new System.Collections.Generic.KeyValuePair<string, string>("client_id", clientId),
							new System.Collections.Generic.KeyValuePair<string, string>("client_secret", clientSecret),
							new System.Collections.Generic.KeyValuePair<string, string>("grant_type", "authorization_code")
						};
					if (!string.IsNullOrEmpty(redirectUri))
						tokenPostRequest.Add(new System.Collections.Generic.KeyValuePair<string, string>("redirect_uri", redirectUri));
					var content = new FormUrlEncodedContent(tokenPostRequest);
					content.Headers.Clear();
					content.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
					HttpResponseMessage response = await client.PostAsync(tokenUri, content);
					string responseString = await response.Content.ReadAsStringAsync();
					var jss = new JSON();
					AccessTokenResponse resp = jss.DeserializeObj<AccessTokenResponse>(responseString);
					AccessToken = resp.access_token ?? "";
					RefreshToken = resp.refresh_token;
					ExpiresIn = resp.expires_in;
					// An empty token means the server returned an error, so its raw response text
					// is shown in the page.
					if (AccessToken.Length == 0)
					{
						var descElem = _webOauth.Document.GetElementById("eas_auth_desc");
						if (descElem != null)
							descElem.InnerText = responseString;

						return;
					}

					// Started without awaiting; it closes the dialog itself on success.
					FillUserProfile(AccessToken);
				}
			}
			catch (Exception ex)
			{
				_emailOauth2Logger.LogException(ex, "Error receiving accesstoken user");
			}
		}

		private async void FillUserProfile(string accessToken)
		{
			string uri = _mServHelper.PlusApiUri;

			// The token is appended raw, e.g. "abc" gives "...oauth_token=abc" for Yandex.
			uri += accessToken;
			try
			{
				using (var client = new HttpClient())
				{
					HttpResponseMessage response = await client.GetAsync(uri);
					string content = await response.Content.ReadAsStringAsync();
					User = _mServHelper.ParseEmail(content);
					InputEmail = _mServHelper.FillEmail(User);
				}

				// Only a non-empty address ends the dialog with OK; otherwise the status page
				// stays open.
				if (!string.IsNullOrEmpty(User))
				{
					DialogResult = DialogResult.OK;
					Close();
				}
			}
			catch (Exception e)
			{
				_emailOauth2Logger.LogException(e, "Error receiving user address");
			}
		}
	}
}
