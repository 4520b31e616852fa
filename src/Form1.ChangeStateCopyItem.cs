/*
 * Two background jobs are carried out here. DeleteMyCloseList removes an auction from the closed
 * list of the Yahoo auctions web service. It sends an OAuth 1.0 HMAC-SHA1 signed GET using the
 * form's shared token and cookies, then reads the XML reply up to its result element. It loops to
 * resend after a token refresh or a retryable server error. CopyItem runs its rows on its own STA
 * thread, fetches images and copies each row through event handlers, and checks a stop request and
 * an ad interrupt between rows. The form-level delegates and enums after these classes declare
 * callback signatures and named options, including the DownloadImageDelegate and InterruptType
 * that CopyItem uses.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Windows.Forms;
using System.Diagnostics;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Xml;
using OAuth;

namespace Resale
{
	public partial class Form1 : System.Windows.Forms.Form
	{
		private partial class ChangeState
		{
			/// <summary>
			/// One row for a state change: its row index, the state it had before, its auction ID
			/// and image entries. Images starts as a three-slot array of nulls.
			/// </summary>
			public class RowData
			{
				public int RowIndex;
				public ItemData.StateType OldState;
				public string AuctionId;
				public string[] Images = new string[3];
			}

			/// <summary>
			/// Holds the single target state shared by every row in DataList; the constructor sets
			/// only that state, and the list starts empty.
			/// </summary>
			public class Parameter
			{
				public ItemData.StateType NewState;
				public List<RowData> DataList = new List<RowData>();
				public Parameter(ItemData.StateType value)
				{
					NewState = value;
				}
			}

			public delegate void WaitStateDelegate();
			public delegate void DispTitleDelegate(int index);
			public delegate void PerformStepDelegate(int value);
			public delegate bool SetStateDelegate(ItemData.StateType newstate, RowData data);
			public delegate void PermissionDeniedDelegate(object sender);
			public delegate void ExceptionExitDelegate(string msg);
			public delegate void CompleteDelegate();
			public delegate bool SetErrorDelegate(int index, string msg);
			public delegate int AdsOpenDelegate();


			/// <summary>
			/// Returns 1 when the reply's result element holds the text "true". It returns 0 for
			/// any other text, or when the reply ends without a result element. It returns -1 when
			/// permission is denied or the token refresh fails. Any other error throws an Exception
			/// whose message carries the error text and this method's name.
			/// </summary>
			private int DeleteMyCloseList(string AuctionID)
                {
                    // Declared outside the loop; it is set true only on a path that throws at
                    // once, so it never needs resetting between passes.
                    bool fail = false;
                    // Called once before the loop, so the retry state that webutl.Retry consults
                    // spans every pass of this call.
                    webutl.InitRetry();
                    do
                    {
                        //接続するURIを取得
                        HttpWebRequest httpWebRequest;
                        HttpWebResponse httpWebResponse = null;
                        Stream srm;
                        string text;
                        bool bln;
                        string endPoint;
                        XmlReader xrd;
                        string result;
                        string rtk;
                        string ts;
                        string nonce;
                        StringBuilder SB;
                        string normalizedUrl;
                        string normalizedRequestParameters;
                        string sig;

                        result = "";
                        bln = false;
                        // Stays "false" unless a result element closes, so a reply without one
                        // returns 0.
                        rtk = "false";

                        // A new nonce and timestamp are made on each pass. The same pair goes into
                        // both the header and the signature, so a resent request never reuses
                        // them.
                        nonce = mainform.oauthbase.GenerateNonce();
                        ts = mainform.oauthbase.GenerateTimeStamp();
                        //リクエストヘッダ用文字列構築
                        SB = new StringBuilder();
                        // Header parameters are comma-separated key="value" pairs; the signature
                        // is appended last with no trailing comma.
                        SB.Append("OAuth realm=\"yahooapis.jp\",");
                        SB.Append("oauth_consumer_key=\"" + mainform.execYDN.consumerKey + "\",");
                        SB.Append("oauth_nonce=\"" + nonce + "\",");
                        SB.Append("oauth_signature_method=\"HMAC-SHA1\",");
                        SB.Append("oauth_timestamp=\"" + ts + "\",");
                        // The token is read again on each pass, so a refresh through
                        // GetRefreshToken takes effect on the next request.
                        SB.Append("oauth_token=\"" + mainform.response.GetValues("oauth_token")[0] + "\",");
                        SB.Append("oauth_version=\"1.0\",");

                        // The auction ID is joined into the query as given, and the signature is
                        // computed over this same URI, so both use an identical string.
                        endPoint = "http://auctions.yahooapis.jp/AuctionWebService/V1/deleteMyCloseList?auctionID=" + AuctionID;

                        sig = mainform.oauthbase.GenerateSignature(
                        new Uri(endPoint),
                        mainform.execYDN.consumerKey,
                        mainform.execYDN.consumerSecret,
                        mainform.response.GetValues("oauth_token")[0] ,
                        mainform.response.GetValues("oauth_token_secret")[0] ,
                        "GET",
                        ts,
                        nonce,
                        OAuthBase.SignatureTypes.HMACSHA1,
                        out normalizedUrl,
                        out normalizedRequestParameters);

                        SB.Append("oauth_signature=\"" + sig + "\"");

                        httpWebRequest = (HttpWebRequest)HttpWebRequest.Create(endPoint);
                        httpWebRequest.Headers.Add("Authorization", SB.ToString());
                        // Each request gets a new container seeded with the form's cookies for
                        // this URI. After the response, its cookies are copied back into the
                        // form's shared container, so cookies the server sets persist for later
                        // calls.
                        httpWebRequest.CookieContainer = new CookieContainer();
                        httpWebRequest.CookieContainer.Add(mainform.Cookies.GetCookies(httpWebRequest.RequestUri));
                        try
                        {
                            //サーバーからの応答を受信するためのHttpWebResponseを取得
                            httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                            mainform.Cookies.Add(httpWebRequest.CookieContainer.GetCookies(httpWebRequest.RequestUri));
                            srm = httpWebResponse.GetResponseStream();
                            xrd = XmlReader.Create(srm);
                            // Each text node overwrites result. When a "result" end element
                            // closes, the latest text becomes rtk and reading stops. A "ResultSet"
                            // end element or NodeType None, which is the state once Read reaches
                            // the end of the stream, also stops reading. For example,
                            // <ResultSet><result>true</result></ResultSet> gives rtk "true" and a
                            // return of 1.
                            while (bln == false)
                            {
                                xrd.Read();
                                if (xrd.NodeType == XmlNodeType.Text)
                                {
                                    result = xrd.Value;
                                }
                                else if (xrd.NodeType == XmlNodeType.EndElement)
                                {
                                    switch (xrd.LocalName)
                                    {
                                        case "result":
                                            rtk = result;
                                            bln = true;
                                            break;
                                        case "ResultSet":
                                            bln = true;
                                            break;
                                    }
                                }
                                else if (xrd.NodeType == XmlNodeType.None)
                                {
                                    bln = true;
                                }
                            }
                            // Closed here only on the success path; if reading throws, the catch
                            // block closes the response instead.
                            xrd.Close();
                            srm.Close();
                            httpWebResponse.Close();

                            return rtk == "true" ? 1 : 0;
                        }
                        catch (Exception ex)
                        {
                            if (httpWebResponse != null) httpWebResponse.Close();
                            text = ex.Message;
                            // Only a WebException is passed to GetOAuthAPIError; result is cleared
                            // first so the ref argument holds only what that call writes.
                            if (ex.GetType().Name == "WebException")
                            {
                                 result = "";
                                 switch (mainform.oautherror.GetOAuthAPIError((WebException)ex, ref result))
                                {
                                    case Form1.OAuthAPIError.Code.Unauthorized:
                                        switch (result)
                                        {
                                            case "token_expired":
                                                try
                                                {
                                                    // After a successful refresh fail stays false, and
                                                    // the loop sends the request again with the new
                                                    // token.
                                                    mainform.GetRefreshToken(postfunc);
                                                }
                                                catch (Exception)
                                                {
                                                    // A failed refresh is reported through
                                                    // PermissionDenied and ends the call with -1 rather
                                                    // than throwing.
                                                    PermissionDenied.Invoke(this);
                                                    return -1;
                                                };
                                                break;
                                            case "permission_denied": //認可取得の確認を促す
                                                PermissionDenied.Invoke(this);
												return -1;
											default:
                                                // Any other OAuth problem code is added to the
                                                // message, and the call throws below.
                                                text = text + "\nOAuth oauth_problem=" + result;
                                                fail = true;
                                                break;
                                        }
                                        break;
                                     case Form1.OAuthAPIError.Code.InternalError:
                                        // The loop sends the request again while webutl.Retry
                                        // returns true; once it returns false, the call throws.
                                        fail = !webutl.Retry(ex.Message);
                                        break;
                                     default:
                                        fail = true;
                                        break;
                                 }
                            }
                            else
                            {
                               fail = true;
                            }
                            if (fail)
                            {
                                // Frame 0 of a new StackTrace is the current method, so the
                                // message names DeleteMyCloseList after the error text.
                                StackTrace sr = new StackTrace();
                                throw new System.Exception(text + "\n場所 " + sr.GetFrame(0).GetMethod().ToString());
                            }
                        }
                    } while(true);

                }
		}

		/// <summary>
		/// Runs image fetching and copying for a list of rows on a worker thread and reports
		/// progress, errors, ads and completion through its events.
		/// </summary>
		private class CopyItem
		{
			public bool busy;
			private Form1 mainform;
			public WebUtility webutl = new WebUtility();
			public StopRequest stpreq = new StopRequest();
			/// <summary>
			/// Written from another thread and read by the worker between rows; volatile makes that
			/// write visible to the worker loop.
			/// </summary>
			public volatile InterruptType interrupt;

			public class RowData
			{
				public int RowIndex;
				/// <summary>
				/// Images starts as a three-slot array and is handed to SetItemImages as it stands.
				/// </summary>
				public string[] Images = new string[3];
			}

			public class Parameter
			{
				public List<RowData> DataList = new List<RowData>();
				public Parameter()
				{
				}
			}

			private Thread CopyItemThread;

			public delegate void DispTitleDelegate(int index);
			public event DispTitleDelegate DispTitle;

			public delegate void PerformStepDelegate(int value);
			public event PerformStepDelegate PerformStep;

			public delegate bool CopyDataDelegate(RowData data);
			public event CopyDataDelegate CopyData;

			public delegate void CompleteDelegate();
			public event CompleteDelegate Complete;

			public delegate bool SetErrorDelegate(int index, string msg);
			public event SetErrorDelegate SetError;

			public delegate int AdsOpenDelegate();
			public event AdsOpenDelegate AdsOpen;

			public CopyItem(Form1 value)
			{
				// Sharing stpreq with webutl lets one stop request reach both this loop and the
				// downloads. dlimgfunc binds image downloads to that same WebUtility.
				mainform = value;
				webutl.stpreq = stpreq;
				dlimgfunc = new Form1.DownloadImageDelegate(webutl.DownloadImage);
			}

			/// <summary>
			/// Each call creates and starts a new STA thread. The parameter must be a
			/// CopyItem.Parameter, or the cast fails on the worker thread.
			/// </summary>
			public void Start(object parameter)
			{
				CopyItemThread = new Thread(new ParameterizedThreadStart(CopyItemThreadMain));
				CopyItemThread.SetApartmentState(ApartmentState.STA);
				CopyItemThread.Start(parameter);
			}

			private Form1.DownloadImageDelegate dlimgfunc;

			/// <summary>
			/// Raises its events directly, so DispTitle, PerformStep, CopyData, SetError, AdsOpen
			/// and Complete each need a subscriber before Start is called.
			/// </summary>
			private void CopyItemThreadMain(object parameter)
			{
				Parameter p = (Parameter)parameter;
				RowData data;

				for (int i = 0; i < p.DataList.Count; i++)
				{
					data = p.DataList[i];

					DispTitle(data.RowIndex);

					// An exception from SetItemImages or CopyData marks only that row with an
					// error text, and the loop goes on to the next row.
					try
					{
						mainform.SetItemImages(data.Images, dlimgfunc);

						CopyData(data);
					}
					catch (Exception)
					{
						SetError(data.RowIndex, "画像取得失敗");
					}
					// Passes the count of rows handled so far; after the second row the value is
					// 2.
					PerformStep(i + 1);

					// The stop request is checked only after a row finishes and its step is
					// reported. Complete is still raised after a break.
					if (stpreq.stop) { break; }

					// An Ads interrupt opens the ad once between rows, then resets to NA so it
					// does not fire again until set anew.
					if (interrupt == InterruptType.Ads)
					{
						AdsOpen();
						interrupt = InterruptType.NA;
					}
				}
				Complete();
			}
		}

		/// <summary>
		/// Form-level callback signatures, several matching the nested ones in CopyItem and
		/// ChangeState.
		/// </summary>
		private delegate void DispTitleDelegate(int index);
		private delegate void PerformStepDelegate(int value);
		private delegate bool CopyDataDelegate(CopyItem.RowData data);
		private delegate void CopyItemCompleteDelegate();
		private delegate bool SetErrorDelegate(int index, string msg);
		private delegate int AdsOpenDelegate();

		private delegate void WaitStateDelegate();
		private delegate void StartRetryStateDelegate(string msg);
		private delegate void EndRetryStateDelegate();
		private delegate void ChangeStateCompleteDelegate();
		private delegate void ChangeStateExceptionDelegate(string msg);
		private delegate bool SetStateDelegate(ItemData.StateType newstate, ChangeState.RowData data);

		/// <summary>
		/// CopyItem binds this to webutl.DownloadImage and passes it to SetItemImages.
		/// </summary>
		public delegate void DownloadImageDelegate(string url, string path);

		private delegate void WaitSubmitDelegate();
		private delegate void StartRetrySubmitDelegate(string msg);
		private delegate void EndRetrySubmitDelegate();
		private delegate void SubmitItemCompleteDelegate(string msg);
		private delegate void ItemCompleteDelegate(int index);
		private delegate void GetFormElementDelegate(string text, SubmitItem.FormElementParam feparam);
		private delegate bool GetItemDataDelegate(SubmitItem.RowData item);
		private delegate bool ItemErrorDelegate(bool dmode, int index, string header, string detail, string page);

		private delegate bool CheckItemDataDelegate();

		private delegate void WaitClosedDelegate();
		private delegate void ImageObjCompleteDelegate(int no);
		private delegate bool SetImageObjectDelegate(ImageObject.RowData data, string msg);

		private enum AccessStatistics
		{
			Embed,
			Original,
		}

		private enum UserPhase
		{
			Login,
			Accept,
			Verifier,
			AccessToken,
		}

		public enum DocumentCompletedMode
		{
			AccessStatistics,
			AutoAccept,
			SetItemUrl,
			GetFormElement,
			GetOption,
		}

		private enum ClosingMode
		{
			Fix,
			Move,
		}

		public enum OptionType
		{
			LocationCode,
			ChargeForShipping,
			ShipTime,
			Condition,
			Allowed,
			GiftSelected,
			Size,
			Weight,
			sdSize,
			sdWeight,
			BlindBusiness,
		}

		/// <summary>
		/// NA means no pending request; CopyItem handles Ads between rows and then resets it to NA.
		/// </summary>
		public enum InterruptType
		{
			NA,
			Ads,
		}

		public delegate string PostDataDelegate(string url, string data);
	}
}
