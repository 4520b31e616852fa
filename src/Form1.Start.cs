/*
 * Builds the main window's shared state and connects the import, submission, state-change and copy
 * workers and the image loader to handlers on this form; on load it reads window geometry and the
 * configuration and decides whether the program may keep running. Each worker gets this form as
 * its owner, so its web utility can raise retry start and end events that the form displays. Its
 * retry controller reads the shared setting.Retry parameters. Import and submission reuse the
 * form-level wait and retry controllers, so the form can show and cancel their countdowns; state
 * change and copy get private ones. redcfg only becomes true after the configuration and, for the
 * built-in ID, the expiry check have both passed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Resale
{
    public partial class Form1 : Form
    {
        //組み込み(デフォルト)アプリケーションID。使えるのは試用期間(ExpDefId)の間だけ
        private YDNParam embedYDN = new YDNParam("resale-builtin-app", "resale-builtin-key", "resale-builtin-secret");
        //プロパティページのソース(コンフィグのProperty)
        private HtmlSource property = new HtmlSource();
        //列ごとのプロパティページ(コンフィグのPage)
        private List<dlgProperty.PageInfo> proppages = new List<dlgProperty.PageInfo>();
        //デフォルトアプリケーションIDの使用期限(コンフィグのExpDefId)
        private ExpireDefaultApplicationId expdefid = new ExpireDefaultApplicationId();
        //アクセス統計のページ(AccessStatisticsの順: 組み込みID、独自ID)
        private string[] accspt = new string[2];
        //コマンドライン
        private CommandLine cmdlin = new CommandLine();
        //取り込みの引数
        private ClosedItem.Parameter closeditem_param = new ClosedItem.Parameter();
        //Web APIの呼び出し間隔と出品間隔の待ち
        private WaitCtrl wtctclosed = new WaitCtrl();
        /// <summary>
        /// Submission's wait controller: tudSubmitInterval_ValueChanged keeps its count in step
        /// with the interval box, and PostSubmit cancels any countdown still running.
        /// </summary>
        private WaitCtrl wtctsubmit = new WaitCtrl();
        //取り込みと出品のリトライ
        private RetryCtrl rtctclosed = new RetryCtrl();
        /// <summary>
        /// rtctsubmit.count is what the status bar shows as the retry number while a submission
        /// retry countdown runs.
        /// </summary>
        private RetryCtrl rtctsubmit = new RetryCtrl();

        public partial class ItemData
        {
            public int state;       //状態(StateType: 新規, テンプレート, 売れ残り)
            public int page;        //取り込んだ終了一覧のページ
        }

        public Form1()
        {
            InitializeComponent();
            // Mono's ToolStrip sizes a hosted NumericUpDown by its preferred width, its arrows' 20 px,
            // and Mono docks its text box (Fill) before its arrows, hiding right-aligned text under them.
            tudSubmitInterval.Control.MinimumSize = new Size(51, 0);
            // BringToFront moves the control at index 1 to the start of the z-order, which
            // WinForms docks last, so a Fill-docked control there only gets the space the other
            // docked controls leave.
            tudSubmitInterval.Control.Controls[1].BringToFront();

            // CreateSubKey opens the key when it already exists, so every run shares the same
            // per-user key built from the company and product names.
            regkey = Registry.CurrentUser.CreateSubKey("Software\\" + Application.CompanyName + "\\" + Application.ProductName);
            defaultYDN = new YDNParam(embedYDN);
            // The Tag carries a DocumentCompletedParam that submititem_GetFormElement fills in to
            // tell the DocumentCompleted handler which job the next loaded document is for.
            webBrowser1.Tag = new DocumentCompletedParam();

            //取り込み
            closeditem = new ClosedItem(this);
            // Import shares the form-level wtctclosed and rtctclosed objects, so the form's
            // handlers act on the very controllers the worker waits on.
            closeditem.wtctclosed = wtctclosed;
            closeditem.webutl.main = this;
            closeditem.webutl.retryctrl = rtctclosed;
            closeditem.webutl.retryparam = setting.Retry;
            closeditem.webutl.StartRetry += closeditem_StartRetryClosedHandler;
            closeditem.webutl.EndRetry += closeditem_EndRetryClosedHandler;
            closeditem.WaitClosed += closeditem_WaitClosedHandler;
            closeditem.SetItemData += closeditem_SetItemDataHandler;
            closeditem.SetItemUrl += closeditem_SetItemUrlHandler;
            closeditem.Complete += closeditem_CompleteHandler;
            closeditem.ExceptionExit += closeditem_ExceptionExitHandler;
            closeditem.PermissionDenied += PermissionDeniedHandler;
            closeditem.AdsOpen += AdsOpenHandler;

            //出品
            submititem = new SubmitItem(this);
            submititem.wtctsubmit = wtctsubmit;
            submititem.webutl.main = this;
            submititem.webutl.retryctrl = rtctsubmit;
            submititem.webutl.retryparam = setting.Retry;
            submititem.webutl.StartRetry += submititem_StartRetrySubmitHandler;
            submititem.webutl.EndRetry += submititem_EndRetrySubmitHandler;
            submititem.CheckItemData += submititem_CheckItemDataHandler;
            submititem.GetItemData += submititem_GetItemDataHandler;
            submititem.GetFormElement += submititem_GetFormElementHandler;
            submititem.WaitSubmit += submititem_WaitSubmitHandler;
            submititem.ItemComplete += submititem_ItemCompleteHandler;
            submititem.ItemError += submititem_ItemErrorHandler;
            submititem.Complete += submititem_CompleteHandler;
            submititem.AdsOpen += AdsOpenHandler;

            //状態の変更
            changestate = new ChangeState(this);
            // State change and copy get fresh controllers that no form field holds, so only their
            // web utilities can reach them.
            changestate.wtctstate = new WaitCtrl();
            changestate.webutl.main = this;
            changestate.webutl.retryctrl = new RetryCtrl();
            changestate.webutl.retryparam = setting.Retry;
            changestate.webutl.StartRetry += changestate_StartRetryStateHandler;
            changestate.webutl.EndRetry += changestate_EndRetryStateHandler;
            changestate.WaitState += changestate_WaitStateHandler;
            changestate.DispTitle += changestate_DispTitleHandler;
            changestate.SetState += changestate_SetStateHandler;
            changestate.SetError += changestate_SetErrorHandler;
            changestate.PerformStep += changestate_PerformStepHandler;
            changestate.Complete += changestate_CompleteHandler;
            changestate.ExceptionExit += changestate_ExceptionExitHandler;
            changestate.PermissionDenied += PermissionDeniedHandler;
            changestate.AdsOpen += AdsOpenHandler;

            //コピー
            copyitem = new CopyItem(this);
            copyitem.webutl.main = this;
            copyitem.webutl.retryctrl = new RetryCtrl();
            copyitem.webutl.retryparam = setting.Retry;
            copyitem.webutl.StartRetry += copyitem_StartRetryCopyHandler;
            copyitem.webutl.EndRetry += copyitem_EndRetryCopyHandler;
            copyitem.DispTitle += copyitem_DispTitleHandler;
            copyitem.PerformStep += copyitem_PerformStepHandler;
            copyitem.CopyData += copyitem_CopyDataHandler;
            copyitem.Complete += copyitem_CompleteHandler;
            copyitem.SetError += copyitem_SetErrorHandler;
            copyitem.AdsOpen += AdsOpenHandler;

            //画像の表示
            imageobj = new ImageObject(this);
            // Unlike the other workers, the image loader gets no retry controller and no retry
            // events.
            imageobj.webutl.main = this;
            imageobj.SetImageObject += imageobj_SetImageObjectHandler;
            imageobj.PerformStep += imageobj_PerformStepHandler;
            imageobj.Complete += imageobj_CompleteHandler;
            imageobj.AdsOpen += AdsOpenHandler;
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            // Window geometry is read first, so it is in place even when the configuration fails
            // and the form closes.
            ReadFormParam();
            //コンフィグが読めなければ起動しない(redcfgがfalseのまま閉じるので何も保存しない)
            if (!ReadConfig())
            {
                this.Close();
                return;
            }
            GetYDN();
            // The returned value indexes accspt as well as being compared with
            // AccessStatistics.Embed, so it has to be 0 or 1.
            int ydn = CheckEmbedYDN();
            if (ydn == (int)AccessStatistics.Embed)
            {
                //組み込みアプリケーションIDは試用期間を過ぎたら使えない
                Expire xpr = new Expire(this);
                xpr.Url = expdefid.url;
                expdefid.home = GetHomepage();
                // The version loses its dots before the check; for example "1.2.3" is passed as
                // "123".
                expdefid.state = xpr.Check(version.Replace(".", ""), expdefid.limit, expdefid.home);
                if (!expdefid.state)
                {
                    this.Close();
                    return;
                }
            }
            // redcfg is only set once every check above has passed; every earlier return closes
            // the form with it still false.
            redcfg = true;

            // An empty statistics page for the ID in use means webBrowser2 is never navigated.
            if (!string.IsNullOrEmpty(accspt[ydn]))
            {
                webBrowser2.Navigate(accspt[ydn]);
            }
            InitProperty();
            FinishLoad();
        }

        private void Form1_Resize(object sender, EventArgs e)
        {
            //最大化・最小化の間は元の位置と大きさを残す(WriteFormParamが保存する)
            if (this.WindowState == FormWindowState.Normal)
            {
                // Only bounds taken in the Normal state are kept, so restoring from maximized or
                // minimized returns the window to its last normal position and size.
                rcform = new Rectangle(this.Location, this.Size);
            }
        }
    }
}
