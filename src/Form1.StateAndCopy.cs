using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Resale
{
	public partial class Form1 : System.Windows.Forms.Form
	{
		#region 作業の共通処理

		/// <summary>
		/// Stops every worker that is running. A wait of the import or state-change thread is
		/// cancelled before the stop is set, so the thread leaves its wait loop and still reports
		/// the stop through its Complete.
		/// </summary>
		private void tbtStop_Click(object sender, EventArgs e)
		{
			if (closeditem.busy)
			{
				wtctclosed.Cancel();
				closeditem.stpreq.Set(0);
			}
			if (submititem.busy)
				submititem.stpreq.Set(0);
			if (changestate.busy)
			{
				changestate.wtctstate.Cancel();
				changestate.stpreq.Set(0);
			}
			if (copyitem.busy)
				copyitem.stpreq.Set(0);
			if (imageobj.busy)
				imageobj.stpreq.Set(0);
		}

		private bool IsBusy()
		{
			return closeditem.busy || submititem.busy || changestate.busy || imageobj.busy || copyitem.busy;
		}

		/// <summary>
		/// Rows that are not templates. TemplateCount must be up to date, so callers set it from
		/// GetTemplateCount first whenever templates may have changed.
		/// </summary>
		private int GetItemCount()
		{
			return dgvItem.Rows.Count - TemplateCount;
		}

		private int GetTemplateCount()
		{
			int n = 0;
			foreach (DataGridViewRow row in dgvItem.Rows)
			{
				if (((ItemData)row.Tag).state == (int)ItemData.StateType.Template)
					++n;
			}
			return n;
		}

		/// <summary>
		/// Setting dgvItem.ReadOnly to true clears the columns' own ReadOnly, so this puts them
		/// back: only the columns that CellBeginEdit/CellValidated handle are typed into. A
		/// template is never submitted, so its check box is locked.
		/// </summary>
		private void SetReadOnly()
		{
			string[] editable = { "clmCheck", "clmTitle", "clmCategory", "clmInitprice", "clmBidorbuy",
				"clmQuantity", "clmDuration", "clmResubmit", "clmReserved", "clmFeaturedAmount" };
			foreach (DataGridViewColumn col in dgvItem.Columns)
				col.ReadOnly = Array.IndexOf(editable, col.Name) < 0;
			foreach (DataGridViewRow row in dgvItem.Rows)
				row.Cells["clmCheck"].ReadOnly = ((ItemData)row.Tag).state == (int)ItemData.StateType.Template;
		}

		/// <summary>
		/// Locks the grid and the toolbar for a worker that walks rows by index (change state,
		/// copy), or gives them back. The progress bar counts the rows.
		/// </summary>
		private void SetWorking(bool working, int count)
		{
			if (working)
			{
				ClearError();
				toolStripStatusLabel1.Text = "";
				toolStripProgressBar1.Value = 0;
				toolStripProgressBar1.Minimum = 0;
				toolStripProgressBar1.Maximum = count;
			}
			else
			{
				toolStripStatusLabel1.Text = "";
				TemplateCount = GetTemplateCount();
				lblItemCount.Text = GetItemCount().ToString();
			}
			tbtImport.Enabled = !working;
			tcbClosedItem.Enabled = !working;
			tbtDel.Enabled = !working;
			tbtUp.Enabled = !working;
			tbtDown.Enabled = !working;
			tbtCheck.Enabled = !working;
			tbtUncheck.Enabled = !working;
			tbtSubmit.Enabled = !working;
			tdbChangeState.Enabled = !working;
			tsbCopy.Enabled = !working;
			dgvItem.ReadOnly = working;
			foreach (DataGridViewColumn col in dgvItem.Columns)
			{
				if (col.Visible)
					col.SortMode = working ? DataGridViewColumnSortMode.NotSortable : DataGridViewColumnSortMode.Automatic;
			}
			if (!working)
				SetReadOnly();
			toolStripProgressBar1.Visible = working;
			tbtStop.Visible = working;
		}

		/// <summary>
		/// The selected rows in grid order.
		/// </summary>
		private List<int> GetSelectedRowIndexes()
		{
			List<int> rows = new List<int>();
			foreach (DataGridViewRow row in dgvItem.SelectedRows)
				rows.Add(row.Index);
			rows.Sort();
			return rows;
		}

		private void DispTitle(int index)
		{
			toolStripStatusLabel1.Text = ((ItemData)dgvItem.Rows[index].Tag).Title;
		}

		private void SetProgress(int value)
		{
			toolStripProgressBar1.Value = value;
		}

		private bool SetRowError(int index, string msg)
		{
			dgvItem["clmTitle", index].ErrorText = msg;
			return true;
		}

		#endregion

		#region ステート変更

		private void tmiNewState_Click(object sender, EventArgs e)
		{
			StartChangeState(ItemData.StateType.New);
		}

		private void tmiTemplateState_Click(object sender, EventArgs e)
		{
			StartChangeState(ItemData.StateType.Template);
		}

		private void StartChangeState(ItemData.StateType newstate)
		{
			ChangeState.Parameter param = new ChangeState.Parameter(newstate);
			bool unsold = false;
			foreach (int i in GetSelectedRowIndexes())
			{
				ItemData data = (ItemData)dgvItem.Rows[i].Tag;
				ChangeState.RowData row = new ChangeState.RowData();
				row.RowIndex = i;
				row.OldState = (ItemData.StateType)data.state;
				row.AuctionId = data.AuctionID;
				row.Images[0] = data.Image1.path;
				row.Images[1] = data.Image2.path;
				row.Images[2] = data.Image3.path;
				param.DataList.Add(row);
				if (row.OldState == ItemData.StateType.Unsold && row.OldState != newstate)
					unsold = true;
			}
			if (param.DataList.Count == 0)
				return;
			// Deleting the closed listing goes through the Web API, so it needs the session
			// handle.
			bool delete = newstate == ItemData.StateType.New ? setting.DelCloseOnChangeNew : setting.DelCloseOnChangeTemplate;
			if (unsold && delete && !ReadyOAuth())
				return;

			PreChangeState(param.DataList.Count);
			changestate.Start(param);
		}

		private void PreChangeState(int count)
		{
			SetWorking(true, count);
			changestate.busy = true;
			changestate.stpreq.Reset();
			changestate.interrupt = InterruptType.NA;
		}

		private void PostChangeState()
		{
			SetWorking(false, 0);
			changestate.busy = false;
		}

		private void changestate_DispTitleHandler(int index)
		{
			BeginInvoke(new DispTitleDelegate(DispTitle), new object[] { index });
		}

		/// <summary>
		/// The row takes the new state and the image paths that SetItemImages made local. The
		/// thumbnails stay, as the pictures are the same.
		/// </summary>
		private bool changestate_SetState(ItemData.StateType newstate, ChangeState.RowData data)
		{
			int idx = data.RowIndex;
			ItemData itm = (ItemData)dgvItem.Rows[idx].Tag;
			itm.state = (int)newstate;
			itm.Image1.path = data.Images[0];
			itm.Image2.path = data.Images[1];
			itm.Image3.path = data.Images[2];
			dgvItem["clmState", idx].Value = imageList2.Images[itm.state];
			if (newstate == ItemData.StateType.Template)
			{
				dgvItem["clmCheck", idx].Value = false;
				if (dgvItem.CurrentCell != null && dgvItem.CurrentCell.RowIndex == idx)
					dgvItem.CurrentCell = null;
				dgvItem.Rows[idx].Visible = tmiTemplateVisible.Checked;
			}
			return true;
		}
		private bool changestate_SetStateHandler(ItemData.StateType newstate, ChangeState.RowData data)
		{
			IAsyncResult ar = BeginInvoke(new SetStateDelegate(changestate_SetState), new object[] { newstate, data });
			return (bool)EndInvoke(ar);
		}

		private bool changestate_SetErrorHandler(int index, string msg)
		{
			IAsyncResult ar = BeginInvoke(new SetErrorDelegate(SetRowError), new object[] { index, msg });
			return (bool)EndInvoke(ar);
		}

		private void changestate_PerformStepHandler(int value)
		{
			BeginInvoke(new PerformStepDelegate(SetProgress), new object[] { value });
		}

		private void changestate_CompleteHandler()
		{
			BeginInvoke(new ChangeStateCompleteDelegate(PostChangeState));
		}

		private void changestate_ExceptionExit(string msg)
		{
			MessageBox.Show(msg, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			PostChangeState();
		}
		private void changestate_ExceptionExitHandler(string msg)
		{
			BeginInvoke(new ChangeStateExceptionDelegate(changestate_ExceptionExit), new object[] { msg });
		}

		/// <summary>
		/// Spaces the Web API calls: the next deletion waits WaitYDNApi milliseconds.
		/// </summary>
		private void changestate_WaitState()
		{
			changestate.wtctstate.Wait(setting.WaitYDNApi, 1, null);
		}
		private void changestate_WaitStateHandler()
		{
			// Set on the calling thread, so the wait is in force before the UI thread runs.
			changestate.wtctstate.state = WaitCtrl.StateType.Wait;
			BeginInvoke(new WaitStateDelegate(changestate_WaitState));
		}

		private void changestate_StartRetryState(string msg)
		{
			RetryCtrl rc = changestate.webutl.retryctrl;
			toolStripStatusLabel1.Image = imageList1.Images["Exception"];
			toolStripStatusLabel1.Text = msg;
			toolStripStatusLabel3.Text = "リトライ：";
			toolStripStatusLabel6.Text = rc.count.ToString() + "回";
			rc.wtctrl.Wait(1000, setting.Retry.interval, toolStripStatusLabel7);
		}
		private void changestate_StartRetryStateHandler(string msg)
		{
			changestate.webutl.retryctrl.wtctrl.state = WaitCtrl.StateType.Wait;
			BeginInvoke(new StartRetryStateDelegate(changestate_StartRetryState), new object[] { msg });
		}

		private void EndRetry(RetryCtrl rc)
		{
			rc.wtctrl.Cancel();
			toolStripStatusLabel1.Image = null;
			toolStripStatusLabel1.Text = "";
			toolStripStatusLabel3.Text = "";
			toolStripStatusLabel6.Text = "";
		}
		private void changestate_EndRetryState()
		{
			EndRetry(changestate.webutl.retryctrl);
		}
		private void changestate_EndRetryStateHandler()
		{
			BeginInvoke(new EndRetryStateDelegate(changestate_EndRetryState));
		}

		#endregion

		#region コピー

		private void tsbCopy_ButtonClick(object sender, EventArgs e)
		{
			CopyItem.Parameter param = new CopyItem.Parameter();
			foreach (int i in GetSelectedRowIndexes())
			{
				ItemData data = (ItemData)dgvItem.Rows[i].Tag;
				CopyItem.RowData row = new CopyItem.RowData();
				row.RowIndex = i;
				row.Images[0] = data.Image1.path;
				row.Images[1] = data.Image2.path;
				row.Images[2] = data.Image3.path;
				param.DataList.Add(row);
			}
			if (param.DataList.Count == 0)
				return;

			PreCopyItem(param.DataList.Count);
			copyitem.Start(param);
		}

		private void PreCopyItem(int count)
		{
			SetWorking(true, count);
			copyitem.busy = true;
			copyitem.stpreq.Reset();
			copyitem.interrupt = InterruptType.NA;
		}

		private void PostCopyItem()
		{
			SetWorking(false, 0);
			copyitem.busy = false;
		}

		private void copyitem_DispTitleHandler(int index)
		{
			BeginInvoke(new DispTitleDelegate(DispTitle), new object[] { index });
		}

		private void copyitem_PerformStepHandler(int value)
		{
			BeginInvoke(new PerformStepDelegate(SetProgress), new object[] { value });
		}

		/// <summary>
		/// Appends tudCopyCount new listings made from the row, each titled with the prefix and
		/// holding the local images. Rows go at the end, so the row indexes that the thread still
		/// holds stay valid; the copies show the source row's thumbnails.
		/// </summary>
		private bool copyitem_CopyData(CopyItem.RowData data)
		{
			ItemData src = (ItemData)dgvItem.Rows[data.RowIndex].Tag;
			int count = (int)tudCopyCount.Value;
			for (int n = 0; n < count; n++)
			{
				ItemData copy = new ItemData();
				copy.Copy(ItemData.CopyMode.Input, (int)ItemData.StateType.New, src);
				copy.Title = ttxCopyPrefix.Text + src.Title;
				copy.Image1.path = data.Images[0];
				copy.Image2.path = data.Images[1];
				copy.Image3.path = data.Images[2];
				int idx = dgvItem.Rows.Add();
				SetItemData(false, false, idx, copy);
				for (int j = 0; j < data.Images.Length; j++)
				{
					string name = "clmImage" + (j + 1).ToString();
					if (data.Images[j] != "")
						dgvItem[name, idx].Value = dgvItem[name, data.RowIndex].Value;
				}
			}
			return true;
		}
		private bool copyitem_CopyDataHandler(CopyItem.RowData data)
		{
			IAsyncResult ar = BeginInvoke(new CopyDataDelegate(copyitem_CopyData), new object[] { data });
			return (bool)EndInvoke(ar);
		}

		private void copyitem_CompleteHandler()
		{
			BeginInvoke(new CopyItemCompleteDelegate(PostCopyItem));
		}

		private bool copyitem_SetErrorHandler(int index, string msg)
		{
			IAsyncResult ar = BeginInvoke(new SetErrorDelegate(SetRowError), new object[] { index, msg });
			return (bool)EndInvoke(ar);
		}

		// The copy thread downloads images through its own webutl, whose retry events must have
		// handlers too.
		private void copyitem_StartRetryCopy(string msg)
		{
			RetryCtrl rc = copyitem.webutl.retryctrl;
			toolStripStatusLabel1.Image = imageList1.Images["Exception"];
			toolStripStatusLabel1.Text = msg;
			toolStripStatusLabel3.Text = "リトライ：";
			toolStripStatusLabel6.Text = rc.count.ToString() + "回";
			rc.wtctrl.Wait(1000, setting.Retry.interval, toolStripStatusLabel7);
		}
		private void copyitem_StartRetryCopyHandler(string msg)
		{
			copyitem.webutl.retryctrl.wtctrl.state = WaitCtrl.StateType.Wait;
			BeginInvoke(new StartRetryStateDelegate(copyitem_StartRetryCopy), new object[] { msg });
		}
		private void copyitem_EndRetryCopy()
		{
			EndRetry(copyitem.webutl.retryctrl);
		}
		private void copyitem_EndRetryCopyHandler()
		{
			BeginInvoke(new EndRetryStateDelegate(copyitem_EndRetryCopy));
		}

		#endregion

		#region 行の操作

		private void tmiTemplateVisible_Click(object sender, EventArgs e)
		{
			tmiTemplateVisible.Checked = !tmiTemplateVisible.Checked;
			dgvItem.CurrentCell = null;
			foreach (DataGridViewRow row in dgvItem.Rows)
			{
				if (((ItemData)row.Tag).state == (int)ItemData.StateType.Template)
				{
					row.Selected = false;
					row.Visible = tmiTemplateVisible.Checked;
				}
			}
		}

		private void tmiClearError_Click(object sender, EventArgs e)
		{
			ClearError();
		}

		/// <summary>
		/// The Delete key deletes the selected rows as the toolbar button does.
		/// </summary>
		private void dgvItem_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete && tbtDel.Enabled && !IsBusy())
			{
				tbtDel_Click(sender, e);
				e.Handled = true;
			}
		}

		/// <summary>
		/// The row buttons act on whole selected rows; they are enabled only when the selection
		/// gives them something to do (Up not at the top, Down not at the bottom).
		/// </summary>
		private void dgvItem_SelectionChanged(object sender, EventArgs e)
		{
			if (IsBusy())
				return;
			bool sel = dgvItem.SelectedRows.Count > 0;
			bool top = false;
			bool bottom = false;
			foreach (DataGridViewRow row in dgvItem.SelectedRows)
			{
				if (row.Index == 0)
					top = true;
				if (row.Index == dgvItem.Rows.Count - 1)
					bottom = true;
			}
			tbtDel.Enabled = sel;
			tbtUp.Enabled = sel && !top;
			tbtDown.Enabled = sel && !bottom;
			tbtCheck.Enabled = sel;
			tbtUncheck.Enabled = sel;
			tdbChangeState.Enabled = sel;
			tsbCopy.Enabled = sel;
		}

		#endregion
	}
}
