/*
 * Changes the state of a batch of grid rows on a separate STA thread and reports everything back
 * to the form through events. Start passes a Parameter to the worker. For each row whose old state
 * differs from the target, the worker fetches the item images through the WebUtility downloader.
 * Rows leaving Unsold may first have their closed listing deleted, depending on two settings.
 * Between rows the worker honours the shared stop request and the ads interrupt. The events it
 * raises are invoked directly, so they need handlers before Start is called.
 */
using System;
using System.Windows.Forms;
using System.Web;
using System.Diagnostics;
using System.Threading;

namespace Resale
{
    public partial class Form1
    {
        private partial class ChangeState
        {
            #region member
            /// <summary>
            /// The owning form, used for its settings, SetItemImages and DeleteMyCloseList.
            /// </summary>
            private Form1 mainform;
            private Thread ChangeStateThread;
            public bool busy;   //処理中
            /// <summary>
            /// Shared with the caller. While its state is Wait, the worker spins before a deletion
            /// and can only leave by the state changing or a stop request.
            /// </summary>
            public WaitCtrl wtctstate;
            /// <summary>
            /// Volatile because another thread sets it. It is checked after each row; Ads raises
            /// AdsOpen once and resets it to NA.
            /// </summary>
            public volatile InterruptType interrupt;//中断要求形式
            #endregion

            #region event
            public event WaitStateDelegate WaitState;
            public event DispTitleDelegate DispTitle;
            public event SetStateDelegate SetState;
            public event SetErrorDelegate SetError;
            public event PerformStepDelegate PerformStep;
            public event CompleteDelegate Complete;
            public event ExceptionExitDelegate ExceptionExit;
            public event PermissionDeniedDelegate PermissionDenied;
            public event AdsOpenDelegate AdsOpen;
            #endregion

            #region public member
            /// <summary>
            /// Handed to webutl in the constructor, so the web layer and this worker see the same
            /// stop flag.
            /// </summary>
            public StopRequest stpreq = new StopRequest();
            private DownloadImageDelegate dlimgfunc;
            private PostDataDelegate postfunc;
            public WebUtility webutl = new WebUtility();
            #endregion
            /// <summary>
            /// Shares the stop request with the web helper and binds the downloader and poster
            /// delegates to its methods.
            /// </summary>
            public ChangeState(Form1 value)
            {
                this.mainform = value;
                webutl.stpreq = stpreq;
                this.dlimgfunc = webutl.DownloadImage;
                this.postfunc = webutl.PostData;
            }
            /// <summary>
            /// Each call creates a new thread. The parameter must be a Parameter, because the
            /// worker casts it without a check.
            /// </summary>
            public void Start(Object parameter)
            {
                this.ChangeStateThread = new Thread(ChangeStateThreadMain);

                this.ChangeStateThread.SetApartmentState(ApartmentState.STA);
                this.ChangeStateThread.Start(parameter);
            }
            private void ChangeStateThreadMain(Object parameter)
            {
                Parameter param = (Parameter)parameter;

                // Frame 0 is this method itself, so its signature is attached to exception
                // messages.
                StackTrace stackTrace = new StackTrace();
                string sFunctionName = stackTrace.GetFrame(0).GetMethod().ToString();

                for (int i = 0; i < param.DataList.Count; i++)
                {
                    RowData datum = param.DataList[i];

                    // Raised before the state check, so the row is announced even when it needs no
                    // change.
                    this.DispTitle(datum.RowIndex);

                    // Rows already in the target state are skipped but still counted by
                    // PerformStep.
                    if (datum.OldState != param.NewState)
                    {
                        try
                        {
                            // Starts at 1 so a row needing no deletion counts as success. After a
                            // deletion, a negative result ends the whole run without Complete,
                            // zero becomes a row error, and a positive value lets SetState run.
                            int retval = 1;

                            //--------------------------------
                            //Imageを取得 -> ディスク
                            //--------------------------------
                            mainform.SetItemImages(datum.Images, dlimgfunc);

                            //--------------------------------
                            //削除 注文中
                            //--------------------------------
                            if (datum.OldState == ItemData.StateType.Unsold)
                            {
                                // Deletion happens only when the matching setting is on for the
                                // target state, New or Template.
                                if (
                                    (mainform.setting.DelCloseOnChangeNew && param.NewState == ItemData.StateType.New) ||
                                    (mainform.setting.DelCloseOnChangeTemplate && param.NewState == ItemData.StateType.Template)
                                    )
                                {
                                    try
                                    {
                                        while (wtctstate.state == WaitCtrl.StateType.Wait)        //中断要求があれば待機(or終了)
                                        {
                                            if (stpreq.stop) return;
                                        }
                                        this.WaitState();   //中断可能状態表示用(締切済み削除だけ！！)
                                        if ((retval = DeleteMyCloseList(datum.AuctionId)) < 0) return;
                                    }
                                    catch (Exception ex)
                                    {
                                        // An exception during deletion ends the thread through
                                        // ExceptionExit, again without Complete.
                                        this.ExceptionExit(ex.Message + "\n" + sFunctionName);
                                        return;
                                    }
                                }
                            }

                            if (retval > 0)
                            {
                                this.SetState(param.NewState, datum);
                            }
                            else
                            {
                                this.SetError(datum.RowIndex, "商品削除失敗");
                            }
                        }
                        catch (Exception)
                        {
                            // Any other exception, including one from SetItemImages or SetState,
                            // is reported with the image-failure text, and the loop goes on to the
                            // next row.
                            this.SetError(datum.RowIndex, "画像取得失敗");
                        }
                    }
                    // Passes the count of rows handled so far, counting from 1.
                    this.PerformStep(i + 1);
                    // Stop is checked after the step, so the current row is counted; breaking here
                    // still raises Complete.
                    if (stpreq.stop) break;
                    if (interrupt == InterruptType.Ads)
                    {
                        this.AdsOpen();
                        interrupt = InterruptType.NA;
                    }
                }
                this.Complete();
            }
        }
    }
}
