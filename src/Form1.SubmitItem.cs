/*
 * Lists or re-edits items on the auctions.yahoo.co.jp site by scraping its HTML forms on a worker
 * thread. For each item the thread raises events to get data from the form. It fetches the submit
 * or edit page and captures that page's form fields into feparam. If there are local images, it
 * posts them as multipart data through the upload server. It then overwrites the fields from the
 * item data, posts a preview, and finally submits. Form parsing is handed off: GetFEParam calls
 * GetFormElement and blocks on manualEvent until something sets it and doccmp tells whether the
 * document finished. The item, feparam, upinfo and the path arrays are shared state reused for
 * every item, and ItemError's return value decides whether the whole run stops.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using System.Windows.Forms;
using System.Web;
using System.Drawing;
using System.Diagnostics;
using System.Net;
using System.IO;
using System.Threading;

namespace Resale
{
    public partial class Form1 : Form
    {
        #region submit item
        private partial class SubmitItem
        {
            #region delegate definition
            public delegate bool CheckItemDataDelegate();
            public delegate bool GetItemDataDelegate(RowData item);
            /// <summary>
            /// GetFEParam waits on manualEvent right after calling this, so whatever handles it
            /// must set that event, or the worker blocks forever.
            /// </summary>
            public delegate void GetFormElementDelegate(string text, FormElementParam feparam);
            public delegate void WaitSubmitDelegate();
            public delegate void ItemCompleteDelegate(int index);
            /// <summary>
            /// Returning true sets the error flag, which stops the run at the start of the next
            /// loop pass.
            /// </summary>
            public delegate bool ItemErrorDelegate(bool mode, int index, string header, string detail, string page);
            public delegate void CompleteDelegate(string msg);
            public delegate int AdsOpenDelegate();
            #endregion

            #region class definition
            /// <summary>
            /// Pairs a grid row index with the item data to be listed; the thread keeps one shared
            /// instance filled by GetItemData.
            /// </summary>
            public class RowData
            {
                public int RowIndex;
                public ItemData data;
            }
            /// <summary>
            /// One instance is reused for every lookup. GetFEParam clears elem before each attempt,
            /// so fields from the previous page are lost. elem keeps the order fields were added,
            /// and SetData and MultipartSetData emit them in that order.
            /// </summary>
            public class FormElementParam
            {
                public string key;                  //探すタグ
                public string tag;                  //キーが含まれるタグ
                public NameValueCollection elem;    //フォームの設定エレメント
                public bool result;                 //検索結果

                public FormElementParam()
                {
                    this.elem = new NameValueCollection();
                }
            }
            #endregion

            /// <summary>
            /// The parameter must be a bool. It is only passed on to ItemError, which uses it to
            /// decide how errors are handled.
            /// </summary>
            private void SubmitItemThreadMain(object parameter)
            {
                bool mode = (bool)parameter;

                //待機イベントオブジェクトを作る
                this.manualEvent = new ManualResetEvent(false);

                // Frame 0 is this method, so its signature is appended to messages from the outer
                // catch.
                StackTrace stackTrace = new StackTrace();
                string sFunctionName = stackTrace.GetFrame(0).GetMethod().ToString();

                // Step names indexed by nheader, which advances as steps pass so errors name the
                // failing step. For example, an exception while posting the preview happens with
                // nheader at 2 and reports sheader[2].
                string[] sheader = { "商品・取得", "画像アップロード", "商品・データ送信", "確認・取得", "確認・データ送信", "出品完了" };
                int nheader = 0;
                bool error = false;

                // Set to Go at the start so the wait loop below only blocks if the state is later
                // changed to Wait.
                wtctsubmit.state = WaitCtrl.StateType.Go;

                while (true)
                {
                    try
                    {
                        // Set by an ItemError that returned true during the previous item, so that
                        // item's error ends the run here.
                        if (error)
                        {
                            this.Complete("停止しました。");
                            break;
                        }

                        if (!this.CheckItemData())
                        {
                            this.Complete("完了しました。");
                            break;
                        }

                        // Busy-waits while paused. A stop request during the pause completes the
                        // run and returns.
                        while (wtctsubmit.state == WaitCtrl.StateType.Wait)        //中断要求があれば待機(or終了)
                        {
                            if (stpreq.stop)
                            {
                                this.Complete("停止しました。");
                                return;
                            }
                        }

                        // Asks the form to supply the next item. GetItemData then fills the shared
                        // item, and false means nothing is left.
                        this.WaitSubmit();          //商品データ提供要求イベント

                        if (!this.GetItemData(item))
                        {
                            this.Complete("完了しました。");
                            break;
                        }

                        // Step counter and upload list restart for each item.
                        nheader = 0;
                        upinfo.Clear();

                        // Requested image locations, one per slot. An empty string means the slot
                        // has no image.
                        spath[0] = item.data.Image1.path;
                        spath[1] = item.data.Image2.path;
                        spath[2] = item.data.Image3.path;

                        // A new item starts from the blank submit form for its category.
                        if (item.data.state == (int)ItemData.StateType.New)
                        {
                            //商品 取得
                            string text = webutl.GetPage("http://auctions.yahoo.co.jp/jp/show/submit?category=" + item.data.CategoryID + "&cc=jp");
                            string s;

                            // GetFEParam returns an empty string on success, otherwise a message.
                            // The continue moves on to the next item whether or not ItemError
                            // asked to stop.
                            if ((s = GetFEParam("確認画面へ", text)) != "")
                            {
                                if (ItemError(mode, item.RowIndex, sheader[nheader] + "失敗", s, text))
                                {
                                    error = true;
                                }
                                continue;
                            }
                            // The auction server host becomes the item URL, which later supplies
                            // the preview host. A missing field makes GetValues return null and
                            // the indexing throw, which the outer catch reports.
                            item.data.ItemUrl = "http://" + feparam.elem.GetValues("auction_server")[0];

                            // New items upload every image in slot order as files, using the URI's
                            // local path. The first empty slot ends the list.
                            for (i = 0; i < spath.Length; i++)
                            {
                                if (spath[i] == "") break;
                                Uri uri = new Uri(spath[i]);
                                upinfo.Add(new UploadInfo(i + 1, uri.LocalPath));
                            }
                        }
                        else
                        {
                            //商品 取得
                            string text = webutl.GetPage(item.data.ItemUrl);
                            string s;

                            if ((s = GetFEParam("確認画面へ", text)) != "")
                            {
                                if (ItemError(mode, item.RowIndex, sheader[nheader] + "失敗", s, text))
                                {
                                    error = true;
                                }
                                continue;
                            }

                            // Image locations the server form currently holds for slots 1 to 3.
                            dpath[0] = feparam.elem.GetValues("ImageFullPath1")[0];
                            dpath[1] = feparam.elem.GetValues("ImageFullPath2")[0];
                            dpath[2] = feparam.elem.GetValues("ImageFullPath3")[0];

                            // Local files are queued for upload. A remote image is located among
                            // the server slots and swapped into slot i. For example, spath[0]
                            // equal to dpath[2] swaps dpath[0] with dpath[2] and the Image1 field
                            // group with Image3.
                            for (i = 0; i < 3; i++)
                            {
                                if (spath[i] == "") continue;
                                Uri uri = new Uri(spath[i]);
                                if (uri.Scheme == "file")
                                {
                                    upinfo.Add(new UploadInfo(i + 1, uri.LocalPath));
                                    continue;
                                }
                                for (int ii = 0; ii < 3; ii++)
                                {
                                    if (spath[i] != dpath[ii]) continue;
                                    if (i == ii) break;
                                    SwapPath(dpath, i, ii);
                                    SwapImageElement(feparam.elem, (i + 1).ToString(), (ii + 1).ToString());
                                    break;
                                }
                            }
                            // Slots the item leaves empty are cleared on the form.
                            for (i = 0; i < 3; i++)
                            {
                                if (spath[i] != "") continue;
                                ResetImageElement(feparam.elem, (i + 1).ToString());
                            }
                            // Slots about to receive an upload are cleared as well, so old server
                            // values do not remain.
                            for (i = 0; i < upinfo.Count; i++)
                            {
                                ResetImageElement(feparam.elem, upinfo[i].no.ToString());
                            }
                        }
                        nheader++;

                        // The upload round trip runs only when at least one image was queued.
                        if (upinfo.Count > 0)
                        {
                            //画像 アップロード
                            string query = SetData(feparam.elem);
                            string server = "http://" + feparam.elem.GetValues("uploadserver")[0] + "/f/imgup/";
                            string text = webutl.PostData(server, query);
                            MemoryStream mem;
                            string s;

                            try
                            {
                                // Builds the multipart body. It throws when a file is missing or
                                // the upload page lacks its form, and the error is reported under
                                // the upload step.
                                mem = SetUploadImages(text, upinfo);
                            }
                            catch (Exception ex)
                            {
                                if (ItemError(mode, item.RowIndex, sheader[nheader] + "失敗", ex.Message, ""))
                                {
                                    error = true;
                                }
                                continue;
                            }

                            // The upload result must contain the "終了して戻る" form, whose fields are
                            // used to go back.
                            text = MultipartPostData(server + "index", mem);
                            if ((s = GetFEParam("終了して戻る", text)) != "")
                            {
                                if (ItemError(mode, item.RowIndex, sheader[nheader] + "失敗", s, text))
                                {
                                    error = true;
                                }
                                continue;
                            }

                            //折り返し
                            query = SetData(feparam.elem);
                            text = webutl.PostData(server + "back", query);
                            if ((s = GetFEParam("商品情報入力に戻る", text)) != "")
                            {
                                if (ItemError(mode, item.RowIndex, sheader[nheader] + "失敗", s, text))
                                {
                                    error = true;
                                }
                                continue;
                            }

                            //商品 送信
                            query = SetData(feparam.elem);
                            server = "http://" + feparam.elem.GetValues("auction_server")[0] + "/show/submit";
                            text = webutl.PostData(server, query);
                            if ((s = GetFEParam("確認画面へ", text)) != "")
                            {
                                if (ItemError(mode, item.RowIndex, sheader[nheader] + "失敗", s, text))
                                {
                                    error = true;
                                }
                                continue;
                            }
                        }
                        nheader++;

                        //設定値
                        feparam.elem.Set("category", item.data.CategoryID);
                        feparam.elem.Set("Title", item.data.Title);
                        feparam.elem.Set("Description", item.data.Description);
                        feparam.elem.Set("StartPrice", item.data.Initprice);
                        feparam.elem.Set("BidOrBuyPrice", item.data.Bidorbuy);
                        // A start price means auction mode. Otherwise the buy-now price becomes
                        // the start price and IsOffer chooses the mode. For example, an empty
                        // Initprice with IsOffer "true" gives StartPrice = Bidorbuy, Offer "1" and
                        // salesmode "offer".
                        if (item.data.Initprice != "")
                        {
                            feparam.elem.Set("Offer", "");
                            feparam.elem.Set("salesmode", "auction");
                        }
                        else
                        {
                            feparam.elem.Set("StartPrice", item.data.Bidorbuy);
                            feparam.elem.Set("Offer", item.data.IsOffer == "true" ? "1" : "0");
                            feparam.elem.Set("salesmode", item.data.IsOffer == "true" ? "offer" : "bidnow");
                        }
                        feparam.elem.Set("Quantity", item.data.Quantity);
                        // GetDuration turns the closing day and hour into the day count the form
                        // expects.
                        feparam.elem.Set("Duration", GetDuration(item.data.ClosingDate, item.data.ClosingTime));
                        feparam.elem.Set("ClosingDate", item.data.ClosingDate);
                        feparam.elem.Set("ClosingTime", item.data.ClosingTime);
                        feparam.elem.Set("loc_cd", item.data.LocationCode);
                        feparam.elem.Set("city", item.data.City);
                        feparam.elem.Set("shipping", item.data.ChargeForShipping);
                        feparam.elem.Set("shiptime", item.data.ShipTime);
                        feparam.elem.Set("aspj14", item.data.YBankIcon);
                        feparam.elem.Set("ypmOK", item.data.EasyPaymentIcon);
                        feparam.elem.Set("aspj1", item.data.Bank);
                        // Bank method fields are numbered from 1 in array order.
                        for (i = 0; i < item.data.BankMethod.Length; i++)
                        {
                            feparam.elem.Set("bkname" + (i + 1).ToString(), item.data.BankMethod[i]);
                        }
                        feparam.elem.Set("aspj3", item.data.CashRegistration);
                        feparam.elem.Set("aspj4", item.data.CashOnDelivery);
                        for (i = 0; i < item.data.OtherMethod.Length; i++)
                        {
                            feparam.elem.Set("paymethod" + (i + 1).ToString(), item.data.OtherMethod[i]);
                        }
                        feparam.elem.Set("istatus", item.data.Condition);
                        feparam.elem.Set("istatus_comment", item.data.ConditionComment);
                        feparam.elem.Set("retpolicy", item.data.Allowed);
                        feparam.elem.Set("retpolicy_comment", item.data.AllowedComment);
                        feparam.elem.Set("image_comment1", item.data.Image1.comment);
                        feparam.elem.Set("image_comment2", item.data.Image2.comment);
                        feparam.elem.Set("image_comment3", item.data.Image3.comment);
                        feparam.elem.Set("minBidRating", item.data.IsBidderRestrictions);
                        feparam.elem.Set("AutoExtension", item.data.IsAutomaticExtension);
                        feparam.elem.Set("CloseEarly", item.data.IsEarlyClosing);
                        feparam.elem.Set("numResubmit", item.data.Resubmit);
                        feparam.elem.Set("ReservePrice", item.data.Reserved);
                        feparam.elem.Set("starclub", item.data.StarClub);
                        feparam.elem.Set("featuredAmount", item.data.FeaturedAmount);
                        feparam.elem.Set("showCase1", item.data.ShowCase1);
                        feparam.elem.Set("boldSelected", item.data.BoldSelected);
                        feparam.elem.Set("highlightlistingSelected", item.data.HighlightListingSelected);
                        feparam.elem.Set("giftSelected", item.data.GiftSelected);
                        feparam.elem.Set("wrappingSelected", item.data.WrappingSelected);
                        feparam.elem.Set("itemsize", item.data.Size);
                        feparam.elem.Set("itemweight", item.data.Weight);
                        feparam.elem.Set("ypkOK", item.data.YpkOK);
                        // Each shipping method fills a numbered name, fee and rate-link field.
                        for (i = 0; i < item.data.ShippingMethod.Length; i++)
                        {
                            string s = (i + 1).ToString();
                            feparam.elem.Set("shipname" + s, item.data.ShippingMethod[i].Name);
                            feparam.elem.Set("shipfee" + s, item.data.ShippingMethod[i].SinglePrice);
                            feparam.elem.Set("shipratelink" + s, item.data.ShippingMethod[i].PriceURL);
                        }
                        feparam.elem.Set("safetydelivery", item.data.EscrowIcon);
                        feparam.elem.Set("sd_size", item.data.SafetyDeliverySize);
                        feparam.elem.Set("sd_weight", item.data.SafetyDeliveryWeight);
                        feparam.elem.Set("sd_anonymous", item.data.BlindBusiness);
                        feparam.elem.Set("intlOK", item.data.IsWorldwide);
                        {
                            //it change % ' " & that attach \ when submit
                            string s = feparam.elem.GetValues("Description")[0];
                            // The % sign is replaced first so the escapes added after it are not
                            // encoded again. For example, 50% "off" becomes 50%25 %22off%22.
                            // SetData later URL-encodes the whole value again.
                            s = s.Replace("%", "%25").Replace("\"", "%22").Replace("'", "%27").Replace("&", "%26");
                            // The escaped text goes to the plain or rich-text description field
                            // depending on the form's submit_description value.
                            if (feparam.elem.GetValues("submit_description")[0] == "text")
                            {
                                feparam.elem.Set("Description_plain", s);
                            }
                            else
                            {
                                feparam.elem.Set("Description_rte", s);
                            }
                        }
                        feparam.elem.Set("submitTipsDisp", "1");

                        // Image comments are removed for slots with no image. Each Image field
                        // must exist, or the indexing throws.
                        if (feparam.elem.GetValues("Image1")[0] == "")
                            feparam.elem.Remove("image_comment1");

                        if (feparam.elem.GetValues("Image2")[0] == "")
                            feparam.elem.Remove("image_comment2");

                        if (feparam.elem.GetValues("Image3")[0] == "")
                            feparam.elem.Remove("image_comment3");

                        {   //調整エレメントチェック
                            string[] key = feparam.elem.AllKeys;
                            bool hasSafetyDelivery = false;
                            for (int ii = 0; ii < key.Length; ii++)
                            {
                                if (key[ii] != "safetydelivery") continue;
                                hasSafetyDelivery = true;
                                break;
                            }
                            if (!hasSafetyDelivery)
                            {
                                feparam.elem.Remove("sd_anonymous");
                                feparam.elem.Remove("sd_size");
                                feparam.elem.Remove("sd_weight");
                            }
                        }

                        //プレビュー
                        string query2 = SetData(feparam.elem);

                        Uri longuri = new Uri(item.data.ItemUrl);
                        string server2 = longuri.GetLeftPart(UriPartial.Authority);

                        // Posts the preview. nheader then moves to 3 for the confirmation page
                        // check.
                        string previewPage = webutl.PostData(server2 + "/jp/show/preview", query2);
                        nheader++;
                        {
                            string s;

                            // The preview must contain the agreement-and-submit form; its fields
                            // replace feparam for the final post.
                            if ((s = GetFEParam("利用規約とガイドラインに同意して出品する", previewPage)) != "")
                            {
                                if (ItemError(mode, item.RowIndex, sheader[nheader] + "失敗", s, previewPage))
                                {
                                    error = true;
                                }
                                continue;
                            }
                        }
                        // nheader moves to 4, so a missing submit URL is reported under that step.
                        nheader++;

                        //submit
                        if (test == false)
                        {
                            query2 = SetData(feparam.elem);

                            if (item.data.state == (int)ItemData.StateType.New)
                            {
                                // New items take the submit URL from the tag of the form element
                                // found on the preview page.
                                string sbt = GetSubmitUrl(feparam.tag);
                                if (sbt == "")
                                {
                                    if (ItemError(mode, item.RowIndex, sheader[nheader] + "失敗", "出品URLが見つかりません", previewPage))
                                    {
                                        error = true;
                                    }
                                    continue;
                                }
                                server2 = sbt;
                            }
                            else
                            {
                                // Edits replace every "page" in the scheme and host text with
                                // "edit". For example, a host starting page2. becomes edit2., and
                                // /jp/config/submit is appended.
                                server2 = server2.Replace("page", "edit") + "/jp/config/submit";
                            }

                            string resultPage = webutl.PostData(server2, query2);
                            nheader++;

                            // Success is judged only by the completion text appearing in the
                            // result page.
                            if (resultPage.IndexOf("出品：完了") >= 0)
                            {
                                ItemComplete(item.RowIndex);
                            }
                            else
                            {
                                if (ItemError(mode, item.RowIndex, sheader[nheader] + "失敗", "キーワードが見つかりません (出品：完了)", resultPage))
                                {
                                    error = true;
                                }
                            }
                        }
                        else
                        {
                            ItemComplete(item.RowIndex);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception in the item steps lands here, reported under the step
                        // nheader had reached when it was thrown.
                        if (ItemError(mode, item.RowIndex, sheader[nheader] + "失敗", ex.Message + "\n" + sFunctionName, ""))
                        {
                            error = true;
                        }
                    }

                    // A stop request is checked after every item, including failed ones.
                    if (stpreq.stop)
                    {
                        this.Complete("停止しました。");
                        return;
                    }

                    // Ads requests are served between items and then reset to NA.
                    if (interrupt == InterruptType.Ads)
                    {
                        this.AdsOpen();
                        interrupt = InterruptType.NA;
                    }
                }
            }

            //出品URLを取る
            private string GetSubmitUrl(string str)
            {
                int sub = str.IndexOf("/jp/config/submit");
                if (sub >= 0)
                {
                    int start = str.LastIndexOf("http", sub);
                    if (start >= 0)
                    {
                        sub += 17;
                        return str.Substring(start, sub - start);
                    }
                }
                return "";
            }

            /// <summary>
            /// Both arguments must parse as integers, or int.Parse throws. The result is
            /// ClosingDate adjusted by the current hour. When closing and current hour are at most
            /// 12 apart, the result equals ClosingDate. Otherwise it is one day more when the
            /// closing hour is later and one day less when it is earlier. Traced examples: at hour
            /// 10, closing 23, date 3 gives d = -13 and 4; at hour 22, closing 5, date 3 gives d =
            /// 17 and 2.
            /// </summary>
            private string GetDuration(string ClosingDate, string ClosingTime)
            {
                int closingdate = int.Parse(ClosingDate);
                int closingtime = int.Parse(ClosingTime);
                int nowtime = DateTime.Now.Hour;
                int d = nowtime - closingtime;
                int h;
                if (Math.Abs(d) <= 12)
                {
                    h = Math.Abs(d) * 3600 * ((d < 0) ? 1 : -1);
                }
                else
                {
                    h = (24 - Math.Abs(d)) * 3600 * ((d < 0) ? -1 : 1);
                }
                h = (closingdate * 60 * 60 * 24 + (closingtime - nowtime) * 60 * 60 - h) / 24 / 60 / 60;
                return h.ToString();
            }

            //contentにあるscriptはskip

            //form 要素取得
            private string GetFEParam(string key, string text)
            {
                // Script blocks are removed first so their contents cannot be matched as form
                // elements.
                text = PurgeScript(text);

                // Each attempt reloads the key, clears the previous fields, asks for parsing and
                // waits. The event is reset so the next attempt waits again.
                for (int i = 0; ; i++)
                {
                    feparam.key = key;
                    feparam.elem.Clear();
                    GetFormElement(text, feparam);
                    manualEvent.WaitOne();                          //シグナルが送られるまでずっと待つ
                    manualEvent.Reset();                            //シグナルをリセットする

                    // doccmp marks a completed parse: an empty string means the key was found,
                    // otherwise a not-found message naming the key.
                    if (this.doccmp)
                    {
                        if (feparam.result) return "";
                        return "キーワードが見つかりません (" + key + ")";
                    }

                    // Incomplete parses are retried until the configured maximum number of
                    // attempts. A maximum of 1 or less gives a single attempt.
                    if (i + 1 >= mainform.setting.Retry.maximum)
                    {
                        return "読み込み完了タイムアウト";
                    }
                }
            }

            //<script></script>間を除く
            private string PurgeScript(string text)
            {
                // Searches a lowercased copy so tags match in any case, while copying from the
                // original text. For example, a<SCRIPT>x</script>b becomes ab.
                string lt = text.ToLower();
                string str = "";
                int sub = 0;

                for (int n; (n = lt.IndexOf("<script", sub)) >= 0; )
                {
                    if (n > sub)
                    {
                        str += text.Substring(sub, n - sub);
                    }
                    // A script that is never closed runs to the end of the text.
                    sub = lt.IndexOf("</script>", n);
                    // 9 is the length of "</script>", so copying resumes just after the closing
                    // tag.
                    sub = (sub < 0) ? lt.Length : sub + 9;
                }

                if (sub < text.Length)
                {
                    str += text.Substring(sub);
                }

                return str;
            }

            #region set param
            //POST時のデータ作成
            private string SetData(NameValueCollection elem)
            {
                // Only the first value of each key is sent, URL-encoded as EUC-JP; keys are
                // written as they are. For example, a=1 and b="x y" give a=1&b=x+y.
                Encoding enc = Encoding.GetEncoding("EUC-JP");

                string str = "";
                for (int n = 0; n < elem.Count; n++)
                {
                    if (n > 0) str += "&";

                    string key = elem.GetKey(n);
                    string val = elem.GetValues(n)[0];

                    val = HttpUtility.UrlEncode(val, enc);

                    str = str + key + "=" + val;
                }
                return str;
            }

            private void SwapPath(string[] path, int dix, int six)
            {
                string tmp = path[six];
                path[six] = path[dix];
                path[dix] = tmp;
            }

            private void SwapImageElement(NameValueCollection elem, string sn, string dn)
            {
                SwapElement(elem, "Image" + sn, "Image" + dn);
                SwapElement(elem, "ImageViewServer" + sn, "ImageViewServer" + dn);
                SwapElement(elem, "ImageWidth" + sn, "ImageWidth" + dn);
                SwapElement(elem, "ImageHeight" + sn, "ImageHeight" + dn);
                SwapElement(elem, "ImageFullPath" + sn, "ImageFullPath" + dn);
            }

            /// <summary>
            /// Clears one image slot's six fields; width and height become "0" rather than empty.
            /// </summary>
            private void ResetImageElement(NameValueCollection elem, string no)
            {
                elem.Set("Image" + no, "");
                elem.Set("ImageViewServer" + no, "");
                elem.Set("ImageWidth" + no, "0");
                elem.Set("ImageHeight" + no, "0");
                elem.Set("ImageFullPath" + no, "");
                elem.Set("Image" + no + "Uploaded", "");
            }

            /// <summary>
            /// Both keys must exist, since GetValues returns null for a missing key and the
            /// indexing would throw.
            /// </summary>
            private void SwapElement(NameValueCollection elem, string sname, string dname)
            {
                string str = elem.GetValues(sname)[0];
                elem.Set(sname, elem.GetValues(dname)[0]);
                elem.Set(dname, str);
            }

            /// <summary>
            /// One queued upload: the form slot number (1 to 3) and the local file path.
            /// </summary>
            private class UploadInfo
            {
                public int no;
                public string path;
                public UploadInfo(int value1, string value2)
                {
                    this.no = value1;
                    this.path = value2;
                }
            }
            /// <summary>
            /// The file parts are written first, then the upload page's form fields, then the
            /// closing boundary. A missing file or a page without the "確認する" form throws, with the
            /// message used as the step error.
            /// </summary>
            private MemoryStream SetUploadImages(string text, List<UploadInfo> list)
            {
                MemoryStream mem = new MemoryStream();
                Encoding enc = System.Text.Encoding.GetEncoding("EUC-JP");

                for (int n = 0; n < list.Count; n++)
                {
                    if (WriteFile(mem, enc,
                        "ImageFile" + list[n].no.ToString(),
                        list[n].path) == false)
                    {
                        throw new Exception("画像" + list[n].no.ToString() + "がありません");
                    }
                }

                string str;
                if ((str = GetFEParam("確認する", text)) != "")
                {
                    throw new Exception(str);
                }

                string query = MultipartSetData(feparam.elem);

                query += GetBoundary() + "--\r\n";
                WriteString(mem, enc, query);
                return mem;
            }

            /// <summary>
            /// Retries under webutl's retry policy, rewriting the whole body on each attempt. A
            /// fresh cookie container is seeded from the form's cookies for this URL, and response
            /// cookies are copied back.
            /// </summary>
            private string MultipartPostData(string url, MemoryStream mem)
            {
                webutl.InitRetry();
                for (;;)
                {
                    try
                    {
                        HttpWebRequest htr = WebRequest.Create(url) as HttpWebRequest;
                        // The header carries the bare boundary, while body lines use it with the
                        // "--" prefix from GetBoundary.
                        htr.ContentType = "multipart/form-data; boundary=" + boundary;
                        htr.Method = "POST";
                        htr.ContentLength = mem.Length;
                        htr.CookieContainer = new CookieContainer();
                        htr.CookieContainer.Add(mainform.Cookies.GetCookies(htr.RequestUri));

                        using (Stream rs = htr.GetRequestStream())
                            mem.WriteTo(rs);

                        HttpWebResponse res = htr.GetResponse() as HttpWebResponse;
                        mainform.Cookies.Add(htr.CookieContainer.GetCookies(htr.RequestUri));

                        Stream st = res.GetResponseStream();
                        StreamReader sr = new StreamReader(st, Encoding.GetEncoding("EUC-JP"));
                        string text = sr.ReadToEnd();
                        mem.Close();
                        st.Close();
                        sr.Close();
                        res.Close();
                        return text;
                    }
                    catch (Exception ex)
                    {
                        // When no retry is left, the error is rethrown with this method's
                        // signature appended.
                        if (webutl.Retry(ex.Message) == false)
                        {
                            StackTrace stackTrace = new StackTrace();
                            string sFunctionName = stackTrace.GetFrame(0).GetMethod().ToString();
                            throw new Exception(ex.Message + "\n場所 " + sFunctionName);
                        }
                    }
                }
            }

            //multipart用データ作成
            private string MultipartSetData(NameValueCollection elem)
            {
                // Each field becomes a part made of a boundary line, a disposition line, a blank
                // line and the raw value. The closing boundary is left to the caller.
                string str = "";
                for (int n = 0; n < elem.Count; n++)
                {
                    string key = elem.GetKey(n);
                    string val = elem.GetValues(n)[0];

                    str += GetBoundary() + "\r\n" +
                    "Content-Disposition: form-data; name=\"" + key + "\"\r\n\r\n" +
                    val + "\r\n";
                }
                return str;
            }

            /// <summary>
            /// Returns false when the file does not exist. Otherwise it writes one file part: the
            /// header, the raw bytes and a trailing CRLF.
            /// </summary>
            private bool WriteFile(MemoryStream mem, Encoding enc, string name, string path)
            {
                FileInfo file = new FileInfo(path);

                if (file.Exists == false)
                {
                    return false;
                }

                // Any extension other than .gif and .png is sent as pjpeg.
                string ext = file.Extension.ToLower();
                // The image content type is chosen from the extension, compared in lowercase.
                string type = (ext == ".gif") ? "gif" : (ext == ".png") ? "png" : "pjpeg";

                WriteString(mem, enc,
                    GetBoundary() + "\r\n" +
                    "Content-Disposition: form-data; name=\""
                    + name + "\"; filename=\""
                    + file.Name + "\"\r\n" +
                    "Content-Type: image/" + type + "\r\n\r\n");

                // The whole file is read, and FileInfo's length gives the byte count.
                mem.Write(System.IO.File.ReadAllBytes(path), 0, (int)file.Length);

                WriteString(mem, enc, "\r\n");
                return true;
            }

            private string GetBoundary()
            {
                // Multipart delimiter lines are "--" plus the boundary; the final one also ends
                // with "--".
                return "--" + boundary;
            }

            private void WriteString(MemoryStream mem, Encoding enc, string str)
            {
                // Strings in the body are encoded with the given encoding, which is EUC-JP at
                // every call shown.
                mem.Write(enc.GetBytes(str), 0, enc.GetByteCount(str));
            }
            #endregion
        }
        #endregion
    }
}
