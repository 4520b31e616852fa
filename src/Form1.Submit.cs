/*
 * Handles the item grid's toolbar actions, saving and loading the settings and the per-user item
 * list, and the form's side of submission. Submission runs on a worker thread inside submititem,
 * which calls back through the *Handler methods. These marshal onto the UI thread with BeginInvoke
 * and block in EndInvoke only when the worker needs an answer, such as the next checked row or the
 * result of an error dialog. PreSubmit locks the grid and toolbar and PostSubmit unlocks them, so
 * every run has to end in Complete. Form scraping goes through webBrowser1: the page text is
 * loaded, DocumentCompleted leads to GetFormElement, and tmrDoc limits how long the worker waits.
 * Also covers the settings dialog, help menu and category lookup.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Web;
using System.Text.RegularExpressions;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml;

namespace Resale
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Deletes the selected rows after a confirmation, then recounts templates and items
        /// because both labels depend on the rows that remain.
        /// </summary>
        private void tbtDel_Click(object sender, EventArgs e)
        {
            if (dgvItem.SelectedRows.Count >= 1)
            {
                if (MessageBox.Show("これらの商品を削除してよろしいですか？", Application.ProductName,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    foreach (DataGridViewRow row in dgvItem.SelectedRows)
                    {
                        // The grid's uncommitted new row cannot be removed, so it is skipped even
                        // when it is selected.
                        if (!row.IsNewRow)
                        {
                            dgvItem.Rows.Remove(row);
                        }
                    }
                    this.TemplateCount = GetTemplateCount();
                    lblItemCount.Text = GetItemCount().ToString();
                }
            }
        }

        /// <summary>
        /// Moves every selected row up one place by taking the row above it out and putting a copy
        /// back below it; the whole move is refused if any selected row is already at the top.
        /// </summary>
        private void tbtUp_Click(object sender, EventArgs e)
        {
            if (dgvItem.SelectedRows.Count > 0)
            {
                for (Int32 i = 0; i < dgvItem.SelectedRows.Count; i++)
                {
                    if (dgvItem.SelectedRows[i].Index == 0)
                        return;
                }

                DataGridViewRow rowCopy;

                // Scanning top-down keeps a selected block together: with rows 2 and 3 selected,
                // i=2 moves row 1 to index 2, then i=3 moves that same row to index 3, so the
                // block ends up at 1 and 2 with row 1 below it.
                for (Int32 i = 0; i < dgvItem.Rows.Count; i++)
                {
                    if (dgvItem.Rows[i].Selected)
                    {
                        // Clone copies the row's layout but not its cell values, so the loop below
                        // copies each value across.
                        rowCopy = (DataGridViewRow)dgvItem.Rows[i - 1].Clone();
                        for (Int32 j = 0; j < rowCopy.Cells.Count; j++)
                        {
                            rowCopy.Cells[j].Value = dgvItem.Rows[i - 1].Cells[j].Value;
                        }
                        dgvItem.Rows.RemoveAt(i - 1);
                        dgvItem.Rows.Insert(i, rowCopy);
                    }
                }
            }
        }

        /// <summary>
        /// Mirror image of tbtUp_Click: each selected row swaps with the row below it, and nothing
        /// moves if any selected row is already the last row.
        /// </summary>
        private void tbtDown_Click(object sender, EventArgs e)
        {
            if (dgvItem.SelectedRows.Count > 0)
            {
                for (Int32 i = 0; i < dgvItem.SelectedRows.Count; i++)
                {
                    if (dgvItem.SelectedRows[i].Index == dgvItem.Rows.Count - 1)
                        return;
                }

                DataGridViewRow rowCopy;

                // Scanning bottom-up is the mirror of tbtUp's top-down order and keeps a selected
                // block together as it moves down.
                for (Int32 i = (dgvItem.Rows.Count - 1); i >= 0; i--)
                {
                    if (dgvItem.Rows[i].Selected)
                    {
                        rowCopy = (DataGridViewRow)dgvItem.Rows[i + 1].Clone();
                        for (Int32 j = 0; j < rowCopy.Cells.Count; j++)
                        {
                            rowCopy.Cells[j].Value = dgvItem.Rows[i + 1].Cells[j].Value;
                        }
                        dgvItem.Rows.RemoveAt(i + 1);
                        dgvItem.Rows.Insert(i, rowCopy);
                    }
                }
            }
        }

        /// <summary>
        /// Checks every selected row for submission except templates, which must never be checked,
        /// then clears the selection and the current cell so no row stays highlighted.
        /// </summary>
        private void tbtCheck_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow row in dgvItem.SelectedRows)
            {
                if (((ItemData)row.Tag).state != (int)ItemData.StateType.Template)
                {
                    row.Cells["clmCheck"].Value = true;
                }
            }

            for (Int32 i = 0; i < dgvItem.Rows.Count; i++)
            {
                if (dgvItem.Rows[i].Selected)
                {
                    dgvItem.Rows[i].Selected = false;
                }
            }

            dgvItem.CurrentCell = null;
        }

        /// <summary>
        /// Same as tbtCheck_Click but unchecks; template rows are left as they are.
        /// </summary>
        private void tbtUncheck_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow row in dgvItem.SelectedRows)
            {
                if (((ItemData)row.Tag).state != (int)ItemData.StateType.Template)
                {
                    row.Cells["clmCheck"].Value = false;
                }
            }

            for (Int32 i = 0; i < dgvItem.Rows.Count; i++)
            {
                if (dgvItem.Rows[i].Selected)
                {
                    dgvItem.Rows[i].Selected = false;
                }
            }

            dgvItem.CurrentCell = null;
        }


        /// <summary>
        /// Reads the settings file next to the executable; any failure, such as a missing or
        /// unreadable file, returns false without a message and leaves it to the caller to decide
        /// what to do.
        /// </summary>
        private Boolean LoadSetting()
        {
            FileStream fs = null;
            try
            {
                fs = new FileStream(AppDomain.CurrentDomain.BaseDirectory + Application.ProductName + ".set", FileMode.Open);
                BinaryFormatter brf = new BinaryFormatter();
                setting.Deserialize(fs, brf);

                fs.Close();

                return true;
            }
            catch (Exception)
            {
                if (fs != null) fs.Close();
                return false;
            }
        }


        /// <summary>
        /// FileMode.Create truncates an existing file; any error is shown to the user but not
        /// rethrown.
        /// </summary>
        private void SaveSetting()
        {
            FileStream fs = null;
            try
            {
                fs = new FileStream(AppDomain.CurrentDomain.BaseDirectory + Application.ProductName + ".set", FileMode.Create);
                BinaryFormatter brf = new BinaryFormatter();
                setting.Serialize(fs, brf);

                fs.Close();
            }
            catch (Exception ex)
            {
                if (fs != null) fs.Close();
                MessageBox.Show(ex.Message, Application.ProductName,
                           MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }


        /// <summary>
        /// Loads the item list for the current user ID. The layout is a version string, a row
        /// count, then for each row its check flag followed by its ItemData. It returns false on a
        /// version mismatch or any error.
        /// </summary>
        private Boolean LoadData()
        {
            FileStream fs = null;
            try
            {
                // The grid is cleared before the file is opened, so a missing file or a mismatch
                // leaves the grid empty, and an error part-way through leaves only the rows read
                // so far.
                dgvItem.Rows.Clear();

                fs = new FileStream(AppDomain.CurrentDomain.BaseDirectory
                                                + setting.YahooJapanID + ".dat", FileMode.Open);
                BinaryFormatter brf = new BinaryFormatter();

                //データバージョンの確認
                if ((string)brf.Deserialize(fs) != dataver)
                {
                    fs.Close();
                    return false;
                }

                //データ件数
                Int32 count = (Int32)brf.Deserialize(fs);

                for (Int32 i = 0; i < count; i++)
                {
                    Boolean check = (Boolean)brf.Deserialize(fs);
                    ItemData data = new ItemData();
                    data.Deserialize(fs, brf);
                    Int32 idx = dgvItem.Rows.Add();
                    SetItemData(false, check, idx, data);
                }

                fs.Close();

                // SetReadOnly runs after all rows exist, so that it can apply its settings to the
                // full list.
                SetReadOnly();
                dgvItem.CurrentCell = null;

                return true;
            }
            catch (Exception)
            {
                if (fs != null) fs.Close();
                dgvItem.CurrentCell = null;
                return false;
            }
        }


        /// <summary>
        /// Writes the layout LoadData expects, in the same order: version, row count, then the
        /// check flag and ItemData for each row. The file is named after the current user ID, so
        /// this has to run before that ID changes.
        /// </summary>
        private void SaveData()
        {
            FileStream fs = null;
            try
            {
                fs = new FileStream(AppDomain.CurrentDomain.BaseDirectory
                                                + setting.YahooJapanID + ".dat", FileMode.Create);
                BinaryFormatter brf = new BinaryFormatter();

                //データバージョン
                brf.Serialize(fs, dataver);

                //データ件数
                brf.Serialize(fs, dgvItem.Rows.Count);

                foreach (DataGridViewRow row in dgvItem.Rows)
                {
                    brf.Serialize(fs, (Boolean)row.Cells["clmCheck"].Value);
                    ((ItemData)row.Tag).Serialize(fs, brf);
                }

                fs.Close();
            }
            catch (Exception ex)
            {
                if (fs != null) fs.Close();
                MessageBox.Show(ex.Message, Application.ProductName,
                           MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }


        #region SubmitItem

        /// <summary>
        /// Holding Ctrl when the button is clicked turns on debug mode; the 0x8000 bit of
        /// GetAsyncKeyState means the key is down right now. In debug mode each item error opens a
        /// detail dialog.
        /// </summary>
        private void tbtSubmit_Click(object sender, EventArgs e)
        {
            Boolean debugMode = false;

            if ((GetAsyncKeyState(Keys.ControlKey) & 0x8000) != 0)
            {
                debugMode = true;
                toolStripLabel6.Text = "Debug";
            }

            if (!IsLogin())
            {
                // A failed login returns before PreSubmit, so the toolbar and grid are never
                // locked and there is nothing to undo.
                if (!Login(setting.YahooJapanID, setting.Password))
                {
                    return;
                }
            }

            PreSubmit();

            submititem.Start(debugMode);
        }

        /// <summary>
        /// Locks the UI for a submission run and resets the worker's control state; PostSubmit is
        /// its exact counterpart.
        /// </summary>
        private void PreSubmit()
        {
            ClearError();
            toolStripStatusLabel1.Text = "";

            tbtImport.Enabled = false;
            tbtDel.Enabled = false;
            tbtUp.Enabled = false;
            tbtDown.Enabled = false;
            tbtCheck.Enabled = false;
            tbtUncheck.Enabled = false;
            tbtSubmit.Enabled = false;
            tdbChangeState.Enabled = false;
            tsbCopy.Enabled = false;

            dgvItem.ReadOnly = true;

            // Sorting is switched off while the worker holds row indexes (RowIndex, ItemComplete
            // and ItemError indexes), because a re-sort would point those at other rows.
            foreach (DataGridViewColumn col in dgvItem.Columns)
            {
                if (col.Visible)
                {
                    col.SortMode = DataGridViewColumnSortMode.NotSortable;
                }
            }

            toolStripProgressBar1.Value = 0;
            toolStripProgressBar1.Visible = true;
            tbtStop.Visible = true;

            // The combo's item order must match the ClosingMode values, because the selected index
            // is cast straight to the enum.
            submititem.closingmode = (ClosingMode)tcbClosingMode.SelectedIndex;
            if (submititem.closingmode == ClosingMode.Move)
            {
                StartElapsed();
            }

            // busy, the stop request and the interrupt flag are reset before submititem.Start, so
            // leftovers from an earlier run cannot stop this one.
            submititem.busy = true;
            submititem.stpreq.Reset();
            submititem.interrupt = InterruptType.NA;
        }

        /// <summary>
        /// Undoes PreSubmit once the worker reports Complete: stops the elapsed-time timer, cancels
        /// any submit countdown, then restores sorting and editing.
        /// </summary>
        private void PostSubmit()
        {
            StopElapsed();

            wtctsubmit.Cancel();
            dgvItem.CurrentCell = null;

            toolStripStatusLabel1.Text = "";
            toolStripLabel6.Text = "";

            toolStripProgressBar1.Visible = false;
            tbtStop.Visible = false;

            foreach (DataGridViewColumn col in dgvItem.Columns)
            {
                if (col.Visible)
                {
                    col.SortMode = DataGridViewColumnSortMode.Automatic;
                }
            }

            // The grid-wide ReadOnly is cleared first, and SetReadOnly then reapplies the
            // read-only state for each row or cell.
            dgvItem.ReadOnly = false;
            SetReadOnly();

            tbtImport.Enabled = true;
            tbtDel.Enabled = true;
            tbtUp.Enabled = true;
            tbtDown.Enabled = true;
            tbtCheck.Enabled = true;
            tbtUncheck.Enabled = true;
            tbtSubmit.Enabled = true;
            tdbChangeState.Enabled = true;
            tsbCopy.Enabled = true;

            submititem.busy = false;
        }

        private void ClearError()
        {
            foreach (DataGridViewRow row in dgvItem.Rows)
            {
                row.Cells["clmTitle"].ErrorText = "";
            }
        }

        private void tudSubmitInterval_ValueChanged(object sender, EventArgs e)
        {
            // The box's value becomes the wait count, the number of one-second steps
            // submititem_WaitSubmit counts down.
            wtctsubmit.count = (Int32)tudSubmitInterval.Value;
        }

        /// <summary>
        /// A mode change only matters during a run: it starts or stops the elapsed-time timer and
        /// passes the new mode to the worker. When idle, PreSubmit reads the combo anyway.
        /// </summary>
        private void tcbClosingMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (submititem.busy)
            {
                if (tcbClosingMode.SelectedIndex == (Int32)ClosingMode.Move)
                {
                    StartElapsed();
                }
                else
                {
                    StopElapsed();
                }

                submititem.closingmode = (ClosingMode)tcbClosingMode.SelectedIndex;
            }
        }

        /// <summary>
        /// Records the hour the run started and the closing-hour index chosen then, and locks the
        /// closing-time combo so that only the timer changes it.
        /// </summary>
        private void StartElapsed()
        {
            submititem.starthour = DateTime.Now.Hour;
            submititem.initendhour = tcbClosingTime.SelectedIndex;
            tcbClosingTime.Enabled = false;

            // ElapsedInterval is in seconds; the timer takes milliseconds.
            tmrElapsed.Interval = setting.ElapsedInterval * 1000;
            tmrElapsed.Enabled = true;
            tmrElapsed.Start();
        }

        private void StopElapsed()
        {
            tmrElapsed.Stop();
            tmrElapsed.Enabled = false;
            tcbClosingTime.Enabled = true;
        }

        /// <summary>
        /// In Move mode, shifts the closing-hour combo forward by the hours passed since the run
        /// began, so each item keeps the same lead time.
        /// </summary>
        private void tmrElapsed_Tick(object sender, EventArgs e)
        {
            // The interval is read again on every tick, so a change to ElapsedInterval applies
            // from the next tick.
            tmrElapsed.Interval = setting.ElapsedInterval * 1000;

            Int32 nowhour = DateTime.Now.Hour;
            // Adding 24 before the modulo keeps the result in 0–23 across midnight; for example,
            // initendhour 22, start 21, now 23 gives (22+23−21+24)%24 = 0.
            Int32 endhour = (submititem.initendhour + nowhour - submititem.starthour + 24) % 24;

            if (tcbClosingTime.SelectedIndex != endhour)
            {
                tcbClosingTime.SelectedIndex = endhour;
            }
        }

        /// <summary>
        /// Returns true when any row is still checked; it also makes the first such row current and
        /// shows its title in the status bar.
        /// </summary>
        private Boolean submititem_CheckItemData()
        {
            foreach (DataGridViewRow row in dgvItem.Rows)
            {
                if ((Boolean)row.Cells["clmCheck"].Value)
                {
                    dgvItem.CurrentCell = row.Cells["clmCheck"];
                    toolStripStatusLabel1.Text = ((ItemData)row.Tag).Title;
                    return true;
                }
            }
            return false;
        }


        private Boolean submititem_CheckItemDataHandler()
        {
            //別スレッドから呼び出し
            IAsyncResult result = this.BeginInvoke(new CheckItemDataDelegate(submititem_CheckItemData));
            // EndInvoke blocks the worker thread until the UI thread has run the check and
            // returned its answer.
            return (Boolean)this.EndInvoke(result);
        }

        /// <summary>
        /// Hands the worker the first checked row that passes the required-field and closing-time
        /// checks. A row that fails gets error text and is unchecked, so the next call moves on to
        /// the next row.
        /// </summary>
        private Boolean submititem_GetItemData(SubmitItem.RowData item)
        {
            //別スレッドから呼び出し。
            String chk;

            foreach (DataGridViewRow row in dgvItem.Rows)
            {
                if ((Boolean)row.Cells["clmCheck"].Value)
                {
                    item.RowIndex = row.Index;
                    // item.data is the same object as row.Tag, so the safe-delivery and closing
                    // values set below are written into the row's own data.
                    item.data = (ItemData)row.Tag;

                    //必須コードのチェック
                    if ((chk = CheckItemData(item.data)) == "")
                    {
                        //あんしん取引補助項目の設定
                        if (item.data.EscrowIcon == "1")
                        {
                            // Only escrow-flagged items get safe-delivery size and weight, taken
                            // from the item's chosen option text and the matching safe-delivery
                            // option list.
                            item.data.SafetyDeliverySize = GetSDBaggageInfo(GetOptionText((int)OptionType.Size, item.data.Size), optmems[(int)OptionType.sdSize]);
                            item.data.SafetyDeliveryWeight = GetSDBaggageInfo(GetOptionText((int)OptionType.Weight, item.data.Weight), optmems[(int)OptionType.sdWeight]);
                        }

                        //終了日時の設定
                        if (SetClosing(Int32.Parse(item.data.Duration), item.data))
                        {
                            // Returns on the first acceptable row; rows after it are left for
                            // later calls.
                            dgvItem.CurrentCell = row.Cells["clmCheck"];
                            toolStripStatusLabel1.Text = item.data.Title;
                            return true;
                        }
                        else
                        {
                            row.Cells["clmTitle"].ErrorText = "終了日時・範囲外";
                        }
                    }
                    else
                    {
                        row.Cells["clmTitle"].ErrorText = chk + "・未設定";
                    }

                    // Reached only after a failed check; unchecking keeps the row from being
                    // chosen again in this run.
                    row.Cells["clmCheck"].Value = false;
                }
            }
            return false;
        }


        /// <summary>
        /// Returns the label of the first required field that is empty, or "" when everything is
        /// set. Checks run in a fixed order, so only the first gap is reported.
        /// </summary>
        private String CheckItemData(ItemData data)
        {
            //必須コードのチェック
            if (data.CategoryID == "") { return "カテゴリID"; }
            if (data.Title == "") { return "タイトル"; }
            if (data.Description == "") { return "説明"; }
            // A price counts as given when either the start price or the buy-now price is filled
            // in.
            if (data.Initprice == "" && data.Bidorbuy == "") { return "価格"; }
            if (data.Quantity == "") { return "個数"; }
            if (data.Duration == "") { return "期間"; }
            if (data.LocationCode == "") { return "商品発送元の地域"; }
            if (data.ChargeForShipping == "") { return "送料負担"; }
            if (data.ShipTime == "") { return "代金先払い、後払い"; }

            //決済方法のチェック
            if (data.YBankIcon == "" && data.EasyPaymentIcon == "" && data.Bank == "" && data.CashRegistration == "" && data.CashOnDelivery == "") { return "決済方法"; }

            if (data.Condition == "") { return "商品の状態"; }
            if (data.Allowed == "") { return "返品の可否"; }

            return "";

        }


        /// <summary>
        /// Sets the item's closing day count and hour and returns false when they fall outside the
        /// allowed range and correction is off.
        /// </summary>
        private Boolean SetClosing(Int32 duration, ItemData data)
        {
            //終了日時の設定

            //終了日時設定の初期化
            Int32 nowhour = DateTime.Now.Hour;
            // The combo's selected index is used directly as the hour of day.
            Int32 endhour = tcbClosingTime.SelectedIndex;

            //終了時刻が開始時の終了時刻より前に移動していれば、期間を1日延ばす。
            if (submititem.closingmode == ClosingMode.Move)
            {
                // If Move mode has already carried the closing hour past midnight (it is now below
                // the index chosen at the start), the end moves to the next day, so a day is
                // added.
                if (endhour < submititem.initendhour)
                {
                    duration++;
                }
            }

            // Durations over seven days are never allowed; at exactly seven days and before noon,
            // the closing hour may be at most twelve hours after the current hour. For example, at
            // 9:00 a 7-day item closing at 22 fails because 22 > 21.
            Boolean allowed = (duration <= 7);

            if (allowed && duration == 7 && nowhour < 12)
            {
                allowed = (endhour <= (nowhour + 12));
            }

            if (!allowed)
            {
                if (setting.CorrectClosing)
                {
                    // With correction on, the item is clamped to seven days and to twelve hours
                    // after now, capped at 23; for example, at 14:00, 14+12=26 gives 23.
                    duration = 7;
                    endhour = Math.Min(nowhour + 12, 23);
                }
                else
                {
                    return false;
                }
            }

            // Both values are stored as strings in the item data.
            data.ClosingDate = duration.ToString();
            data.ClosingTime = endhour.ToString();

            return true;
        }

        //あんしん取引サイズ補正
        private String GetSDBaggageInfo(String key, System.Collections.Specialized.NameValueCollection namval)
        {
            //keyから最大数を取得
            String result = "";
            // An empty key yields "".
            if (key != "")
            {
                Regex regex = new Regex(@"[^0-9]");
                String replacement;
                // Only the digits of the key are kept and parsed as the size or weight bound.
                Int32 n = Int32.Parse(regex.Replace(key, ""));
                // A key that starts with a digit has 1 added before matching; for example, "60cm"
                // becomes 61.
                if (key[0] >= '0' && key[0] <= '9') n++;        //「以下」の値のため

                //リストから「以下」の数を取得
                Int32[] arrnum = new Int32[namval.AllKeys.Length];
                for (Int32 i = 0; i < arrnum.Length; i++)
                {
                    // List entries without digits become 0, and no bound n of 1 or more ever
                    // matches them.
                    replacement = regex.Replace(namval.GetKey(i), "");
                    if (replacement != "")
                    {
                        arrnum[i] = Int32.Parse(replacement);
                    }
                    else
                    {
                        //「以上」「指定なし」
                        arrnum[i] = 0;
                    }
                }

                //「以下」の値以下 = 最小の「以下」を探す
                for (Int32 i = 0; i < arrnum.Length; i++)
                {
                    // Takes the first entry whose bound is at least n, so this relies on the list
                    // being in ascending order. For example, with n=61 and bounds 60 and 80, the
                    // entry for 80 is chosen.
                    if (n <= arrnum[i])
                    {
                        result = namval.GetValues(i)[0];
                        break;
                    }
                }
            }

            // "" is also returned when no entry is large enough.
            return result;
        }

        private Boolean submititem_GetItemDataHandler(SubmitItem.RowData item)
        {
            //別スレッドから呼び出し
            GetItemDataDelegate method = new GetItemDataDelegate(submititem_GetItemData);

            Object[] param = new object[1];
            param[0] = item;

            IAsyncResult result = this.BeginInvoke(method, param);

            // The worker waits here until the UI thread has picked the row and filled item.
            return (Boolean)this.EndInvoke(result);
        }

        /// <summary>
        /// Runs when the document loaded by submititem_GetFormElement completes. It finds the
        /// button whose value equals feparam.key, walks up to its enclosing form and collects that
        /// form's submitted name/value pairs into feparam.
        /// </summary>
        private Boolean GetFormElement(HtmlDocument doc, SubmitItem.FormElementParam feparam)
        {
            //別スレッドから呼び出し

            //Webサーバーにリクエストし終えているタイミングで呼び出し
            if (submititem.doccmp)
            {
                // The timer is stopped here so it cannot fire and set doccmp false while the form
                // is being read.
                tmrDoc.Stop();
                tmrDoc.Enabled = false;
            }
            else
            {
                return false;
            }

            //HTMLからキーを探す
            HtmlElementCollection elemcin = doc.GetElementsByTagName("input");
            HtmlElementCollection elemcfm, elemopt;
            HtmlElement elemfind = null;

            Boolean found = false;
            for (Int32 i = 0; i < elemcin.Count; i++)
            {
                // Only button and submit inputs are compared with the key; the first one whose
                // value matches ends the search, whether or not a form is found above it.
                String typearg = elemcin[i].GetAttribute("type").ToLower();
                if (typearg == "button" || typearg == "submit")
                {
                    if (elemcin[i].GetAttribute("value") == feparam.key)
                    {
                        elemfind = elemcin[i];
                        // The button's markup is kept in feparam.tag only when an enclosing form
                        // turns out to exist.
                        String str = elemfind.OuterHtml;
                        //親検索
                        do
                        {
                            elemfind = elemfind.Parent;
                            if (elemfind.TagName == "FORM")
                            {
                                found = true;
                                feparam.tag = str;
                                break;
                            }
                            // HTML is the root: it has no parent to go on to.
                        } while (elemfind.TagName != "HTML" && !elemfind.Equals(elemfind.Parent));

                        break;
                    }
                }
            }

            if (!found)
            {
                return false;
            }

            //データ収集（formはelemfind、既に決まっている）

            elemcfm = elemfind.GetElementsByTagName("input");
            // Unnamed inputs are skipped. Checkboxes and radios are included only when checked,
            // text and hidden fields always, and other input types never.
            foreach (HtmlElement elem in elemcfm)
            {
                if (elem.GetAttribute("name") != "")
                {
                    switch (elem.GetAttribute("type").ToLower())
                    {
                        case "checkbox":
                        case "radio":
                            if (elem.GetAttribute("checked").ToLower() != "true")
                            {
                                break;
                            }
                            feparam.elem.Add(elem.GetAttribute("name"), elem.GetAttribute("value"));
                            break;
                        case "text":
                        case "hidden":
                            feparam.elem.Add(elem.GetAttribute("name"), elem.GetAttribute("value"));
                            break;
                        default:
                            break;
                    }
                }
            }

            // Every selected option of a named select is added; if none is selected, the first
            // option's value is used, or "" when there are no options.
            elemcfm = elemfind.GetElementsByTagName("select");
            foreach (HtmlElement elem in elemcfm)
            {
                if (elem.GetAttribute("name") != "")
                {
                    elemopt = elem.GetElementsByTagName("option");
                    //selected="selected"のvalue取得
                    found = false;
                    foreach (HtmlElement chld in elemopt)
                    {
                        if (chld.GetAttribute("selected").ToLower() == "true")
                        {
                            feparam.elem.Add(elem.GetAttribute("name"), chld.GetAttribute("value"));
                            found = true;
                        }
                    }

                    //selected="selected"はなかった
                    if (!found)
                    {
                        //最初の値、なければ空
                        if (elemopt.Count > 0)
                        {
                            feparam.elem.Add(elem.GetAttribute("name"), elemopt[0].GetAttribute("value"));
                        }
                        else
                        {
                            feparam.elem.Add(elem.GetAttribute("name"), "");
                        }
                    }
                }
            }

            elemcfm = elemfind.GetElementsByTagName("textarea");
            foreach (HtmlElement elem in elemcfm)
            {
                if (elem.GetAttribute("name") != "")
                {
                    // Textareas send their inner text; null text becomes "".
                    feparam.elem.Add(elem.GetAttribute("name"), elem.InnerText == null ? "" : elem.InnerText);
                }
            }

            // Returning true tells the caller that feparam is complete.
            return true;

        }

        /// <summary>
        /// Prepares a scrape: records the job in webBrowser1.Tag, starts the timeout, then loads
        /// the HTML. Setting DocumentText starts the load that raises DocumentCompleted.
        /// </summary>
        private void submititem_GetFormElement(String text, SubmitItem.FormElementParam feparam)
        {
            //DocumentCompleteイベントで動作する
            DocumentCompletedParam docparam = (DocumentCompletedParam)webBrowser1.Tag;
            docparam.SetMember(DocumentCompletedMode.GetFormElement, feparam);

            // doccmp and the timer are set before the text is loaded, so even a document that
            // never completes is ended by tmrDoc_Tick.
            submititem.doccmp = true;
            tmrDoc.Interval = setting.DoccmpTimeout * 1000;
            tmrDoc.Enabled = true;
            tmrDoc.Start();
            webBrowser1.DocumentText = text;
            return;
        }

        /// <summary>
        /// Timeout for a scrape: doccmp becomes false so a late GetFormElement does nothing, and
        /// manualEvent is set to wake the waiting worker.
        /// </summary>
        private void tmrDoc_Tick(object sender, EventArgs e)
        {
            tmrDoc.Stop();
            tmrDoc.Enabled = false;
            submititem.doccmp = false;
            submititem.manualEvent.Set();
        }

        private void submititem_GetFormElementHandler(String text, SubmitItem.FormElementParam feparam)
        {
            //別スレッドから呼び出し
            GetFormElementDelegate method = new GetFormElementDelegate(submititem_GetFormElement);

            Object[] param = new object[2];
            param[0] = text;
            param[1] = feparam;

            // No EndInvoke here: the worker waits on manualEvent, which the scrape or the timeout
            // sets.
            this.BeginInvoke(method, param);
        }

        private void submititem_WaitSubmit()
        {
            // Counts down in one-second steps, up to the interval box's value, showing the time
            // left in tlbRemaining.
            wtctsubmit.Wait(1000, (Int32)tudSubmitInterval.Value, tlbRemaining);
        }

        private void submititem_WaitSubmitHandler()
        {
            // The state is set on the calling thread before posting, so it already reads Wait when
            // this returns, before the UI thread starts the countdown.
            wtctsubmit.state = WaitCtrl.StateType.Wait;
            this.BeginInvoke(new WaitSubmitDelegate(submititem_WaitSubmit));
        }

        private void submititem_ItemComplete(Int32 index)
        {
            // BeginInvoke calls run in the order posted, so the next GetItemData already sees this
            // row gone and the indexes shifted.
            dgvItem.Rows.RemoveAt(index);
            lblItemCount.Text = GetItemCount().ToString();
            dgvItem.CurrentCell = null;
        }

        private void submititem_ItemCompleteHandler(Int32 index)
        {
            ItemCompleteDelegate method = new ItemCompleteDelegate(submititem_ItemComplete);

            Object[] param = new object[1];
            param[0] = index;

            this.BeginInvoke(method, param);
        }

        /// <summary>
        /// Marks the failed row and, in debug mode, shows the error details. It returns true when
        /// the dialog is closed with anything but OK, and always false outside debug mode.
        /// </summary>
        private Boolean submititem_ItemError(Boolean dmode, Int32 index, String header, String detail, String page)
        {
            DataGridViewRow row = dgvItem.Rows[index];

            // Unchecking keeps GetItemData and CheckItemData from offering the row again in this
            // run.
            row.Cells["clmCheck"].Value = false;
            row.Cells["clmTitle"].ErrorText = header;

            // In command-line execution the title and error header also go to the log.
            if (cmdlin.IsExec)
            {
                cmdlin.SetLog(((ItemData)row.Tag).Title + " (" + header + ")");
            }

            if (dmode)
            {
                dlgErrorInfo dlg = new dlgErrorInfo();
                dlg.Title = ((ItemData)row.Tag).Title;
                dlg.Header = header;
                dlg.Detail = detail;
                dlg.Page = page;
                return (dlg.ShowDialog() != DialogResult.OK);
            }

            return false;
        }

        private Boolean submititem_ItemErrorHandler(Boolean dmode, Int32 index, String header, String detail, String page)
        {
            ItemErrorDelegate method = new ItemErrorDelegate(submititem_ItemError);

            Object[] param = new object[5];
            param[0] = dmode;
            param[1] = index;
            param[2] = header;
            param[3] = detail;
            param[4] = page;

            IAsyncResult result = this.BeginInvoke(method, param);

            // The worker blocks until the user has dealt with the debug dialog, if there is one.
            return (Boolean)this.EndInvoke(result);
        }

        /// <summary>
        /// Ends a run. In the GUI it shows the message and then unlocks. From the command line it
        /// unlocks without a message, logs only the stop message, and moves on to the next
        /// command-line step when executing.
        /// </summary>
        private void submititem_Complete(String msg)
        {
            if (!cmdlin.IsCommandLine)
            {
                // The message box is modal, so in the GUI the controls stay locked until the user
                // dismisses it.
                MessageBox.Show(msg, Application.ProductName,
                            MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                PostSubmit();
            }
            else
            {
                PostSubmit();

                if (msg == "停止しました。")
                {
                    cmdlin.SetLog(msg);
                }

                if (cmdlin.IsExec)
                {
                    CmdlinStep();
                }
            }
        }

        private void submititem_CompleteHandler(String msg)
        {
            SubmitItemCompleteDelegate method = new SubmitItemCompleteDelegate(submititem_Complete);

            Object[] param = new object[1];
            param[0] = msg;

            this.BeginInvoke(method, param);
        }

        private void submititem_StartRetrySubmit(String msg)
        {
            toolStripStatusLabel1.Image = imageList1.Images["Exception"];
            toolStripStatusLabel1.Text = msg;
            toolStripStatusLabel3.Text = "リトライ：";
            // Shows the retry number and counts down setting.Retry.interval seconds in one-second
            // steps.
            toolStripStatusLabel6.Text = rtctsubmit.count.ToString() + "回";
            rtctsubmit.wtctrl.Wait(1000, setting.Retry.interval, toolStripStatusLabel7);
        }

        private void submititem_StartRetrySubmitHandler(String msg)
        {
            // Set before posting for the same reason as in submititem_WaitSubmitHandler: the
            // worker sees Wait straight away.
            rtctsubmit.wtctrl.state = WaitCtrl.StateType.Wait;

            StartRetrySubmitDelegate method = new StartRetrySubmitDelegate(submititem_StartRetrySubmit);

            Object[] param = new object[1];
            param[0] = msg;

            this.BeginInvoke(method, param);
        }

        private void submititem_EndRetrySubmit()
        {
            // Cancels any countdown still running and clears the retry fields from the status bar.
            rtctsubmit.wtctrl.Cancel();
            toolStripStatusLabel1.Image = null;
            toolStripStatusLabel1.Text = "";
            toolStripStatusLabel3.Text = "";
            toolStripStatusLabel6.Text = "";
        }

        private void submititem_EndRetrySubmitHandler()
        {
            this.BeginInvoke(new EndRetrySubmitDelegate(submititem_EndRetrySubmit));
        }


        #endregion


        #region 基本機能

        /// <summary>
        /// The dialog edits a copy of the settings, and it is limited while a worker is busy. On OK
        /// with a different user ID, the old user's items are saved and the new user's items
        /// loaded, and the session is renewed.
        /// </summary>
        private void tbtSetting_Click(object sender, EventArgs e)
        {
            dlgSetting dlg = new dlgSetting();
            dlg.SetEnabled(!IsBusy());
            dlg.setting.Copy(setting);

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                //コピー前にユーザーIDを確認
                Boolean idChanged = (setting.YahooJapanID != dlg.setting.YahooJapanID);
                // Checked before setting.Copy, because after the copy the old ID is gone.
                if (idChanged)
                {
                    //ユーザーIDを切り替える前に、前のユーザーIDの商品を保存しておく。
                    SaveData();

                    if (setting.DelDisuseImage)
                    {
                        // An empty old ID has no image set to clean up.
                        if (setting.YahooJapanID != "")
                        {
                            DelDisuseImage(setting.YahooJapanID);
                        }
                    }
                }

                setting.Copy(dlg.setting);

                if (idChanged)
                {
                    this.Text = setting.YahooJapanID + " - " + Application.ProductName;
                    // Reads the new ID's file; if there is none, the grid stays empty.
                    LoadData();
                    this.TemplateCount = GetTemplateCount();
                    lblItemCount.Text = GetItemCount().ToString();

                    Logout();
                    // When no stored response is found, the user is asked whether to request a
                    // token before logging in.
                    if (!LoadResponse())
                    {
                        if (MessageBox.Show("Yahoo JAPAN ID '" + setting.YahooJapanID + "' は Session Handle を取得していません。取得しますか？",
                                    Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        {
                            GetRequestToken();
                        }
                    }
                    Login(setting.YahooJapanID, setting.Password);
                }
            }
        }


        /// <summary>
        /// Menu items are told apart by name: "version" opens the version dialog, and any other
        /// item named "helpitem" plus a number opens that entry of hlpcol.
        /// </summary>
        private void tmiHelp_Click(object sender, EventArgs e)
        {
            String name = ((ToolStripMenuItem)sender).Name;

            if (name == "version")
            {
                dlgVersion dlg = new dlgVersion();
                dlg.Version = Application.ProductName + " v.2.0.5";
                dlg.Copyright = "Copyright by " + Application.CompanyName;
                dlg.ShowDialog();
            }
            else
            {
                // The number after "helpitem" is the hlpcol index; for example, "helpitem2" opens
                // hlpcol[2].
                Int32 helpIndex = Int32.Parse(name.Replace("helpitem", ""));
                try
                {
                    // Process.Start with a URL opens it in the default handler; any failure is
                    // shown in a message box.
                    System.Diagnostics.Process.Start(hlpcol[helpIndex].url);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, Application.ProductName,
                               MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
        }


        /// <summary>
        /// Reads the category-tree XML for id from the auction web service. With child false, it
        /// returns the category itself; with child true, it returns its child categories. Each text
        /// node is held in text and assigned when the matching end tag is reached.
        /// </summary>
        public List<CategoryInfo> GetCategory(Boolean child, String id)
        {
            String text = "";
            Boolean done = false;

            List<CategoryInfo> lstcat = new List<CategoryInfo>();
            CategoryInfo info = null;

            // With child false, one entry collects the category's own fields and is added when
            // ChildCategoryNum starts, so later child fields find info null and are dropped.
            if (!child)
            {
                info = new CategoryInfo();
            }

            XmlReader reader = null;
            try
            {
                reader
                    = XmlReader.Create("http://auctions.yahooapis.jp/AuctionWebService/V2/categoryTree?" +
                                         "appid=" + execYDN.appid + "&category=" + id);
                while (!done)
                {
                    reader.Read();

                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            // With child true, info stays null until each ChildCategory starts, so
                            // the parent's own fields are skipped.
                            if (reader.LocalName == "ChildCategoryNum")
                            {
                                if (info != null)
                                {
                                    lstcat.Add(info);
                                    info = null;
                                }
                            }
                            else if (reader.LocalName == "ChildCategory" && child)
                            {
                                info = new CategoryInfo();
                            }
                            else if (reader.LocalName == "Error")
                            {
                                // An Error element stops reading, and whatever has been collected
                                // so far is returned.
                                done = true;
                            }
                            break;

                        case XmlNodeType.Text:
                            text = reader.Value;
                            break;

                        case XmlNodeType.EndElement:
                            switch (reader.LocalName)
                            {
                                case "CategoryId":
                                    if (info != null) info.id = text;
                                    break;
                                case "CategoryName":
                                    if (info != null) info.name = text;
                                    break;
                                case "NumOfAuctions":
                                    // Int32.Parse throws on non-numeric text, and the catch below
                                    // turns that into the method's exception.
                                    if (info != null) info.nauctions = Int32.Parse(text);
                                    break;
                                case "CategoryPath":
                                    if (info != null) info.path = text;
                                    break;
                                case "CategoryIdPath":
                                    // The comma-separated ID path becomes an array; for example,
                                    // "0,1,2" gives three entries.
                                    if (info != null) info.idpath = text.Split(',');
                                    break;
                                case "IsLeaf":
                                    if (info != null) info.leaf = (text == "true");
                                    break;
                                case "IsLink":
                                    if (info != null) info.link = (text == "true");
                                    break;
                                case "ChildCategory":
                                    if (info != null)
                                    {
                                        lstcat.Add(info);
                                        info = null;
                                    }
                                    break;
                                case "Result":
                                    if (info != null)
                                    {
                                        lstcat.Add(info);
                                        info = null;
                                    }
                                    // The closing Result tag ends the read after adding any entry
                                    // still pending.
                                    done = true;
                                    break;
                            }
                            break;

                        case XmlNodeType.None:
                            // Read leaves NodeType at None at the end of the stream, which also
                            // ends the loop.
                            done = true;
                            break;

                        case XmlNodeType.Attribute:
                            break;
                    }
                }

                reader.Close();
                return lstcat;
            }
            catch (Exception ex)
            {
                if (reader != null) reader.Close();
                StackTrace s = new StackTrace();
                // Frame 0 of a new StackTrace is this method, so the rethrown message names
                // GetCategory; the original exception type and stack are not kept.
                throw new Exception(ex.Message + "\n場所 " + s.GetFrame(0).GetMethod().ToString());
            }
        }


        /// <summary>
        /// Opens the category picker on the ID kept in the context menu's Tag. On OK it writes the
        /// chosen ID and path into the data of every selected cell's row and into the cell itself,
        /// with the path as the tooltip.
        /// </summary>
        private void tmiSelCategory_Click(object sender, EventArgs e)
        {
            dlgCategory dlg = new dlgCategory(this);
            dlg.selectedid = (String)contextMenuStrip2.Tag;

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                ItemData data;
                foreach (DataGridViewCell cell in dgvItem.SelectedCells)
                {
                    data = (ItemData)dgvItem.Rows[cell.RowIndex].Tag;
                    data.CategoryID = dlg.selectedid;
                    data.CategoryPath = dlg.selectedpath;
                    cell.Value = dlg.selectedid;
                    cell.ToolTipText = dlg.selectedpath;
                }

                // Deselecting in a separate loop avoids changing SelectedCells while the loop
                // above is still enumerating it.
                foreach (DataGridViewCell cell in dgvItem.SelectedCells)
                {
                    cell.Selected = false;
                }
            }
        }
        #endregion
    }
}
