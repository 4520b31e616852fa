/*
 * Handles all web access and the account session for the listing site: HTTP GET, POST and image
 * download, cookie-based login and logout, and the OAuth 1.0 token flow. CreateRequest and
 * ReadPage sit under every request; when yahoo is true, requests share the Cookies jar that Login
 * and Logout replace. The token flow runs in order: GetRequestToken, then the tmrOAuth tick, then
 * repeated DocumentCompleted page loads driving AutoAccept, then GetAccessToken and SetResponse.
 * SetResponse saves the token per ID, and LoadResponse reads it back. GetRefreshToken renews the
 * token from a worker thread, so response is read and written under a lock.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Windows.Forms;
using OAuth;

namespace Resale
{
    public partial class Form1 : Form
    {
        private const string LoginUrl = "https://login.yahoo.co.jp/config/login";          //Yahoo! JAPAN ログイン
        private const string OAuthUrl = "https://auth.login.yahoo.co.jp/oauth/v2/";        //Yahoo! JAPAN OAuth 1.0

        /// <summary>
        /// Login and Logout replace this jar rather than clearing it, while each request built
        /// earlier keeps a reference to the jar it was given.
        /// </summary>
        private CookieContainer Cookies = new CookieContainer();        //Yahooのログインのクッキー(全スレッド共有)
        private string MyUserAgent = "Mozilla/4.0 (compatible; MSIE 8.0; Windows NT 6.1; Trident/4.0)"; //コンフィグのUserAgentで置き換え
        /// <summary>
        /// SetResponse and GetRefreshToken lock on this collection because a refresh runs on a
        /// worker thread while the UI thread may replace the token.
        /// </summary>
        private NameValueCollection response = new NameValueCollection();  //アクセストークン(get_tokenの応答、IDごとに保存)
        private NameValueCollection reqtoken = new NameValueCollection();  //リクエストトークン(get_request_tokenの応答)
        private OAuthBase oauthbase = new OAuthBase();
        private OAuthAPIError oautherror = new OAuthAPIError();
        private OAuthTimerCtrl oauthtimer = new OAuthTimerCtrl();
        //OptionTypeごとの選択肢(表示名→値)、プロパティページの select から取得
        private NameValueCollection[] optmems = NewOptionMembers();
        //プロパティページで OptionType の順に選択肢を持つ select の id
        private static readonly string[] optionids = { "loc_cd", "shipping", "shiptime", "isstatus", "retpolicy",
            "giftSelected", "itemsize", "itemweight", "sd_size", "sd_weight", "sd_anonymous" };

        /// <summary>
        /// Builds one empty collection per OptionType value, indexed by the enum's position;
        /// optionids must list the same number of ids in the same order, because DocumentCompleted
        /// reads optionids[i] for every i of optmems.
        /// </summary>
        private static NameValueCollection[] NewOptionMembers()
        {
            NameValueCollection[] mems = new NameValueCollection[Enum.GetValues(typeof(OptionType)).Length];
            for (int i = 0; i < mems.Length; i++)
            {
                mems[i] = new NameValueCollection();
            }
            return mems;
        }

        #region Web
        //yahoo: true は Yahoo のページ(EUC-JP、共有の Cookies を送受信)、false はメーカーのサーバー(UTF-8)
        private HttpWebRequest CreateRequest(string url, bool yahoo)
        {
            // The cast to HttpWebRequest holds only for http and https URLs.
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
            req.UserAgent = MyUserAgent;
            if (yahoo)
            {
                // Requests to other servers get no container, so their cookies are neither sent
                // nor kept.
                req.CookieContainer = Cookies;
            }
            return req;
        }
        private static Encoding PageEncoding(bool yahoo)
        {
            // The same encoding decodes responses, encodes POST bodies and URL-encodes the login
            // fields, so all three agree for a given target.
            return yahoo ? Encoding.GetEncoding("EUC-JP") : Encoding.UTF8;
        }
        private string ReadPage(HttpWebRequest req, bool yahoo)
        {
            // GetResponse throws WebException on an error status, so HTTP failures reach the
            // callers' catch blocks rather than returning a page.
            using (HttpWebResponse res = (HttpWebResponse)req.GetResponse())
            using (StreamReader sr = new StreamReader(res.GetResponseStream(), PageEncoding(yahoo)))
            {
                return sr.ReadToEnd();
            }
        }
        public string GetPage(string url, bool yahoo)
        {
            return ReadPage(CreateRequest(url, yahoo), yahoo);
        }
        public string PostData(string url, string data, bool yahoo)
        {
            HttpWebRequest req = CreateRequest(url, yahoo);
            // ContentLength must be the encoded byte count, not the string length: "あ" is 2 bytes
            // in EUC-JP and 3 in UTF-8.
            byte[] body = PageEncoding(yahoo).GetBytes(data);
            req.Method = "POST";
            req.ContentType = "application/x-www-form-urlencoded";
            req.ContentLength = body.Length;
            // The request stream is closed before ReadPage calls GetResponse, which sends the
            // request.
            using (Stream st = req.GetRequestStream())
            {
                st.Write(body, 0, body.Length);
            }
            return ReadPage(req, yahoo);
        }
        public void DownloadImage(string url, string path, bool yahoo)
        {
            HttpWebRequest req = CreateRequest(url, yahoo);
            // The response is fetched before the FileStream opens, so a failed download leaves any
            // existing file untouched; a successful one overwrites it because of FileMode.Create.
            using (HttpWebResponse res = (HttpWebResponse)req.GetResponse())
            using (Stream st = res.GetResponseStream())
            using (FileStream fs = new FileStream(path, FileMode.Create))
            {
                st.CopyTo(fs);
            }
        }
        #endregion

        #region ログイン
        private bool Login(string id, string pw)
        {
            // Returns true only when LoginRaw returns the empty string; every failure is shown to
            // the user here.
            string msg = LoginRaw(id, pw);
            if (msg != "")
            {
                MessageBox.Show(msg, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
            return true;
        }
        //ログインしてエラーメッセージを返す(成功は "")
        //ログインページは ID とパスワードが正しいときだけセッションのクッキーを返す
        private string LoginRaw(string id, string pw)
        {
            // Starting from a new jar means a previous ID's session never survives, even when the
            // ID is empty and nothing is posted.
            Cookies = new CookieContainer();
            if (id == "")
            {
                return "Yahoo JAPAN ID が設定されていません。";
            }
            try
            {
                Encoding enc = PageEncoding(true);
                // The response body is ignored; success is decided afterwards by IsLogin against
                // the fresh cookies.
                PostData(LoginUrl, "login=" + HttpUtility.UrlEncode(id, enc) + "&passwd=" + HttpUtility.UrlEncode(pw, enc), true);
            }
            catch (Exception ex)
            {
                // Drops any cookies set before the exception so a half-finished login is not kept.
                Cookies = new CookieContainer();
                return "Yahoo JAPAN ID '" + id + "' のログインに失敗しました。\n" + ex.Message;
            }
            if (!IsLogin())
            {
                return "Yahoo JAPAN ID '" + id + "' でログインできませんでした。IDとパスワードを確認してください。";
            }
            return "";
        }
        private void Logout()
        {
            if (IsLogin())
            {
                try
                {
                    // A failed logout request is ignored, because the local cookies are discarded
                    // below either way.
                    GetPage(LoginUrl + "?logout=1", true);
                }
                catch (Exception) { }
                //認可ページを開く webBrowser1 のログインも終える(読み込み完了では何もしない)
                ((DocumentCompletedParam)webBrowser1.Tag).SetMember(DocumentCompletedMode.AccessStatistics, null);
                // The mode is set before navigating so that a leftover AutoAccept mode does not
                // act on the logout page.
                webBrowser1.Navigate(LoginUrl + "?logout=1");
            }
            // Runs even when not logged in, so the jar is always new after Logout.
            Cookies = new CookieContainer();
        }
        #endregion

        #region OAuth
        //アクセストークンの保存先(IDごと)
        private string ResponsePath(string id)
        {
            // One file per ID under the application-data folder, so switching IDs keeps each ID's
            // saved token.
            return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + Application.CompanyName + "\\" + id + ".txt";
        }
        //保存してある現在のIDのアクセストークンを読み込む
        private bool LoadResponse()
        {
            // Cleared first so an ID with no saved file, or an unreadable one, ends with no token,
            // and HasSessionHandle gives the result.
            response.Clear();
            try
            {
                if (setting.YahooJapanID != "" && File.Exists(ResponsePath(setting.YahooJapanID)))
                {
                    // The file holds the query string written by SetResponse, for example
                    // oauth_token=…&oauth_token_secret=…&oauth_session_handle=…
                    response.Add(HttpUtility.ParseQueryString(File.ReadAllText(ResponsePath(setting.YahooJapanID))));
                }
            }
            catch (Exception) { }
            return HasSessionHandle();
        }
        //get_token の応答をアクセストークンにして保存する
        private void SetResponse(string text)
        {
            NameValueCollection res = HttpUtility.ParseQueryString(text.Trim());
            // All three keys are required; a reply missing any of them throws before the stored
            // token is touched, so the previous token survives a failed exchange.
            if (res["oauth_token"] == null || res["oauth_token_secret"] == null || res["oauth_session_handle"] == null)
            {
                throw new Exception("アクセストークンがありません。\n" + text);
            }
            lock (response)
            {
                response.Clear();
                response.Add(res);
            }
            string path = ResponsePath(setting.YahooJapanID);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // The trimmed reply is saved verbatim so LoadResponse can parse it back with
            // ParseQueryString.
            File.WriteAllText(path, text.Trim());
        }
        //OAuthのパラメータを署名してクエリに付けたURL(GET)
        private string SignedUrl(string url, string token, string secret)
        {
            // A fresh nonce and timestamp are made on every call, so each signed URL should be
            // used once.
            string nonce = oauthbase.GenerateNonce();
            string timestamp = oauthbase.GenerateTimeStamp();
            string normurl, normparams;
            string sig = oauthbase.GenerateSignature(new Uri(url), execYDN.consumerKey, execYDN.consumerSecret,
                token, secret, "GET", timestamp, nonce, OAuthBase.SignatureTypes.HMACSHA1, out normurl, out normparams);
            // The normalized URL and parameters returned by GenerateSignature are exactly what was
            // signed, so the request carries the signed set plus the escaped signature.
            return normurl + "?" + normparams + "&oauth_signature=" + Uri.EscapeDataString(sig);
        }

        //Session Handle の取得を始める: リクエストトークンを取得し、webBrowser1 で認可ページを開く
        private void GetRequestToken()
        {
            // Cleared so a token from an earlier attempt never mixes with this one.
            reqtoken.Clear();
            try
            {
                // The request-token step is signed with an empty token and secret;
                // oauth_callback=oob makes the verifier appear on the page, where AutoAccept reads
                // it.
                reqtoken.Add(HttpUtility.ParseQueryString(GetPage(SignedUrl(OAuthUrl + "get_request_token?oauth_callback=oob", "", ""), true).Trim()));
                if (reqtoken["oauth_token"] == null)
                {
                    throw new Exception("リクエストトークンがありません。");
                }
            }
            catch (Exception ex)
            {
                reqtoken.Clear();
                MessageBox.Show("Yahoo JAPAN ID '" + setting.YahooJapanID + "' の Session Handle を取得できませんでした。\n" + ex.Message,
                    Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            //認可ページ -> アクセストークン (DocumentCompleted の AutoAccept で利用者に代わって承認する)
            oauthtimer.mode = OAuthTimerCtrl.Mode.EndUserAccept;
            // The state handed to AutoAccept starts at the Login phase and carries the
            // authorization URL with the escaped request token.
            oauthtimer.data.SetMember(3, OAuthUrl + "request_auth?oauth_token=" + Uri.EscapeDataString(reqtoken["oauth_token"]), "", UserPhase.Login);
            // Navigation is deferred to the timer; the tick stops it again, so it fires once per
            // Start.
            tmrOAuth.Enabled = true;
            tmrOAuth.Start();
        }
        //認可ページを開く(DocumentCompleted の外で webBrowser1 を移動させる)
        private void tmrOAuth_Tick(object sender, EventArgs e)
        {
            tmrOAuth.Stop();
            tmrOAuth.Enabled = false;
            switch (oauthtimer.mode)
            {
                case OAuthTimerCtrl.Mode.EndUserAccept:
                    DocumentCompletedParam param = (DocumentCompletedParam)webBrowser1.Tag;
                    // The same PutData object reaches every later page load, so its phase field
                    // carries progress from one page to the next.
                    param.SetMember(DocumentCompletedMode.AutoAccept, oauthtimer.data);
                    webBrowser1.Navigate(oauthtimer.data.url);
                    break;
            }
        }
        //認可ページの各段階: ログイン -> 同意 -> 認証コード -> アクセストークン
        private void AutoAccept(HtmlDocument doc, PutData data)
        {
            //認証コードを読んだか、失敗した後
            if (data.phase == UserPhase.AccessToken)
            {
                // Once the phase is AccessToken, further page loads do nothing, so GetAccessToken
                // runs at most once per flow.
                return;
            }
            HtmlElement login = GetInput(doc, "login");
            HtmlElement passwd = GetInput(doc, "passwd");
            HtmlElement verifier = doc.GetElementById("verifier");
            HtmlElement accept = GetInput(doc, "accept");
            // The form is filled only in the Login phase; if the login page comes back after
            // submitting (phase Accept) and shows no accept button, the else branch reports
            // failure. Usual trace: Login, then Accept, then Verifier, then AccessToken.
            if (login != null && passwd != null && data.phase == UserPhase.Login)
            {
                login.SetAttribute("value", setting.YahooJapanID);
                passwd.SetAttribute("value", setting.Password);
                data.phase = UserPhase.Accept;
                GetForm(passwd).InvokeMember("submit");
            }
            else if (accept != null && (data.phase == UserPhase.Login || data.phase == UserPhase.Accept))
            {
                data.phase = UserPhase.Verifier;
                accept.InvokeMember("click");
            }
            else if (verifier != null && data.phase == UserPhase.Verifier)
            {
                data.phase = UserPhase.AccessToken;
                data.data = verifier.InnerText.Trim();
                GetAccessToken(data.data);
            }
            else
            {
                //ログインや同意ができなかった
                data.phase = UserPhase.AccessToken;
                MessageBox.Show("Yahoo JAPAN ID '" + setting.YahooJapanID + "' の Session Handle を取得できませんでした。\nIDとパスワードを確認してください。",
                    Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
        /// <summary>
        /// Returns the first input whose name attribute matches, or null when none does.
        /// </summary>
        private HtmlElement GetInput(HtmlDocument doc, string name)
        {
            foreach (HtmlElement elem in doc.GetElementsByTagName("input"))
            {
                if (elem.GetAttribute("name") == name)
                {
                    return elem;
                }
            }
            return null;
        }
        private HtmlElement GetForm(HtmlElement elem)
        {
            // Walks up the parents until a FORM element is reached; returns null if there is none.
            while (elem != null && elem.TagName != "FORM")
            {
                elem = elem.Parent;
            }
            return elem;
        }
        //認証コードでリクエストトークンをアクセストークンに換えて保存する
        private bool GetAccessToken(string verifier)
        {
            try
            {
                // Signs with the request token and secret from GetRequestToken; SetResponse throws
                // if the reply lacks the token trio, and that lands in the catch below.
                SetResponse(GetPage(SignedUrl(OAuthUrl + "get_token?oauth_verifier=" + Uri.EscapeDataString(verifier),
                    reqtoken["oauth_token"], reqtoken["oauth_token_secret"]), true));
                // The request token is cleared only on success.
                reqtoken.Clear();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Yahoo JAPAN ID '" + setting.YahooJapanID + "' の Session Handle を取得できませんでした。\n" + ex.Message,
                    Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
            MessageBox.Show("Yahoo JAPAN ID '" + setting.YahooJapanID + "' の Session Handle を取得しました。",
                Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            return true;
        }
        //期限切れ(token_expired)のアクセストークンを Session Handle で取り直す(作業スレッドから)
        //失敗は例外で返す
        private void GetRefreshToken(PostDataDelegate postfunc)
        {
            // Signed as POST with the session handle inside the signed URL; postfunc receives the
            // normalized URL and the signed parameters as the body.
            string nonce = oauthbase.GenerateNonce();
            string timestamp = oauthbase.GenerateTimeStamp();
            string token, secret, handle;
            // The three values are read under one lock so they come from the same saved reply.
            lock (response)
            {
                token = response["oauth_token"];
                secret = response["oauth_token_secret"];
                handle = response["oauth_session_handle"];
            }
            string normurl, normparams;
            string sig = oauthbase.GenerateSignature(new Uri(OAuthUrl + "get_token?oauth_session_handle=" + Uri.EscapeDataString(handle)),
                execYDN.consumerKey, execYDN.consumerSecret, token, secret, "POST", timestamp, nonce,
                OAuthBase.SignatureTypes.HMACSHA1, out normurl, out normparams);
            // Errors from postfunc or SetResponse propagate to the caller; the new token is saved
            // under the ID current at this moment.
            SetResponse(postfunc(normurl, normparams + "&oauth_signature=" + Uri.EscapeDataString(sig)));
        }
        //取り込みの前に Session Handle とログインを確かめる
        private bool ReadyOAuth()
        {
            // Returns false even when the user chooses Yes, because the handle arrives later
            // through the browser pages; the import has to be started again afterwards.
            if (!HasSessionHandle())
            {
                if (MessageBox.Show("Yahoo JAPAN ID '" + setting.YahooJapanID + "' は Session Handle を取得していません。取得しますか？",
                    Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    GetRequestToken();
                }
                return false;
            }
            if (!IsLogin())
            {
                // Login is attempted only once a session handle exists.
                return Login(setting.YahooJapanID, setting.Password);
            }
            return true;
        }
        #endregion

        private void webBrowser1_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            //フレームの読み込み完了は除く
            if (webBrowser1.ReadyState != WebBrowserReadyState.Complete)
            {
                return;
            }
            DocumentCompletedParam param = (DocumentCompletedParam)webBrowser1.Tag;
            switch (param.mode)
            {
                case DocumentCompletedMode.AccessStatistics:
                    //何もしない
                    break;
                case DocumentCompletedMode.AutoAccept:
                    AutoAccept(webBrowser1.Document, (PutData)param.tag);
                    break;
                case DocumentCompletedMode.SetItemUrl:
                    {
                        ClosedItem.PageInfo info = (ClosedItem.PageInfo)param.tag;
                        SetItemUrl(webBrowser1.Document, info.idx, info.nitem);
                        // Releases the thread waiting on this page once the item URLs are set.
                        closeditem.manualEvent.Set();
                    }
                    break;
                case DocumentCompletedMode.GetFormElement:
                    //タイムアウト(tmrDoc_Tick)の後は待機中のスレッドはもういない
                    if (submititem.doccmp)
                    {
                        SubmitItem.FormElementParam feparam = (SubmitItem.FormElementParam)param.tag;
                        feparam.result = GetFormElement(webBrowser1.Document, feparam);
                        // Signalled only after the result is stored, so the waiting thread reads a
                        // finished result.
                        submititem.manualEvent.Set();
                    }
                    break;
                case DocumentCompletedMode.GetOption:
                    // Fills each OptionType slot from the select with the id at the same index.
                    for (int i = 0; i < optmems.Length; i++)
                    {
                        optmems[i] = GetOption(optionids[i]);
                    }
                    break;
            }
        }
    }
}
