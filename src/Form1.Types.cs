/*
 * Holds the listing data that the listing dialog fills in, together with the helper types the main
 * form uses around it. The per-item record can be written to and read back from a file stream
 * field by field through a BinaryFormatter, and it can be copied either whole or input-only. The
 * other types cover a countdown wait driven by a Windows Forms timer that other threads poll
 * through a volatile state, a stop flag, classification of OAuth errors from WebException messages
 * and headers, a command-line run log written as HTML, fetching ad HTML with one marked span
 * removed, and a background STA thread that downloads up to three images per row and reports back
 * through events. ItemData's Serialize and Deserialize must keep exactly the same field order.
 * WaitCtrl, StopRequest and the InterruptType fields are the shared state through which worker
 * threads and the UI coordinate.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Net;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;
using System.Threading;

namespace Resale
{
    public partial class Form1 : Form
    {
        //出品ダイアログで設定されるデータ
        public partial class ItemData
        {
            //入力項目
            public string AuctionID = "";          //オークションID     
            /// <summary>
            /// Every field is a string, including prices, quantity, times and yes/no options, so
            /// values are kept exactly as entered and this class never parses numbers. All of them
            /// start as empty strings rather than null.
            /// </summary>
            public string Title = "";              //商品名  
            public string CategoryID = "";         //カテゴリー(ID)  
            public string CategoryPath = "";       //(全パス名)  
            public string Initprice = "";          //開始価格  
            public string Bidorbuy = "";           //即決価格  
            public string IsOffer = "";            //値下げONOFF    
            public string Quantity = "";           //個数  
            public string StartTime = "";          //開始時刻
            public string EndTime = "";            //終了時刻
            public string Duration = "";           //期間 
            public string Description = "";        //商品説明  
            public string LocationCode = "";       //都道府県  
            public string City = "";               //(市区町村) 
            //支払い方法　
            public string ChargeForShipping = "";  //送料負担    
            public string ShipTime = "";           //発送時期
            public string YBankIcon = "";          //Yahooかんたん決済
            public string EasyPaymentIcon = "";    //払込み有り無し
            public string Bank = "";               //銀行振り込み有り無し
            /// <summary>
            /// Fixed at ten slots. The constructor fills every slot with an empty string, and
            /// Serialize, Deserialize and Copy all walk the full length, so the stored record
            /// layout depends on this size staying ten.
            /// </summary>
            public string[] BankMethod = new string[10];   //(銀行名称)
            public string CashRegistration = "";           //現金書留有り無し
            public string CashOnDelivery = "";             //代金引換有り無し
            /// <summary>
            /// Same fixed size of ten as BankMethod, with the same reliance in Serialize,
            /// Deserialize and Copy.
            /// </summary>
            public string[] OtherMethod = new string[10];  //(その他支払方法)
            //商品情報
            public string Condition = "";         //状態("New","Used","CarItem")
            public string ConditionComment = "";  //(状態コメント)
            public string Allowed = "";           //返品("OK","Not","")
            public string AllowedComment = "";    //(返品有り無しのコメント)
            /// <summary>
            /// Each image is a separate ImageData instance owned by this item. Copy overwrites its
            /// fields in place instead of sharing the other item's instance.
            /// </summary>
            public ImageData Image1 = new ImageData();            //画像情報クラスの取得
            public ImageData Image2 = new ImageData();
            public ImageData Image3 = new ImageData();
            //オプションサービス
            public string IsBidderRestrictions = "";    //海外取引(IsBidderRestriction)
            public string IsAutomaticExtension = "";    //自動延長(IsAutomaticExtension)
            public string IsEarlyClosing = "";          //早期終了(IsEarlyClosing)
            public string Resubmit = "";                //Resubmit選択有り無し   
            public string Reserved = "";                //入札者選別
            //プレミアムオプション
            public string StarClub = "";            //スタークラブ(1or2)
            //オプション広告
            public string FeaturedAmount = "";      //注目コース(

            public string ShowCase1 = "";
            public string BoldSelected = "";        //太字コース(1or2)
            public string HighlightListingSelected = ""; //ハイライトコース(1or2)
            public string GiftSelected = "";        //ギフトマークコース(1or2)
            public string WrappingSelected = "";    //ギフト包装オプション(1or2)     
            //商品の大きさと重さ
            public string Size = "";                //サイズ
            public string Weight = "";              //重さ    
            public string YpkOK = "";               //ネコポス対応可能品
            //送料情報
            public ShipBlock[] ShippingMethod = new ShipBlock[10];      //（配送方法ブロック）
            //あんしん取引情報
            public string EscrowIcon = "";          //あんしん取引   
            public string SafetyDeliverySize = "";  //あんしん梱包多少指示
            public string SafetyDeliveryWeight = "";
            public string BlindBusiness = "";
            //全世界出品情報
            public string IsWorldwide = "";         //全世界出品
            //出品ステータス情報
            public string ItemUrl = "";            //アイテムURL 
            public string ClosingDate = "";        //終了日時(年/月/日)
            public string ClosingTime = "";        //終了日時(時/分) 
            /// <summary>
            /// Path, size and comment of one image, all stored as strings. The three methods below
            /// must handle the four fields in the same order.
            /// </summary>
            public class ImageData
            {
                public string path = "";       //画像PATH
                public string width = "";      //画像の横幅
                public string height = "";     //画像の高さ
                public string comment = "";    //画像のコメント

                /// <summary>
                /// Writes the four fields as four consecutive formatter records. Deserialize reads
                /// them back by position, so reordering either method misaligns everything stored
                /// after it in the same stream.
                /// </summary>
                public void Serialize(FileStream fs, BinaryFormatter formatter)
                {
                    formatter.Serialize(fs, path);
                    formatter.Serialize(fs, width);
                    formatter.Serialize(fs, height);
                    formatter.Serialize(fs, comment);
                }
                /// <summary>
                /// Each cast expects the next record in the stream to be a string. A stream written
                /// with a different layout throws here.
                /// </summary>
                public void Deserialize(FileStream fs, BinaryFormatter formatter)
                {
                    path = (string)formatter.Deserialize(fs);
                    width = (string)formatter.Deserialize(fs);
                    height = (string)formatter.Deserialize(fs);
                    comment = (string)formatter.Deserialize(fs);
                }
                /// <summary>
                /// Copies field by field, so this instance stays a separate object from value. A
                /// null value throws.
                /// </summary>
                public void Copy(ImageData value)
                {
                    path = value.path;
                    width = value.width;
                    height = value.height;
                    comment = value.comment;
                }
            }
            /// <summary>
            /// One shipping method entry: its name, its price and a URL, all stored as strings.
            /// </summary>
            public class ShipBlock
            {
                public string Name = "";      //配送方法名
                public string SinglePrice=""; //配送料金
                public string PriceURL="";    //配送料金決定方法へのURL

                /// <summary>
                /// Three records in a fixed order, matched position for position by Deserialize
                /// below.
                /// </summary>
                public void Serialize(FileStream fs, BinaryFormatter formatter)
                {
                    formatter.Serialize(fs, Name);
                    formatter.Serialize(fs, SinglePrice);
                    formatter.Serialize(fs, PriceURL);
                }
                public void Deserialize(FileStream fs, BinaryFormatter formatter)
                {
                    Name = (string)formatter.Deserialize(fs);
                    SinglePrice = (string)formatter.Deserialize(fs);
                    PriceURL = (string)formatter.Deserialize(fs);
                }
                public void Copy(ShipBlock value)
                {
                    Name = value.Name;
                    SinglePrice = value.SinglePrice;
                    PriceURL = value.PriceURL;
                }

            }


            /// <summary>
            /// All copies every field of the source. Input skips page, AuctionID, StartTime,
            /// EndTime, ItemUrl, ClosingDate and ClosingTime, and keeps this item's own values for
            /// them.
            /// </summary>
            public enum CopyMode
            {
                All,
                Input,
            }
            public enum StateType
            {
                New,        //新規
                Template,   //テンプレート
                Unsold,     //売れ残り
            }
            /// <summary>
            /// Fills the fixed-size arrays so no element is null: the strings become empty and each
            /// shipping slot gets its own ShipBlock. The per-element Serialize, Deserialize and
            /// Copy calls depend on this.
            /// </summary>
            public ItemData()
            {
                int i;
                for( i= 0;i<BankMethod.Length;i++) {
                    BankMethod[i] = "";
                }
                for (i = 0; i < OtherMethod.Length; i++) {
                    OtherMethod[i] = "";
                }
                for (i = 0; i < ShippingMethod.Length; i++) {
                    ShippingMethod[i] = new ShipBlock();
                }
            }
            /// <summary>
            /// Writes state and page first, then every field in declaration order, expanding arrays
            /// element by element and delegating images and shipping blocks to their own Serialize.
            /// The record count is 2 + 19 + 10 + 2 + 10 + 4 + 12 + 15 + 30 + 8 = 112, and
            /// Deserialize must consume exactly the same sequence.
            /// </summary>
            public void Serialize(FileStream fs, BinaryFormatter formatter)
            {
                // state and page are read back with an (int) cast in Deserialize, so whatever is
                // written here has to box as an int.
                formatter.Serialize(fs, state);
                formatter.Serialize(fs, page);
                formatter.Serialize(fs, AuctionID);
                formatter.Serialize(fs, Title);
                formatter.Serialize(fs, CategoryID);
                formatter.Serialize(fs, CategoryPath);
                formatter.Serialize(fs, Initprice);
                formatter.Serialize(fs, Bidorbuy);
                formatter.Serialize(fs, IsOffer);
                formatter.Serialize(fs, Quantity);
                formatter.Serialize(fs, StartTime);
                formatter.Serialize(fs, EndTime);
                formatter.Serialize(fs, Duration);
                formatter.Serialize(fs, Description);
                formatter.Serialize(fs, LocationCode);
                formatter.Serialize(fs, City);
                formatter.Serialize(fs, ChargeForShipping);
                formatter.Serialize(fs, ShipTime);
                formatter.Serialize(fs, YBankIcon);
                formatter.Serialize(fs, EasyPaymentIcon);
                formatter.Serialize(fs, Bank);
                int i;
                for (i = 0; i < BankMethod.Length; i++) {
                    formatter.Serialize(fs, BankMethod[i]);
                }
                formatter.Serialize(fs, CashRegistration);
                formatter.Serialize(fs, CashOnDelivery);
                for (i = 0; i < OtherMethod.Length; i++) {
                    formatter.Serialize(fs, OtherMethod[i]);
                }
                formatter.Serialize(fs, Condition);
                formatter.Serialize(fs, ConditionComment);
                formatter.Serialize(fs, Allowed);
                formatter.Serialize(fs, AllowedComment);
                Image1.Serialize(fs, formatter);
                Image2.Serialize(fs, formatter);
                Image3.Serialize(fs, formatter);
                formatter.Serialize(fs, IsBidderRestrictions);
                formatter.Serialize(fs, IsAutomaticExtension);
                formatter.Serialize(fs, IsEarlyClosing);
                formatter.Serialize(fs, Resubmit);
                formatter.Serialize(fs, Reserved);
                formatter.Serialize(fs, StarClub);
                formatter.Serialize(fs, FeaturedAmount);
                formatter.Serialize(fs, ShowCase1);
                formatter.Serialize(fs, BoldSelected);
                formatter.Serialize(fs, HighlightListingSelected);
                formatter.Serialize(fs, GiftSelected);
                formatter.Serialize(fs, WrappingSelected);
                formatter.Serialize(fs, Size);
                formatter.Serialize(fs, Weight);
                formatter.Serialize(fs, YpkOK);
                // Each ShipBlock writes three records, so this loop adds thirty records.
                for (i = 0; i < ShippingMethod.Length; i++) {
                    ShippingMethod[i].Serialize(fs, formatter);
                }
                formatter.Serialize(fs, EscrowIcon);
                formatter.Serialize(fs, SafetyDeliverySize);
                formatter.Serialize(fs, SafetyDeliveryWeight);
                formatter.Serialize(fs, BlindBusiness);
                formatter.Serialize(fs, IsWorldwide);
                formatter.Serialize(fs, ItemUrl);
                formatter.Serialize(fs, ClosingDate);
                formatter.Serialize(fs, ClosingTime);
            }
            /// <summary>
            /// Reads the records in exactly the order Serialize wrote them and overwrites every
            /// field, including state and page. Arrays and nested objects are filled in place, so
            /// the non-null elements created by the constructor must already exist.
            /// </summary>
            public void Deserialize(FileStream fs, BinaryFormatter formatter)
            {
                // If the stream ends early, the next Deserialize call throws. The fields read up
                // to that point stay overwritten and the rest keep their earlier values.
                state = (int)formatter.Deserialize(fs);
                page = (int)formatter.Deserialize(fs);
                AuctionID = (string)formatter.Deserialize(fs);
                Title = (string)formatter.Deserialize(fs);
                CategoryID = (string)formatter.Deserialize(fs);
                CategoryPath = (string)formatter.Deserialize(fs);
                Initprice = (string)formatter.Deserialize(fs);
                Bidorbuy = (string)formatter.Deserialize(fs);
                IsOffer = (string)formatter.Deserialize(fs);
                Quantity = (string)formatter.Deserialize(fs);
                StartTime = (string)formatter.Deserialize(fs);
                EndTime = (string)formatter.Deserialize(fs);
                Duration = (string)formatter.Deserialize(fs);
                Description = (string)formatter.Deserialize(fs);
                LocationCode = (string)formatter.Deserialize(fs);
                City = (string)formatter.Deserialize(fs);
                ChargeForShipping = (string)formatter.Deserialize(fs);
                ShipTime = (string)formatter.Deserialize(fs);
                YBankIcon = (string)formatter.Deserialize(fs);
                EasyPaymentIcon = (string)formatter.Deserialize(fs);
                Bank = (string)formatter.Deserialize(fs);
                int i;
                for (i = 0; i < BankMethod.Length; i++) {
                    BankMethod[i] = (string)formatter.Deserialize(fs);
                }
                CashRegistration = (string)formatter.Deserialize(fs);
                CashOnDelivery = (string)formatter.Deserialize(fs);
                for (i = 0; i < OtherMethod.Length; i++) {
                    OtherMethod[i] = (string)formatter.Deserialize(fs);
                }
                Condition = (string)formatter.Deserialize(fs);
                ConditionComment = (string)formatter.Deserialize(fs);
                Allowed = (string)formatter.Deserialize(fs);
                AllowedComment = (string)formatter.Deserialize(fs);
                // Each image consumes four records through ImageData.Deserialize.
                Image1.Deserialize(fs, formatter);
                Image2.Deserialize(fs, formatter);
                Image3.Deserialize(fs, formatter);
                IsBidderRestrictions = (string)formatter.Deserialize(fs);
                IsAutomaticExtension = (string)formatter.Deserialize(fs);
                IsEarlyClosing = (string)formatter.Deserialize(fs);
                Resubmit = (string)formatter.Deserialize(fs);
                Reserved = (string)formatter.Deserialize(fs);
                StarClub = (string)formatter.Deserialize(fs);
                FeaturedAmount = (string)formatter.Deserialize(fs);
                ShowCase1 = (string)formatter.Deserialize(fs);
                BoldSelected = (string)formatter.Deserialize(fs);
                HighlightListingSelected = (string)formatter.Deserialize(fs);
                GiftSelected = (string)formatter.Deserialize(fs);
                WrappingSelected = (string)formatter.Deserialize(fs);
                Size = (string)formatter.Deserialize(fs);
                Weight = (string)formatter.Deserialize(fs);
                YpkOK = (string)formatter.Deserialize(fs);
                // Thirty records, three per shipping slot, read into the ShipBlock objects that
                // already exist.
                for (i = 0; i < ShippingMethod.Length; i++) {
                    ShippingMethod[i].Deserialize(fs, formatter);
                }
                EscrowIcon = (string)formatter.Deserialize(fs);
                SafetyDeliverySize = (string)formatter.Deserialize(fs);
                SafetyDeliveryWeight = (string)formatter.Deserialize(fs);
                BlindBusiness = (string)formatter.Deserialize(fs);
                IsWorldwide = (string)formatter.Deserialize(fs);
                ItemUrl = (string)formatter.Deserialize(fs);
                ClosingDate = (string)formatter.Deserialize(fs);
                ClosingTime = (string)formatter.Deserialize(fs);
            }

            //カレントのinputitemの値をmainに設定
            public void Copy(CopyMode mode,int value1,ItemData value2)
            {
                // state always comes from value1 and never from value2, in both modes. For
                // example, Copy(CopyMode.Input, 1, src) sets state to 1, takes Title and the other
                // input fields from src, and keeps this item's AuctionID and ItemUrl.
                state = value1;
                Title = value2.Title;
                CategoryID = value2.CategoryID;
                CategoryPath = value2.CategoryPath;
                Initprice = value2.Initprice;
                Bidorbuy = value2.Bidorbuy;
                IsOffer = value2.IsOffer;
                Quantity = value2.Quantity;
                Duration = value2.Duration;
                Description = value2.Description;
                LocationCode = value2.LocationCode;
                City = value2.City;
                ChargeForShipping = value2.ChargeForShipping;
                ShipTime = value2.ShipTime;
                YBankIcon = value2.YBankIcon;
                EasyPaymentIcon = value2.EasyPaymentIcon;
                Bank = value2.Bank;
                int i;
                // Elements are copied one by one into this item's own arrays, so replacing an
                // element in value2's arrays later does not show up here.
                for (i = 0; i < BankMethod.Length; i++) {
                    BankMethod[i] = value2.BankMethod[i];
                }
                CashRegistration = value2.CashRegistration;
                CashOnDelivery = value2.CashOnDelivery;
                for (i = 0; i < OtherMethod.Length; i++) {
                    OtherMethod[i] = value2.OtherMethod[i];
                }
                Condition = value2.Condition;
                ConditionComment = value2.ConditionComment;
                Allowed = value2.Allowed;
                AllowedComment = value2.AllowedComment;
                // Images and shipping blocks are copied into this item's existing objects instead
                // of taking over value2's instances.
                Image1.Copy(value2.Image1);
                Image2.Copy(value2.Image2);
                Image3.Copy(value2.Image3);
                IsBidderRestrictions = value2.IsBidderRestrictions;
                IsAutomaticExtension = value2.IsAutomaticExtension;
                IsEarlyClosing = value2.IsEarlyClosing;
                Resubmit = value2.Resubmit;
                Reserved = value2.Reserved;
                StarClub = value2.StarClub;
                FeaturedAmount = value2.FeaturedAmount;
                ShowCase1 = value2.ShowCase1;
                BoldSelected = value2.BoldSelected;
                HighlightListingSelected = value2.HighlightListingSelected;
                GiftSelected = value2.GiftSelected;
                WrappingSelected = value2.WrappingSelected;
                Size = value2.Size;
                Weight = value2.Weight;
                YpkOK = value2.YpkOK;
                for (i = 0; i < ShippingMethod.Length; i++) {
                    ShippingMethod[i].Copy(value2.ShippingMethod[i]);
                }
                EscrowIcon = value2.EscrowIcon;
                SafetyDeliverySize = value2.SafetyDeliverySize;
                SafetyDeliveryWeight = value2.SafetyDeliveryWeight;
                BlindBusiness = value2.BlindBusiness;
                IsWorldwide = value2.IsWorldwide;
                // Only CopyMode.All takes over the listing-status fields. With Input they keep
                // this item's previous values.
                if (mode == CopyMode.All) {
                    page = value2.page;
                    AuctionID = value2.AuctionID;
                    StartTime = value2.StartTime;
                    EndTime = value2.EndTime;
                    ItemUrl = value2.ItemUrl;
                    ClosingDate = value2.ClosingDate;
                    ClosingTime = value2.ClosingTime;
                }
            }
        }

        //DocumentCompleted処理の動的切り替え
        private class DocumentCompletedParam
        {
            /// <summary>
            /// Chooses the handling. tag carries whatever that handling needs, and because it is
            /// typed only as object, consumers must cast it.
            /// </summary>
            public DocumentCompletedMode mode;
            public object tag;

            /// <summary>
            /// Replaces mode and tag in one call so the two always change together.
            /// </summary>
            public void SetMember(DocumentCompletedMode value1,object value2)
            {
                mode = value1;
                tag = value2;
            }
        }
        //OAuth認証を行うためのURLをwbYBrowserにセットするためのデータ
        private class OAuthTimerCtrl
        {
            public enum Mode{
                EndUserAccept,
            }
            public Mode mode;
            public PutData data;

            /// <summary>
            /// Creates data up front, so data is set from construction and callers can fill it
            /// through SetMember.
            /// </summary>
            public OAuthTimerCtrl()
            {
                data = new PutData();
            }
        }
        //OAuth認証を行うためのURLを一時的に記憶しておくデータ
        private class PutData
        {
            public int mode;                    //0:RequestTokenのみ
                                                //1:AccessTokenのみ
                                                //2:OAuthAuthorize -->RequestToken -->AccessToken
                                                //3:OAuthAuthorize -->AccessToken
            
            public string url;                  //定義書より
            public string data;                 //宛先URL
            public UserPhase phase;             //認証の段階

            /// <summary>
            /// Assigns all four fields at once, in parameter order: mode, url, data, phase.
            /// </summary>
            public void SetMember(int value1,string value2,string value3,UserPhase value4)
            {
                mode = value1;
                url = value2;
                data = value3;
                phase = value4;
            }
        }

        //待ちの制御
        public class WaitCtrl
        {
            public enum StateType
            {
                Go,     //待ちなしで待機解除
                Wait,   //待ち中
                Cancel, //処理を中止する
            }
            /// <summary>
            /// Tick period in milliseconds, passed to the timer's Interval. The constructor sets it
            /// to 1000.
            /// </summary>
            public int interval;
            /// <summary>
            /// Ticks remaining. tmr_Tick decrements it once per tick, and GetRemainingText shows it
            /// as minutes and seconds.
            /// </summary>
            public int count;
            /// <summary>
            /// Volatile because other threads poll it while the timer ticks on the UI thread. It
            /// becomes Go when the countdown ends or no wait is needed, and Cancel after Cancel().
            /// </summary>
            public volatile StateType state;    //待ち状態
            public ToolStripLabel tlb;
            /// <summary>
            /// A Windows Forms timer raises Tick through the message loop of the thread that
            /// created it. The countdown therefore advances only while that loop runs, and a
            /// blocked UI thread stalls the wait.
            /// </summary>
            private System.Windows.Forms.Timer tmr = new System.Windows.Forms.Timer();
            private string GetRemainingText()
            {
                // Formats count as m:ss. For example, count 90 gives min 1 and sec 30, so "1:30",
                // and count 5 gives "0:05". A zero or negative count yields an empty string, which
                // clears the label.
                if( count > 0 )
                {
                    int min = count / 60;
                    int sec = count % 60;
                    return min.ToString() + ":" + sec.ToString("00");
                }
                return "";
            }

            private void tmr_Tick(object sender, EventArgs e)
            {
                // Consumes one tick. With Wait(1000, 3, label), the label shows 0:03, then 0:02
                // and 0:01 on the next two ticks. On the third tick count reaches 0, the timer
                // stops, state becomes Go and the label is cleared.
                count--;
                if (count <= 0)
                {
                    tmr.Stop();
                    tmr.Enabled = false;
                    state = StateType.Go;
                }
                else
                {
                    // The interval is applied again on every tick, so a change to the public
                    // interval field takes effect from the next tick.
                    tmr.Interval = interval;
                }
                if (tlb != null)
                {
                    tlb.Text = GetRemainingText();
                }
            }

            /// <summary>
            /// Hooks the tick handler once for the life of the object and starts in Go, so a thread
            /// that polls state before any Wait call is not held.
            /// </summary>
            public WaitCtrl()
            {
                tmr.Tick += new System.EventHandler(tmr_Tick);
                state = StateType.Go;
                interval = 1000;
            }
            //待機させる
            public void Wait(int value1,int value2,ToolStripLabel value3)
            {
                // Stops any countdown already running before taking the new interval (value1, in
                // milliseconds), count (value2, in ticks) and label (value3). Calling Wait again
                // therefore restarts the countdown instead of running a second one.
                tmr.Stop();
                tmr.Enabled = false;
                interval = value1;
                count = value2;
                tlb = value3;
                // When both values are positive, the timer starts and state is not touched, so
                // whatever state was before stays until the countdown ends. Otherwise nothing is
                // timed and state goes straight to Go.
                if( interval > 0 && count > 0)
                {
                    tmr.Interval = interval;
                    tmr.Enabled = true;
                    tmr.Start();
                    if (tlb != null)
                    {
                        tlb.Text = GetRemainingText();
                    }
                    return;
                }
                state = StateType.Go;
            }
            //待ちを中止する
            public void Cancel()
            {
                // Stops the timer before setting Cancel, so no later tick can switch state back to
                // Go. The label is cleared if one was given.
                tmr.Stop();
                tmr.Enabled = false;
                state = StateType.Cancel;
                if (tlb != null)
                {
                    tlb.Text = "";
                }
            }
        }
        //リトライの制御
        public class RetryCtrl
        {
            /// <summary>
            /// Retry counter. Reset puts it back to 1, not 0.
            /// </summary>
            public int count;
            public WaitCtrl wtctrl;
            //リトライ回数をリセットする
            public void Reset()
            {
                count = 1;
                // Also releases the embedded wait by forcing its state to Go, but leaves its timer
                // running if one was started.
                wtctrl.state = Form1.WaitCtrl.StateType.Go;
            }
            public RetryCtrl()
            {
                // Each RetryCtrl creates its own WaitCtrl here, so wtctrl is set from
                // construction.
                wtctrl = new WaitCtrl();
            }
        }

        //Yahoo!デベロッパーネットワークパラメータ
        public class YDNParam
        {
            public string appid;
            public string consumerKey;
            public string consumerSecret;
            
            public YDNParam()
            {
                appid = "";
                consumerKey = "";
                consumerSecret = "";
            }
            /// <summary>
            /// Takes the application id, consumer key and consumer secret in that order.
            /// </summary>
            public YDNParam(string value1,string value2,string value3)
            {
                appid = value1;
                consumerKey = value2;
                consumerSecret = value3;
            }
            /// <summary>
            /// Copy constructor. Strings are immutable, so the new object shares no changeable
            /// state with value.
            /// </summary>
            public YDNParam(YDNParam value)
            {
                appid = value.appid;
                consumerKey = value.consumerKey;
                consumerSecret = value.consumerSecret;
            }
        }


        //OAuthAPIエラー解析
        public class OAuthAPIError
        {
            public enum Code
            {
                Unauthorized,
                Forbidden,
                InternalError,
                Unsupported,
            }
            //UserAPIError取得
            public Code GetOAuthAPIError(WebException ex, ref string problem)
            {
                // Starts at -1 cast to Code, a value outside the four named members. Callers
                // receive it when the message contains none of the status numbers. problem is
                // always reset to empty before any check.
                OAuthAPIError.Code err = (OAuthAPIError.Code)(-1);
                problem = "";
                // Matches substrings of the exception message in this order, so a message
                // containing both "401" and "500" reports Unauthorized. Only the 401 case fills
                // problem.
                if (ex.Message.IndexOf("401") >= 0)
                {
                    err = OAuthAPIError.Code.Unauthorized;
                    problem = GetOAuthProblem(ex);
                }
                else if (ex.Message.IndexOf("403") >= 0)
                {
                    err = OAuthAPIError.Code.Forbidden;
                }
                else if (ex.Message.IndexOf("500") >= 0)
                {
                    err = OAuthAPIError.Code.InternalError;
                }
                else if (ex.Message.IndexOf("501") >= 0)
                {
                    err = OAuthAPIError.Code.Unsupported;
                }
                return err;
            }
            //OAuthAPIError内部エラー取得
            private string GetOAuthProblem(WebException ex)
            {
                // Without a response there are no headers to read, so the result stays empty.
                if (ex.Response == null)
                {
                    return "";
                }
                // GetValues returns null when the header is absent, and the empty-array fallback
                // makes the loop run zero times.
                foreach (string val in ex.Response.Headers.GetValues("WWW-Authenticate") ?? new string[0])
                {
                    foreach (string val2 in val.Split(','))
                    {
                        string[] kv = val2.Split('=');
                        // The key must equal "OAuth oauth_problem" exactly, so it matches only
                        // when that parameter comes first, right after the scheme word. For
                        // example, OAuth oauth_problem="token_expired", realm="x" splits into
                        // kv[0] = OAuth oauth_problem and kv[1] = "token_expired", and removing
                        // the quotes returns token_expired.
                        if (kv.Length > 0 && kv[0] == "OAuth oauth_problem")
                        {
                            return kv[1].Replace("\"", "");
                        }
                    }
                }
                return "";
            }
        }

        //停止要求
        public class StopRequest
        {
            //停止状態
            public volatile bool stop;
            //停止
            public void Set(int value)
            {
                // type is written before stop. Both are volatile, so a thread that sees stop as
                // true and then reads type gets this value.
                type = value;
                stop = true;
            }
            //リセット
            public void Reset()
            {
                // Clears stop before putting type back to -1, its initial value. A reader that
                // sees stop as false does not act on type.
                stop = false;
                type = -1;
            }
            /// <summary>
            /// Volatile like stop, so a worker thread reads the latest value without locking.
            /// </summary>
            public volatile int type = -1;
        }

        //レコメンド広告表示用URL
        private class HelpItem
        {
            public string text;
            public string url;
        }

        //デフォルトアプリケーションの使用期限
        private class ExpireDefaultApplicationId
        {
            public string url;
            public int limit;               //制限値
            public string home = "";        //終了表示URL
            public bool state = true;
        }

        //コマンドパラメータ
        private class CommandParam
        {
            public string id;                       //ネームスペースを含んだプロパティファイル名
            public string log;                      //エラー記録
            /// <summary>
            /// Both start at -1. clsmode holds -1 cast to ClosingMode until it is assigned.
            /// </summary>
            public ClosingMode clsmode = (ClosingMode)(-1);          //強制終了方法
            public int clstime = -1;                //待ち時間
        }

        private class CommandLine
        {
            /// <summary>
            /// A null or empty list is what makes IsCommandLine and IsExec false.
            /// </summary>
            public List<CommandParam> prmlst;       //パラメータリスト
            /// <summary>
            /// Starts at -1. SetLog writes into prmlst[index], so index must lie inside the list
            /// when SetLog is called.
            /// </summary>
            public int index = -1;                  //カレント

            //コマンドラインでの実行
            public bool IsCommandLine
            {
                get
                {
                    return (prmlst != null && prmlst.Count > 0);
                }
            }
            //コマンドラインでの実行中
            public bool IsExec
            {
                get
                {
                    // Differs from IsCommandLine only by also requiring index >= 0. It does not
                    // check that index is below Count.
                    return ( index >= 0 && prmlst != null && prmlst.Count > 0);
                }
            }
            public bool test;                       //出品しない

            public void SetLog(string msg)
            {
                // The first message is stored as is, and later ones are appended after "<br>"
                // because WriteLog writes log straight into the HTML. For example, "a" then "b"
                // becomes "a<br>b". With index -1 or a null prmlst this throws.
                if (prmlst[index].log == null)
                {
                    prmlst[index].log = msg;
                    return;
                }
                prmlst[index].log += "<br>" + msg;
            }
            public void WriteLog(string path)
            {
                try
                {
                    // Overwrites the file at path (append is false) using Shift-JIS encoding. Any
                    // exception during writing is caught and ignored, so a failed write reports
                    // nothing.
                    StreamWriter sr = new StreamWriter(path, false, Encoding.GetEncoding("Shift-Jis"));
                    sr.WriteLine("<html>");
                    sr.WriteLine("<head>");
                    // The title combines the product name with a two-digit year and a 24-hour time
                    // whose hour has no leading zero.
                    sr.WriteLine("<title>" + Application.ProductName + " " + DateTime.Now.ToString("yy/MM/dd H:mm") + "</title>");
                    sr.WriteLine("<style type=\"text/css\">");
                    sr.WriteLine("td{");
                    sr.WriteLine("padding-left : 5px;");
                    sr.WriteLine("padding-right : 5px;");
                    sr.WriteLine("}");
                    sr.WriteLine("</style>");
                    sr.WriteLine("</head>");
                    sr.WriteLine("<body>");
                    // Writes one two-row table per parameter, with its id in the header row and
                    // its result in the row below.
                    foreach (CommandParam cp in prmlst )
                    {
                        sr.WriteLine("<p>");
                        sr.WriteLine("<table border='1' width='100%'>");
                        sr.WriteLine("<tbody>");
                        sr.WriteLine("<tr>");
                        sr.WriteLine("<th><font size='2'>");
                        sr.WriteLine(cp.id );
                        sr.WriteLine("</font></th>");
                        sr.WriteLine("</tr>");
                        sr.WriteLine("<tr>");
                        sr.WriteLine("<td><font size='2'>");
                        // A null log means SetLog recorded nothing for this entry, so it is
                        // reported as listed successfully.
                        if (cp.log == null)
                        {
                            sr.WriteLine("正常に出品されました。");
                        }
                        else
                        {
                            sr.WriteLine(cp.log);
                        }
                        sr.WriteLine("</font></td>");
                        sr.WriteLine("</tr>");
                        sr.WriteLine("</p>");
                    }
                    sr.WriteLine("</body>");
                    sr.WriteLine("</html>");
                    sr.Close();
                }
                catch (Exception)
                {
                }

            }
        }
        //HTMLの広告データ
        public class HtmlSource
        {
            public string url = "";         //広告を読み込んでくるURL
            public string spurge = "";      //除去の開始文字列
            public string epurge = "";      //除去の終了文字列
            public string source = "";      //広告HTMLソース
            public int width;               //広告HTMLのブラウザの幅
            public int height;              //広告HTMLのブラウザの高さ

            //広告HTMLを読み込む
            public bool GetSource(Form1 value)
            {
                // An empty url means there is nothing to load. source is left as it is and the
                // call still reports success.
                if (url != "")
                {
                    try
                    {
                        // Fetches the page through the owning form's GetPage. Any exception from
                        // the fetch or the purge clears source and returns false, so partial HTML
                        // is never kept.
                        source = value.GetPage(url, false);
                        source = Purge(source, spurge, epurge);
                    }
                    catch (Exception)
                    {
                        source = "";
                        return false;
                    }
                }
                else
                {
                    return true;
                }
                return true;
            }
            private string Purge(string str,string sta,string end)
            {
                // Removes the span from the first sta through the end of the first end, searching
                // both from the start of str. Example: "ab<!--x-->cd" with "<!--" and "-->" gives
                // posSta 2, posEnd 7, then "ab" + Substring(10) = "abcd". If either marker is
                // missing, str is returned unchanged. With both markers empty, both positions are
                // 0 and str comes back whole.
                int posSta = str.IndexOf(sta);
                if (posSta >= 0)
                {
                    int posEnd = str.IndexOf(end);
                    if (posEnd >= 0)
                    {
                        return str.Substring(0, posSta) + str.Substring(posEnd + end.Length);
                    }
                }
                return str;
            }
        }

        //広告表示用
        private class AdsCtrl
        {
            public int interval;                //出品後の表示間隔
            public int times;                   //出品時の表示回数
            public List<HtmlSource> contents;   //HTML情報
            public string doc;                  //広告用のダイアログ文字列
            public dlgAds dlg;                  //広告ダイアログ
            public int count;                   //出品時の表示回数
            public bool modal;                  //広告ダイアログのモーダル

            public bool HasAds
            {
                get
                {
                    // True only with a positive interval and at least one HtmlSource. A zero
                    // interval disables ads even when contents are loaded.
                    return (interval > 0 && contents != null && contents.Count > 0);
                }
            }

            public int index = -1;              //開始位置
        }
        //画像処理用スレッドの引数
        private class ImageObject
        {
            //アップロードで使用するデリゲート
            public delegate bool SetImageObjectDelegate(RowData data, string msg);
            /// <summary>
            /// The events use explicit add/remove over private delegate fields so the thread method
            /// can invoke the fields directly. Each invocation has no null check, so all four must
            /// be subscribed before Start.
            /// </summary>
            private SetImageObjectDelegate setImageObject;
            public event SetImageObjectDelegate SetImageObject
            {
                add
                {
                    setImageObject += value;
                }
                remove
                {
                    setImageObject -= value;
                }
            }
            //プログレスバーを進める
            public delegate void PerformStepDelegate(int value);
            private PerformStepDelegate performStep;
            public event PerformStepDelegate PerformStep
            {
                add
                {
                    performStep += value;
                }
                remove
                {
                    performStep -= value;
                }
            }
            /// <summary>
            /// Receives the no value from the Parameter that was passed to Start, once the loop
            /// ends.
            /// </summary>
            public delegate void CompleteDelegate(int no);
            private CompleteDelegate complete;
            public event CompleteDelegate Complete
            {
                add
                {
                    complete += value;
                }
                remove
                {
                    complete -= value;
                }
            }
            public delegate int AdsOpenDelegate();
            private AdsOpenDelegate adsOpen;
            public event AdsOpenDelegate AdsOpen
            {
                add
                {
                    adsOpen += value;
                }
                remove
                {
                    adsOpen -= value;
                }
            }
            private Form1 mainform;
            private Thread ImageObjectThread;
            public bool busy;
            /// <summary>
            /// Volatile so another thread can request an ads interruption. The worker checks it
            /// once per row and sets it back to NA after calling AdsOpen.
            /// </summary>
            public volatile InterruptType interrupt;    //割り込みタイプ
            /// <summary>
            /// The constructor gives this same StopRequest instance to webutl, so one Set call is
            /// seen by both.
            /// </summary>
            public StopRequest stpreq = new StopRequest();
            public WebUtility webutl = new WebUtility();

            public class RowData
            {
                //更新行のインデックス
                public int RowIndex;
                //3枚の画像オブジェクト
                public object[] Objects = new object[3];
                //3枚の画像URL
                public string[] Images = new string[3];
            }
            public class Parameter
            {
                /// <summary>
                /// Selects one image slot from 0 to 2, or all three slots when negative.
                /// </summary>
                public int no;
                /// <summary>
                /// Per-slot switch. A slot that is not visible is never downloaded, whatever its
                /// URL.
                /// </summary>
                public bool[] Visible = new bool[3];
                public List<RowData> DataList = new List<RowData>();
            }

            public ImageObject(Form1 value)
            {
                mainform = value;
                // Shares the stop flag with the web utility object.
                webutl.stpreq = stpreq;
            }
            public void Start(object parameter)
            {
                // Creates a new thread on each Start call. The apartment state must be set before
                // the thread starts. It is a foreground thread, so the process stays alive until
                // the loop returns.
                ImageObjectThread = new Thread(ImageObjectThreadMain);
                ImageObjectThread.SetApartmentState(ApartmentState.STA);
                ImageObjectThread.Start(parameter);
            }

            //ImageObjectスレッド
            private void ImageObjectThreadMain(object parameter)
            {
                // The argument must be a Parameter, or this cast throws on the worker thread.
                Parameter prm = (Parameter)parameter;
                RowData data;
                bool stat;
                //全行について画像取得を行う
                for (int i = 0; i < prm.DataList.Count; i++)
                {
                    data = prm.DataList[i];
                    // stat covers only the current row. It becomes false if any requested slot
                    // fails, and the row is reported either way.
                    stat = true;
                    for (int j = 0; j < prm.Visible.Length; j++)
                    {
                        // Example: no = 1 visits only slot 1, while no = -1 visits slots 0, 1 and
                        // 2.
                        if (prm.no < 0 || prm.no == j)
                        {
                            // A slot is fetched only when it is visible, has a non-empty URL and
                            // has no object yet. Running again over the same rows downloads only
                            // the slots that are missing or failed before.
                            if (prm.Visible[j] && data.Images[j] != "" && data.Objects[j] == null)
                            {
                                try
                                {
                                    using (WebClient client = new WebClient())
                                    using (Stream stream = client.OpenRead(data.Images[j]))
                                    using (Image img = Image.FromStream(stream))
                                    {
                                        // The thumbnail is made while the downloaded image is
                                        // still open. The using blocks then dispose the client,
                                        // the stream and the full-size image.
                                        data.Objects[j] = mainform.GetThumbnail(img);
                                    }
                                }
                                catch (Exception)
                                {
                                    // A failure leaves the slot null, so a later run tries it
                                    // again.
                                    data.Objects[j] = null;
                                    stat = false;
                                }
                            }
                        }
                    }
                    //現在行の画像取得完了
                    //オブジェクト取り込みは必ずApartmentStateSTA内で行うこと
                    setImageObject(data, stat ? "" : "画像取得失敗");
                    //プログレスバーを進める
                    performStep(i + 1);
                    //中断を確認
                    if (stpreq.stop == true)
                    {
                        // The stop check comes after the row is reported and counted, so the row
                        // in progress always completes. After the break, complete is still called.
                        break;
                    }
                    //広告中断を確認
                    if (interrupt == InterruptType.Ads)
                    {
                        // adsOpen runs on this worker thread. The loop waits for it to return,
                        // then clears the flag and moves on to the next row.
                        adsOpen();
                        //中断状態を解除
                        interrupt = InterruptType.NA;
                    }
                }
                //画像取得の終了
                complete(prm.no);
            }
        }

        //出品スレッド用の引数
        private partial class ClosedItem
        {
            private WaitClosedDelegate waitClosed;

            private SetItemDataDelegate setItemData; 

            private SetItemUrlDelegate setItemUrl; 

            private CompleteDelegate complete; 

            private ExceptionExitDelegate exceptionExit; 

            private PermissionDeniedDelegate permissionDenied; 

            private AdsOpenDelegate adsOpen;

            private Form1 mainform;
            private Thread ClosedItemThread;
            /// <summary>
            /// A ManualResetEvent stays signaled until it is reset, releasing every thread that
            /// waits on it.
            /// </summary>
            public ManualResetEvent manualEvent;
            public bool busy;
            private ItemData data;
            public WaitCtrl wtctclosed;                                 //終了検出の待ち制御
            /// <summary>
            /// Volatile so a value written on one thread is read current on another without
            /// locking.
            /// </summary>
            public volatile InterruptType interrupt;                    //割り込みタイプ
            private PostDataDelegate postfunc;
        }
    }
}
