/*
 * Holds the per-provider OAuth settings, chosen once from an address. The constructor maps the
 * address to a MailService and fills the client credentials, endpoints and authorization URL. It
 * also sets three delegates that the sign-in dialog calls in order: ParseCode on each loaded page
 * to find the authorization code, ParseEmail on the user-info JSON, and FillEmail to build the
 * full address. Gmail's code is read from the redirect URL, and Yandex's from a heading in the
 * page. For any other service the fields and delegates stay null.
 */
using System;
using System.Linq;
using System.Web;
using System.Windows.Forms;
using Gardalor.Email;

namespace Gardalor.GUI.Oauth2
{
	public class MailServiceHelper
	{
		private readonly MailService _mserv;
		public MailService Service => _mserv;

		public string ClientId;
		public string ClientSecret;
		public string RedirectUri;
		public string Scope;
		/// <summary>
		/// PlusApiUri is the user-info endpoint prefix; the access token is appended directly, so
		/// each value ends with its token parameter and '='.
		/// </summary>
		public string AuthUri, TokenUri, PlusApiUri;
		public string AuthQuery;
		public string Name;

		public MailServiceHelper(string addr)
		{
			_mserv = addr.ToMailService();
			switch (_mserv)
			{
				case MailService.Gmail:
					ClientId = "GOOGLE_CLIENT_ID_PLACEHOLDER";
					ClientSecret = "GOOGLE_CLIENT_SECRET_PLACEHOLDER";
					RedirectUri = "http://localhost:9436";
					// Already URL-encoded, with %20 between the two scopes, because it is
					// concatenated into AuthQuery without escaping.
					Scope = "https://www.googleapis.com/auth/gmail.send%20https://www.googleapis.com/auth/userinfo.email";
					AuthUri = "https://accounts.google.com/o/oauth2/v2/auth";
					TokenUri = "https://www.googleapis.com/oauth2/v4/token";
					PlusApiUri = "https://www.googleapis.com/plus/v1/people/me?fields=emails&access_token=";
					// Built by plain concatenation; nothing is escaped.
					AuthQuery = AuthUri + "?scope=" + Scope + "&redirect_uri=" + RedirectUri + "&response_type=code&client_id=" + ClientId;
					Name = "GmailOAUTH";
					FillEmail = FillGoogleEmail;
					ParseCode = ParseCodeGMail;
					ParseEmail = ParseGmailEmail;
					break;
				case MailService.Yandex:
					ClientId = "YANDEX_CLIENT_ID_PLACEHOLDER";
					ClientSecret = "YANDEX_CLIENT_SECRET_PLACEHOLDER";
					// Left empty, so the token request omits redirect_uri for Yandex.
					RedirectUri = "";
					AuthUri = "https://oauth.yandex.ru/authorize";
					TokenUri = "https://oauth.yandex.ru/token";
					AuthQuery = AuthUri + "?&response_type=code&client_id=" + ClientId;
					Name = "YandexOAUTH";
					PlusApiUri = "https://login.yandex.ru/info?format=json&oauth_token=";
					FillEmail = FillYandexEmail;
					ParseCode = ParseCodeYandex;
					ParseEmail = ParseYandexEmail;
					break;
			}
		}

		public delegate string ParseCodeMethod(HtmlDocument doc);

		public delegate string ParseEmailMethod(string s);
		
		public delegate string FillEmailMethod(string userName);
		public FillEmailMethod FillEmail;
		public ParseCodeMethod ParseCode;
		public ParseEmailMethod ParseEmail;

		private string ParseGmailEmail(string s)
		{
			var jss = new JSON();
			var ru = jss.DeserializeObj<UserInfoResponseGmail>(s);
			if (ru.emails != null && ru.emails.Length > 0) return ru.emails[0].value;
			return "";
		}

		private string FillYandexEmail(string user)
		{
			if (user.Contains("@")) return user;
			return user + "@yandex.ru";
		}

		private string FillGoogleEmail(string user)
		{
			return user;
		}


		private string ParseYandexEmail(string s)
		{
			var jss = new JSON();
			var ru = jss.DeserializeObj<UserInfoResponseYandex>(s);
			return ru.login;
		}

		/// <summary>
		/// Reads the code parameter from the loaded page's URL; returns empty when there is no
		/// document, no URL or no code.
		/// </summary>
		string ParseCodeGMail(HtmlDocument doc)
		{
			if (doc == null || doc.Url == null)
				return string.Empty;
			return ParseCodeFromAddress(doc.Url);
		}

		internal static string ParseCodeFromAddress(Uri url)
		{
			var query = url.Query;

			if (url.Host == "ieframe.dll") // unsupported IE hack #1
				query = new Uri(url.ToString().Split('#').Last()).Query; // unsupported IE hack #2 (https://stackoverflow.com/questions/9292808/get-current-url-of-web-browser-control-not-the-url-its-navigate)

			return (HttpUtility.ParseQueryString(query).Get("code") ?? string.Empty);
		}

		/// <summary>
		/// Scans every element for an H1 whose markup contains verification-code-code and returns
		/// its text; returns empty when none is found.
		/// </summary>
		string ParseCodeYandex(HtmlDocument doc)
		{
			var elems = doc.All;
			foreach (HtmlElement element in elems)
			{
				if (element.TagName == "H1" && element.OuterHtml.Contains("verification-code-code"))
					return element.InnerText;
			}

			return "";
		}
		/// <summary>
		/// Response shapes for deserialization; field names match the JSON keys read.
		/// </summary>
		class UserInfoResponseGmail
		{
			public EmailRec[] emails;
			public UserInfoResponseGmail(EmailRec[] emails)
			{
				this.emails = emails;
			}
			public class EmailRec
			{
				public string value;
				public EmailRec(string value)
				{
					this.value = value;
				}
			}
		}

		class UserInfoResponseYandex
		{
			public readonly string login;
			public UserInfoResponseYandex(string login)
			{
				this.login = login;
			}
		}
	}
}
