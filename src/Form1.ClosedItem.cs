/*
 * Reads the signed-in user's closed-auction list one page at a time on a background STA thread,
 * fetches each listed auction's details, and passes them to the main form through events. Start
 * launches ClosedItemThreadMain, which requests a signed myCloseList page and, for each Result,
 * fills the shared data object through GetAuctionItem and offers it via SetItemData. When a page
 * ends, PostPage sends that page's status HTML through SetItemUrl and blocks on manualEvent until
 * it is signalled, and only then does the page advance. stpreq is shared with webutl so a stop
 * reaches both, and wtctclosed pauses the thread between steps. SubmitItem keeps its own thread,
 * stop request and web helper with the same start pattern.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Text;
using System.Net;
using System.Xml;
using Microsoft.Win32;

namespace Resale {
public partial class Form1 : Form {

	partial class ClosedItem {
		/// <summary>
		/// The accessors below are Synchronized, so adds and removes from different threads lock on
		/// this instance. The thread calls the backing delegates directly with no null check, so
		/// every event needs a handler before Start.
		/// </summary>
		public delegate void	WaitClosedDelegate();
		public	event	WaitClosedDelegate WaitClosed {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add		{ waitClosed += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove	{ waitClosed -= value; }
		}
		public delegate bool	SetItemDataDelegate(ItemData data);
		public event SetItemDataDelegate    SetItemData {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add		{ setItemData += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove	{ setItemData -= value; }
		}
		public delegate void	SetItemUrlDelegate(string text, PageInfo info);
		public	event	SetItemUrlDelegate SetItemUrl {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add		{ setItemUrl += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove	{ setItemUrl -= value; }
		}
		public delegate void	CompleteDelegate(string msg);
		public	event	CompleteDelegate Complete {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add		{ complete += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove	{ complete -= value; }
		}
		public delegate void	ExceptionExitDelegate(string msg);
		public	event	ExceptionExitDelegate ExceptionExit {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add		{ exceptionExit += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove	{ exceptionExit -= value; }
		}
		public delegate void	PermissionDeniedDelegate(object sender);
		public	event	PermissionDeniedDelegate PermissionDenied {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add		{ permissionDenied += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove	{ permissionDenied -= value; }
		}
		public delegate int	AdsOpenDelegate();
		public	event	AdsOpenDelegate AdsOpen {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add		{ adsOpen += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove	{ adsOpen -= value; }
		}
		/// <summary>
		/// ClosedItemThreadMain and PostPage both check this stop flag, and so does webutl, which
		/// gets the same instance in the constructor.
		/// </summary>
		public StopRequest stpreq = new StopRequest();
		public WebUtility webutl = new WebUtility();
		/// <summary>
		/// Page cursor for the thread: page is the 1-based API page, idx the running index of the
		/// first item on it, nitem the items accepted so far on this page.
		/// </summary>
		PageInfo	pginfo = new PageInfo();
		/// <summary>
		/// dir picks the list (0 not_sold, 1 sold) and is also sent to the status page as
		/// hasWinner. idx seeds the running item index.
		/// </summary>
		public class Parameter {
			public	int	dir;
			public	int	idx;
			public void SetMember(int value1, int value2) {
				dir		= value1;
				idx		= value2;
			}
		}
		public class PageInfo {
			public	int	page;
			public	int	idx;
			public	int	nitem;
			public void SetMember(int value1, int value2, int value3) {
				page	= value1;
				idx		= value2;
				nitem	= value3;
			}
		}
		public ClosedItem(
			Form1	value
		) {
			mainform = value;
			// Shares one StopRequest, so a stop set here also reaches webutl's requests and
			// retries.
			webutl.stpreq = stpreq;
			// The token refresh in the error path uses this delegate to post through webutl.
			postfunc = new PostDataDelegate(webutl.PostData);
		}
		/// <summary>
		/// The thread is STA and takes a Parameter object. Any other type makes the cast in
		/// ClosedItemThreadMain throw.
		/// </summary>
		public void Start(object parameter) {
			ClosedItemThread = new Thread(new ParameterizedThreadStart(ClosedItemThreadMain));
			ClosedItemThread.SetApartmentState(ApartmentState.STA);
			ClosedItemThread.Start(parameter);
		}
		private void ClosedItemThreadMain(object parameter) {
			Parameter	param = (Parameter)parameter;
			// Created before the first PostPage, which waits on it for each posted page.
			manualEvent = new ManualResetEvent(false);
			string[]	listkind = new string[2] {"not_sold", "sold"};
			bool	done = false;
			StackTrace	tb = new StackTrace();
			// Signature of the current method, added to every error message sent to ExceptionExit.
			string	namestr = tb.GetFrame(0).GetMethod().ToString();
			pginfo.SetMember(1, param.idx, 0);
			webutl.InitRetry();
			// Go is set first so the first pass does not wait. The loop below spins with no sleep
			// until another thread leaves Wait, and a stop there returns without Complete.
			wtctclosed.state = WaitCtrl.StateType.Go;
			while (!done) {
				while (wtctclosed.state == WaitCtrl.StateType.Wait) {
					if (stpreq.stop) {
						return;
					}
				}
				{
					// Raised once per page before the request, and again after each item's details
					// are read.
					waitClosed();
					bool	wcread	= false;
					int	hitcnt	= 0;
					string	txt		= "";
					string	auctid	= "";
					string	title	= "";
					// The same nonce and timestamp go into both the header and the signature, so
					// the signature covers exactly what the header claims.
					string	nonce		= mainform.oauthbase.GenerateNonce();
					string	timestamp	= mainform.oauthbase.GenerateTimeStamp();
					StringBuilder	openhdr = new StringBuilder();
					openhdr.Append("OAuth realm=\"yahooapis.jp\",");
					openhdr.Append("oauth_consumer_key=\"" + mainform.execYDN.consumerKey + "\",");
					openhdr.Append("oauth_nonce=\"" + nonce + "\",");
					openhdr.Append("oauth_signature_method=\"HMAC-SHA1\",");
					openhdr.Append("oauth_timestamp=\"" + timestamp + "\",");
					openhdr.Append("oauth_token=\"" + mainform.response.GetValues("oauth_token")[0] + "\",");
					openhdr.Append("oauth_version=\"1.0\",");
					// For example, dir 1 on page 3 requests list=sold&page=3.
					string	urlstr	= "http://auctions.yahooapis.jp/AuctionWebService/V1/myCloseList?list=" + listkind[param.dir] + "&page=" + pginfo.page.ToString();
					string	normurl, normparams;
					string	openstr	= mainform.oauthbase.GenerateSignature(new Uri(urlstr)
										,	mainform.execYDN.consumerKey, mainform.execYDN.consumerSecret
										,	mainform.response.GetValues("oauth_token")[0]
										,	mainform.response.GetValues("oauth_token_secret")[0]
										,	"GET", timestamp, nonce
										,	OAuth.OAuthBase.SignatureTypes.HMACSHA1,	out normurl, out normparams
										);
					// The signature is the last header field, so it has no trailing comma.
					openhdr.Append("oauth_signature=\"" + openstr + "\"");
					HttpWebRequest	httpReq = (HttpWebRequest)WebRequest.Create(urlstr);
					httpReq.Headers.Add("Authorization", openhdr.ToString());
					// The shared cookies for this URI are copied into a fresh container, and any
					// the server sets are copied back after the response.
					httpReq.CookieContainer = new CookieContainer();
					httpReq.CookieContainer.Add(mainform.Cookies.GetCookies(httpReq.RequestUri));
					HttpWebResponse	httpRes = null;
					try {
						httpRes = (HttpWebResponse)httpReq.GetResponse();
						mainform.Cookies.Add(httpReq.CookieContainer.GetCookies(httpReq.RequestUri));
						Stream	resStream	= httpRes.GetResponseStream();
						XmlReader	reader	= XmlReader.Create(resStream);
						// Counting restarts for each response, including a retried page.
						pginfo.nitem = 0;
						while (!wcread) {
							// Once the stream is exhausted, Read leaves NodeType as None, which
							// the None case below handles.
							reader.Read();
							switch (reader.NodeType) {
							case XmlNodeType.Element:	// 要素(タグ)
								if (reader.LocalName == "ResultSet") {
									// A missing attribute makes int.Parse throw. That is not a
									// WebException, so the run ends through ExceptionExit.
									hitcnt = int.Parse(reader.GetAttribute("totalResultsReturned"));
								}
								break;
							case XmlNodeType.Text:		// 要素の文字データ
								txt = reader.Value;
								break;
							case XmlNodeType.EndElement:	// 終端要素(タグ)
								switch (reader.LocalName) {
								case "AuctionID":
									auctid = txt;
									break;
								case "Title":
									title = txt;
									break;
								case "Result":
									try {
										// A Result with no AuctionID or no Title is skipped and
										// not counted.
										if (auctid != "" && title != "") {
											data = new ItemData();
											data.state		= 2;
											data.page		= pginfo.page;
											data.AuctionID	= auctid;
											data.Title		= title;
											// Waits again while paused. A stop during the wait
											// skips the detail read and falls into the stop
											// branch.
											while (wtctclosed.state == WaitCtrl.StateType.Wait) {
												if (stpreq.stop) {
													break;
												}
											}
											if (!stpreq.stop) {
												bool	got	= GetAuctionItem();
												waitClosed();
												// nitem counts only items whose details were read
												// and the window accepted. It decides whether the
												// page is posted and how far idx moves.
												if (got && setItemData(data)) {
													pginfo.nitem++;
												}
											}
										}
										// A stop still posts the items already accepted on this
										// page before reporting Complete.
										if (stpreq.stop) {
											try {
												if (pginfo.nitem > 0) {
													PostPage(param.dir);
												}
												complete("停止しました。");
											} catch (Exception ex) {
												exceptionExit(ex.Message + "\n" + namestr);
											}
											wcread = true;
											done = true;
										}
										// Cleared so values from one Result cannot carry into the
										// next.
										auctid = "";
										title  = "";
									} catch (Exception ex) {
										exceptionExit(ex.Message + "\n" + namestr);
										wcread = true;
										done = true;
									}
									break;
								case "ResultSet":
									try {
										// A page with results moves to the next page, and a page
										// with none ends the run with Complete.
										if (hitcnt > 0) {
											if (pginfo.nitem > 0) {
												PostPage(param.dir);
											}
											// With page 1, idx 10 and nitem 4, the cursor becomes
											// page 2, idx 14, nitem 0.
											pginfo.SetMember(pginfo.page + 1, pginfo.idx + pginfo.nitem, 0);
											webutl.InitRetry();
										} else {
											complete("完了しました。");
											done = true;
										}
									} catch (Exception ex) {
										exceptionExit(ex.Message + "\n" + namestr);
										done = true;
									}
									wcread = true;
									break;
								}
								break;
							// The body ended without the end of ResultSet (an Error, say): the run
							// ends with the last text read.
							case XmlNodeType.None:
								exceptionExit(txt + "\n" + namestr);
								wcread = true;
								done = true;
								break;
							}
						}
						// Reached only when the loop exits normally. On an exception the catch
						// closes only httpRes.
						reader.Close();
						resStream.Close();
						httpRes.Close();
					} catch (Exception e) {
						if (httpRes != null) {
							httpRes.Close();
						}
						string	errmsg	= e.Message;
						// The type name is compared exactly, so only a plain WebException gets the
						// OAuth handling.
						if (e.GetType().Name == "WebException") {
							string	oautherr = "";
							// An expired token is refreshed and the loop asks for the same page
							// again, since done stays false. A failed refresh or
							// permission_denied raises PermissionDenied and ends the thread
							// without ExceptionExit.
							switch (mainform.oautherror.GetOAuthAPIError((WebException)e, ref oautherr)) {
							case OAuthAPIError.Code.Unauthorized:
								switch (oautherr) {
								case "token_expired":
									try {
										mainform.GetRefreshToken(postfunc);
									} catch (Exception) {
										permissionDenied(this);
										return;
									}
									break;
								case "permission_denied":
									permissionDenied(this);
									return;
								default:
									errmsg += "\nOAuth oauth_problem=" + oautherr;
									done = true;
									break;
								}
								break;
							case OAuthAPIError.Code.InternalError:
								// Server errors retry the same page until Retry gives up. The
								// retry count is reset only when a new page begins.
								done = !webutl.Retry(e.Message);
								break;
							default:
								done = true;
								break;
							}
						} else {
							done = true;
						}
						if (done) {
							exceptionExit(errmsg + "\n" + namestr);
						}
					}
					// An ads request is served between pages, after the request for this page has
					// succeeded or failed.
					if (interrupt == InterruptType.Ads) {
						adsOpen();
						interrupt = InterruptType.NA;
					}
				}
			}
		}
		/// <summary>
		/// Fills the shared data object from the V2 auctionItem response. It returns false on an
		/// Error element or when retries run out, and true otherwise, even if the stream ends
		/// before Result.
		/// </summary>
		private bool GetAuctionItem() {
			string	tag = "";
			string	txt = "";
			int	i = 0;
			bool	rt  = true;
			bool	wcread = false;
			XmlReader	reader = null;
			// Restarts the retry count for this item's fetch on the shared webutl.
			webutl.InitRetry();
			while (true) {
				try {
					// XmlReader downloads the URL itself. This request carries only the appid,
					// with no OAuth header or cookies.
					reader = XmlReader.Create("http://auctions.yahooapis.jp/AuctionWebService/V2/auctionItem?appid=" + mainform.execYDN.appid + "&auctionID=" + data.AuctionID);
					while (!wcread) {
						reader.Read();
						switch (reader.NodeType) {
						case XmlNodeType.Element:	// 要素(タグ)
							switch (reader.LocalName) {
							case "Bank":
								data.Bank = "yes";
								tag = reader.LocalName;
								// The running index i restarts for each method list. tag records
								// which list a later Method or Comment belongs to.
								i = 0;
								break;
							case "Other":
								tag = reader.LocalName;
								i = 0;
								break;
							case "Condition":
								tag = reader.LocalName;
								break;
							case "Allowed":
								tag = reader.LocalName;
								break;
							case "Image1":
								data.Image1.width  = reader.GetAttribute("width");
								data.Image1.height = reader.GetAttribute("height");
								break;
							case "Image2":
								data.Image2.width  = reader.GetAttribute("width");
								data.Image2.height = reader.GetAttribute("height");
								break;
							case "Image3":
								data.Image3.width  = reader.GetAttribute("width");
								data.Image3.height = reader.GetAttribute("height");
								break;
							case "Shipping":
								tag = reader.LocalName;
								i = 0;
								break;
							case "Error":
								rt = false;
								wcread = true;
								break;
							}
							break;
						case XmlNodeType.Text:		// 要素の文字データ
							txt = reader.Value;
							break;
						case XmlNodeType.CDATA:		// <![CDATA[...]]> ブロック
							txt = reader.Value;
							break;
						case XmlNodeType.EndElement:	// 終端要素(タグ)
							NameValueCollection	smems;
							switch (reader.LocalName) {
							case "CategoryID":
								data.CategoryID = txt;
								break;
							case "CategoryPath":
								data.CategoryPath = txt;
								break;
							case "Initprice":
								// The decimal part is dropped, so "1500.00" becomes "1500".
								// SinglePrice and Reserved are handled the same way.
								data.Initprice = txt.Split('.')[0];
								break;
							case "Bidorbuy":
								data.Bidorbuy = txt.Split('.')[0];
								break;
							case "IsOffer":
								// Initprice is cleared only if it was read before IsOffer.
								if ((data.IsOffer = txt) == "true") {
									data.Initprice = "";
								}
								break;
							case "Quantity":
								data.Quantity = txt;
								break;
							case "StartTime":
								data.StartTime = txt;
								break;
							case "EndTime":
								data.EndTime = txt;
								break;
							case "Description":
								data.Description = txt;
								break;
							case "Location":
								// The first word of Location maps through the LocationCode options
								// to a code, and an unknown name leaves LocationCode unchanged. The
								// second word becomes City.
								string[]	pref = txt.Split(' ');
								if (pref.Length >= 1) {
									smems = mainform.optmems[(int)OptionType.LocationCode];
									string[] s = smems.GetValues(pref[0]);
									if (s != null) {
										data.LocationCode = s[0];
									}
									if (pref.Length >= 2) {
										data.City = pref[1].Trim();
									}
								}
								break;
							case "ChargeForShipping":
								// Any value other than "seller" is stored as "buyer", including an
								// empty one.
								if (txt != "seller")	txt = "buyer";
								data.ChargeForShipping = txt;
								break;
							case "ShipTime":
								// "after" becomes "payment", and every other value becomes
								// "close".
								data.ShipTime = (txt == "after") ? "payment" : "close";
								break;
							case "YBankIcon":
								data.YBankIcon = "yes";
								break;
							case "EasyPaymentIcon":
								data.EasyPaymentIcon = "1";
								break;
							case "Method":
								if (tag == "Bank") {
									data.BankMethod[i++] = txt;
								} else if (tag == "Other") {
									data.OtherMethod[i++] = txt;
								} else if (tag == "Shipping") {
									// A shipping entry whose Name is はこBOON is blanked and not
									// counted, so the next Name, SinglePrice and PriceURL
									// overwrite the same slot, and YpkOK is set.
									if (data.ShippingMethod[i].Name == "はこBOON") {
										data.ShippingMethod[i].Name        = "";
										data.ShippingMethod[i].SinglePrice = "";
										data.ShippingMethod[i].PriceURL = "";
										data.YpkOK = "1";
									} else {
										i++;
									}
								}
								break;
							case "CashRegistration":
								data.CashRegistration = "yes";
								break;
							case "CashOnDelivery":
								data.CashOnDelivery = "yes";
								break;
							case "Condition":
								data.Condition = txt;
								break;
							case "Comment":
								// A Comment belongs to Condition only if Condition was the last
								// tagged element. Otherwise it goes to AllowedComment.
								if (tag == "Condition") {
									data.ConditionComment = txt;
								} else {
									data.AllowedComment = txt;
								}
								break;
							case "Allowed":
								data.Allowed = txt == "true" ? "1" : "0";
								break;
							case "Image1":
								data.Image1.path = txt;
								break;
							case "Image2":
								data.Image2.path = txt;
								break;
							case "Image3":
								data.Image3.path = txt;
								break;
							case "IsBidderRestrictions":
								// "true" is stored as "0", and any other value as an empty string.
								data.IsBidderRestrictions = txt == "true" ? "0" : "";
								break;
							case "IsAutomaticExtension":
								data.IsAutomaticExtension = txt == "true" ? "yes" : "";
								break;
							case "IsEarlyClosing":
								data.IsEarlyClosing = txt == "true" ? "yes" : "";
								break;
							case "Reserved":
								data.Reserved = txt.Split('.')[0];
								break;
							case "Size":
								smems = mainform.optmems[(int)OptionType.Size];
								// Size and Weight map through their OptionType lists. Unknown
								// text leaves the field unchanged.
								if ((smems.GetValues(txt) != null)) {
									data.Size = smems.GetValues(txt)[0];
								}
								break;
							case "Weight":
								smems = mainform.optmems[(int)OptionType.Weight];
								if ((smems.GetValues(txt) != null)) {
									data.Weight = smems.GetValues(txt)[0];
								}
								break;
							case "Name":
								data.ShippingMethod[i].Name = txt;
								break;
							case "SinglePrice":
								data.ShippingMethod[i].SinglePrice = txt.Split('.')[0];
								break;
							case "PriceURL":
								data.ShippingMethod[i].PriceURL = txt;
								break;
							case "EscrowIcon":
								data.EscrowIcon = "1";
								break;
							case "BlindBusiness":
								// must becomes 1, possible becomes 2, anything else 0.
								txt = (txt == "must") ? "1" : ((txt == "possible") ? "2" : "0");
								data.BlindBusiness = txt;
								break;
							case "IsWorldwide":
								data.IsWorldwide = txt == "true" ? "1" : "";
								break;
							case "Result":
								wcread = true;
								break;
							}
							break;
						case XmlNodeType.None:	// 読み込みで返されない、もしくは実際のノードではないもの
							wcread = true;
							break;
						}
					}
					reader.Close();
					break;
				} catch (Exception e) {
					// A retry reopens the whole response. Fields already set stay until they are
					// overwritten by the new read.
					if (webutl.Retry(e.Message)) {
						if (reader != null) {
							reader.Close();
						}
						continue;
					} else {
						if (reader != null) {
							reader.Close();
						}
						rt = false;
					}
					break;
				}
			}
			return rt;
		}
		/// <summary>
		/// Fetches the closed-status page for this list and page, passes it with pginfo to
		/// SetItemUrl, then blocks until manualEvent is set. The Reset makes the next call wait
		/// again. Errors are rethrown with this method's signature added.
		/// </summary>
		private void PostPage(int hasWinner) {
			try {
				string	resstr	= webutl.GetPage("http://closeduser.auctions.yahoo.co.jp/jp/show/mystatus?alocale=0jp&select=closed&hasWinner=" + hasWinner.ToString() + "&apg=" + pginfo.page.ToString());
				setItemUrl(resstr, pginfo);
				manualEvent.WaitOne();
				manualEvent.Reset();
			} catch (Exception e) {
				StackTrace	tb = new StackTrace();
				throw new Exception(e.Message + "\n" + tb.GetFrame(0).GetMethod().ToString());
			}
		}
	}

	partial class SubmitItem {
		/// <summary>
		/// Unlike ClosedItem, these are field-like events, so each one is null until something
		/// subscribes.
		/// </summary>
		public event	CheckItemDataDelegate	CheckItemData;
		public event	GetItemDataDelegate	GetItemData;
		public event	GetFormElementDelegate	GetFormElement;
		public event	WaitSubmitDelegate	WaitSubmit;
		public event	ItemCompleteDelegate	ItemComplete;
		public event	ItemErrorDelegate	ItemError;
		public event	CompleteDelegate	Complete;
		public event	AdsOpenDelegate	AdsOpen;
		Form1	mainform;
		public	Thread	SubmitItemThread;
		public	ManualResetEvent	manualEvent;
		/// <summary>
		/// Shared with webutl in the constructor, the same way as in ClosedItem.
		/// </summary>
		public StopRequest stpreq = new StopRequest();
		public WebUtility webutl = new WebUtility();
		public	bool		busy;
		public	WaitCtrl	wtctsubmit;
		RowData				item = new RowData();
		FormElementParam	feparam = new FormElementParam();
		public	ClosingMode	closingmode;
		public	int	starthour;
		public	int	initendhour;
		public	bool	test;
		string[]	spath = new string[3];
		string[]	dpath = new string[3];
		List<UploadInfo>	upinfo = new List<UploadInfo>();
		/// <summary>
		/// Built once per instance from the creation time's tick count in hexadecimal after eight
		/// dashes.
		/// </summary>
		string	boundary = "--------" + DateTime.Now.Ticks.ToString("x");
		int	i;
		/// <summary>
		/// Volatile, so a flag written by another thread is read fresh by the submit thread.
		/// </summary>
		public	volatile InterruptType	interrupt;
		public	volatile bool	doccmp;
		public SubmitItem(
			Form1	value
		) {
			mainform = value;
			webutl.stpreq = stpreq;
		}
		/// <summary>
		/// Runs SubmitItemThreadMain on its own STA thread with the given parameter.
		/// </summary>
		public void Start(object parameter) {
			SubmitItemThread = new Thread(new ParameterizedThreadStart(SubmitItemThreadMain));
			SubmitItemThread.SetApartmentState(ApartmentState.STA);
			SubmitItemThread.Start(parameter);
		}
	}
}}
