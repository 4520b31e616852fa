/*
 * Imports closed listings into the dgvItem grid from a ClosedItem worker and handles editing of
 * the grid's cells. Every worker callback comes in through a ...Handler method that passes the
 * real work to the UI thread with BeginInvoke. An import runs PreImport, which locks the UI and
 * primes closeditem_param and the stop flags, and then closeditem.Start. Rows arrive through
 * closeditem_SetItemData, and both completion and error end in PostImport, which prunes rows and
 * unlocks the UI. Cell edits keep each row's ItemData (the row Tag) in step with the shown text,
 * and they store the parsed number, or -1, in the cell Tag, which the context-menu handlers read
 * back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Resale
{
	public partial class Form1 : System.Windows.Forms.Form
	{
		/// <summary>
		/// Writes "v" into the cell when the two values are equal and clears it otherwise, so "1"
		/// and "1" give "v" and "1" and "0" give null.
		/// </summary>
		private void SetCheckImage(string name, int idx, string value1, string value2)
		{
			if (value1 == value2)
				dgvItem[name, idx].Value = "v";
			else
				dgvItem[name, idx].Value = null;
		}

		/// <summary>
		/// Joins entries with single spaces and stops at the first empty entry, so {"A","B","","C"}
		/// gives "A B". An empty array, or an empty first entry, gives "".
		/// </summary>
		private string GetMultiInputValue(string[] data)
		{
			string s = "";
			for (int i = 0; i < data.Length; ++i)
			{
				if (data[i] == "")
					break;
				if (s != "")
					s += " ";
				s += data[i];
			}
			return s;
		}

		/// <summary>
		/// Returns "" unless more than one entry is non-empty. Otherwise it joins the first n
		/// entries by position with CRLF, so {"A","B",""} gives n=2 and "A\r\nB".
		/// </summary>
		private string GetMultiInputToolTipText(string[] data)
		{
			string s = "";
			int i;
			int n = 0;

			for (i = 0; i < data.Length; ++i)
			{
				if (data[i] != "")
					++n;
			}
			if (n > 1)
			{
				for (i = 0; i < n; ++i)
				{
					if (s != "")
						s += "\r\n";
					s += data[i];
				}
			}
			return s;
		}

		/// <summary>
		/// Either part is left out when it is empty, and a space separates them only when both are
		/// present. Both empty gives "".
		/// </summary>
		private string GetBaggageInfoText(string sz, string wt)
		{
			string s = "";
			if (sz != "")
				s = "サイズ：" + sz;
			if (wt != "")
			{
				if (s != "")
					s += " ";
				s = s + "重量：" + wt;
			}
			return s;
		}

		/// <summary>
		/// When ypk is "1", a fixed name takes index 0 and each block name moves up by one, so two
		/// blocks give a 3-element array. Any other ypk gives just the block names in order.
		/// </summary>
		private string[] GetShippingMethodNames(string ypk, ItemData.ShipBlock[] blkcol)
		{
			int n = ypk == "1" ? 1 : 0;
			string[] s = new string[blkcol.Length + n];
			if (n > 0)
				s[0] = "はこBOON";
			for (int i = 0; i < blkcol.Length; ++i)
			{
				s[i + n] = blkcol[i].Name;
			}
			return s;
		}

		/// <summary>
		/// Runs on the UI thread through closeditem_SetItemDataHandler, and the worker receives the
		/// returned bool. An AuctionID already present in the grid only shows the title and returns
		/// false, so repeated imports add no duplicate rows.
		/// </summary>
		private bool closeditem_SetItemData(ItemData data)
		{
			foreach (DataGridViewRow row in dgvItem.Rows)
			{
				// Every row's Tag is expected to hold an ItemData.
				if (((ItemData)row.Tag).AuctionID == data.AuctionID)
				{
					toolStripStatusLabel1.Text = data.Title;
					return false;
				}
			}
			// Duration is derived only when both times exist. Whole days are rounded up from 12
			// hours and then clamped to 2..7, so 3 days 13 hours gives 4, 1 day gives 2 and 10
			// days gives 7.
			if (data.StartTime != "" && data.EndTime != "")
			{
				DateTime startTm = GetTime(data.StartTime);
				DateTime endTm = GetTime(data.EndTime);
				TimeSpan span = endTm.Subtract(startTm);
				int days = span.Days + (span.Hours % 24 < 12 ? 0 : 1);
				days = days >= 2 ? days : 2;
				days = days <= 7 ? days : 7;
				data.Duration = days.ToString();
			}
			data.Resubmit = setting.DefaultResubmit.ToString();
			// The row is added first so SetItemData can fill index i, and the count label is
			// refreshed after it.
			int i = dgvItem.Rows.Add();
			SetItemData(true, false, i, data);
			lblItemCount.Text = GetItemCount().ToString();
			toolStripStatusLabel1.Text = data.Title;
			return true;
		}

		/// <summary>
		/// Turns a "yyyy-MM-ddTHH:mm:ss+hh:mm" string into "yyyy/MM/dd HH:mm:ss" and parses it with
		/// the current culture, dropping the offset. A string with no '+' makes Substring throw
		/// ArgumentOutOfRangeException.
		/// </summary>
		private DateTime GetTime(string tm)
		{
			tm = tm.Substring(0, tm.IndexOf("+"));
			tm = tm.Replace("T", " ");
			tm = tm.Replace("-", "/");
			return DateTime.Parse(tm);
		}

		private delegate bool SetItemDataDelegate(ItemData data);
		/// <summary>
		/// EndInvoke blocks the calling worker until the UI thread has added or rejected the row,
		/// which is how the worker gets the duplicate result.
		/// </summary>
		private bool closeditem_SetItemDataHandler(ItemData data)
		{
			SetItemDataDelegate dlg = new SetItemDataDelegate(closeditem_SetItemData);
			IAsyncResult ar = BeginInvoke(dlg, new object[]{ data });
			return (bool)EndInvoke(ar);
		}

		private delegate void SetItemUrlDelegate(string text, ClosedItem.PageInfo info);
		/// <summary>
		/// The mode and page info must be stored in the browser's DocumentCompletedParam before
		/// DocumentText is assigned, so the handler for the page load that follows treats the page
		/// as SetItemUrl.
		/// </summary>
		private void closeditem_SetItemUrl(string text, ClosedItem.PageInfo info)
		{
			DocumentCompletedParam param = (DocumentCompletedParam)webBrowser1.Tag;
			param.SetMember(DocumentCompletedMode.SetItemUrl, info);
			webBrowser1.DocumentText = text;
		}
		/// <summary>
		/// The worker queues the call and does not wait for it.
		/// </summary>
		private void closeditem_SetItemUrlHandler(string text, ClosedItem.PageInfo info)
		{
			SetItemUrlDelegate dlg = new SetItemUrlDelegate(closeditem_SetItemUrl);
			object[] args = new object[]{ text, info };
			BeginInvoke(dlg, args);
		}

		private delegate void ClosedItemCompleteDelegate(string msg);
		/// <summary>
		/// Reports completion and then runs PostImport to unlock the grid and toolbar. The
		/// exception path below does the same and differs only in its icon.
		/// </summary>
		private void closeditem_Complete(string msg)
		{
			MessageBox.Show(msg, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			PostImport();
		}
		private void closeditem_CompleteHandler(string msg)
		{
			ClosedItemCompleteDelegate dlg = new ClosedItemCompleteDelegate(closeditem_Complete);
			object[] args = new object[]{ msg };
			BeginInvoke(dlg, args);
		}

		private delegate void ClosedItemExceptionDelegate(string msg);
		private void closeditem_ExceptionExit(string msg)
		{
			MessageBox.Show(msg, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			PostImport();
		}
		private void closeditem_ExceptionExitHandler(string msg)
		{
			ClosedItemExceptionDelegate dlg = new ClosedItemExceptionDelegate(closeditem_ExceptionExit);
			object[] args = new object[]{ msg };
			BeginInvoke(dlg, args);
		}

		private delegate void StartRetryClosedDelegate(string msg);
		/// <summary>
		/// Shows the exception image, the retry count and a countdown of setting.Retry.interval in
		/// toolStripStatusLabel7 through the retry WaitCtrl.
		/// </summary>
		private void closeditem_StartRetryClosed(string msg)
		{
			toolStripStatusLabel1.Image = imageList1.Images["Exception"];
			toolStripStatusLabel1.Text = msg;
			toolStripStatusLabel3.Text = "リトライ：";
			toolStripStatusLabel6.Text = rtctclosed.count.ToString() + "回";
			rtctclosed.wtctrl.Wait(1000, setting.Retry.interval, toolStripStatusLabel7);
		}
		private void closeditem_StartRetryClosedHandler(string msg)
		{
			// The state is set to Wait on the calling thread before the UI work is queued, so code
			// that reads it sees Wait at once rather than after the UI thread runs.
			rtctclosed.wtctrl.state = WaitCtrl.StateType.Wait;
			StartRetryClosedDelegate dlg = new StartRetryClosedDelegate(closeditem_StartRetryClosed);
			object[] args = new object[]{ msg };
			BeginInvoke(dlg, args);
		}

		private delegate void EndRetryClosedDelegate();
		/// <summary>
		/// Cancels the retry wait and clears each status label that closeditem_StartRetryClosed
		/// set.
		/// </summary>
		private void closeditem_EndRetryClosed()
		{
			rtctclosed.wtctrl.Cancel();
			toolStripStatusLabel1.Image = null;
			toolStripStatusLabel1.Text = "";
			toolStripStatusLabel3.Text = "";
			toolStripStatusLabel6.Text = "";
		}
		private void closeditem_EndRetryClosedHandler()
		{
			BeginInvoke(new EndRetryClosedDelegate(closeditem_EndRetryClosed));
		}

		private delegate void PermissionDeniedDelegate(object sender);
		/// <summary>
		/// Deletes the stored "&lt;ID&gt;.txt" file under the ApplicationData folder and the
		/// company name, and then asks whether to get a new session handle.
		/// </summary>
		private void PermissionDenied(object sender)
		{
			string savePath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\" + Application.CompanyName;
			File.Delete(savePath + @"\" + setting.YahooJapanID + ".txt");
			string msg = "Yahoo JAPAN ID '" + setting.YahooJapanID + "' の Session Handle は有効期限を過ぎています。取り直しますか？";
			DialogResult result = MessageBox.Show(msg, Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
			// Picks the cleanup by the sender's runtime type name: a ClosedItem sender ends an
			// import and any other sender ends a state change. The prompt is answered before this
			// runs.
			if (sender.GetType().Name == "ClosedItem")
				PostImport();
			else
				PostChangeState();
			// Yes logs out and requests a new token. No clears response, so HasSessionHandle
			// returns false afterwards.
			if (result == DialogResult.Yes)
			{
				Logout();
				GetRequestToken();
			}
			else
				response.Clear();
		}
		private void PermissionDeniedHandler(object sender)
		{
			PermissionDeniedDelegate dlg = new PermissionDeniedDelegate(PermissionDenied);
			object[] args = new object[]{ sender };
			BeginInvoke(dlg, args);
		}

		private void tbtImport_Click(object sender, System.EventArgs e)
		{
			// Does nothing when ReadyOAuth fails. PreImport has to run before Start because it
			// sets closeditem_param and resets the busy and stop state.
			if (!ReadyOAuth())
				return;

			PreImport();
			closeditem.Start(closeditem_param);
		}

		private bool HasSessionHandle()
		{
			// The session counts as present only while response holds entries.
			return response.Count > 0;
		}

		private void PreImport()
		{
			ClearError();
			toolStripStatusLabel1.Text = "";
			tbtImport.Enabled = false;
			tcbClosedItem.Enabled = false;
			tbtDel.Enabled = false;
			tbtUp.Enabled = false;
			tbtDown.Enabled = false;
			tbtCheck.Enabled = false;
			tbtUncheck.Enabled = false;
			tbtSubmit.Enabled = false;
			tdbChangeState.Enabled = false;
			tsbCopy.Enabled = false;
			dgvItem.ReadOnly = true;
			// Turns off sorting on visible columns for the length of the import, and PostImport
			// turns it back on.
			foreach (DataGridViewColumn Column in dgvItem.Columns)
			{
				if (Column.Visible)
					Column.SortMode = DataGridViewColumnSortMode.NotSortable;
			}
			toolStripProgressBar1.Value = 0;
			toolStripProgressBar1.Visible = true;
			tbtStop.Visible = true;
			// Passes 1 minus the combo index, so index 0 gives 1 and index 1 gives 0, along with
			// the current row count.
			closeditem_param.SetMember(1 - tcbClosedItem.SelectedIndex, dgvItem.Rows.Count);
			closeditem.busy = true;
			// Clears stop and interrupt state left from an earlier run before the worker starts.
			closeditem.stpreq.Reset();
			closeditem.interrupt = InterruptType.NA;
		}

		private void PostImport()
		{
			// Removes Unsold rows that have no ItemUrl. k moves on only when a row is kept,
			// because RemoveAt moves the next row into slot k. For rows [keep, drop, drop, keep],
			// k goes 0 to 1, two removals happen at 1, then k goes to 2, over the original n=4
			// passes.
			int n = dgvItem.Rows.Count;
			int k = 0;
			for (int j = 0; j < n; ++j)
			{
				ItemData itm = (ItemData)dgvItem.Rows[k].Tag;
				if (itm.state == (int)ItemData.StateType.Unsold && itm.ItemUrl == "")
					dgvItem.Rows.RemoveAt(k);
				else
					++k;
			}
			lblItemCount.Text = GetItemCount().ToString();
			toolStripStatusLabel1.Text = "";
			toolStripProgressBar1.Visible = false;
			tbtStop.Visible = false;
			foreach (DataGridViewColumn Column in dgvItem.Columns)
			{
				if (Column.Visible)
					Column.SortMode = DataGridViewColumnSortMode.Automatic;
			}
			// Grid-wide ReadOnly is cleared first and SetReadOnly is called afterwards.
			dgvItem.ReadOnly = false;
			SetReadOnly();
			tcbClosedItem.Enabled = true;
			tbtDel.Enabled = true;
			tbtUp.Enabled = true;
			tbtDown.Enabled = true;
			tbtCheck.Enabled = true;
			tbtUncheck.Enabled = true;
			tbtSubmit.Enabled = true;
			tdbChangeState.Enabled = true;
			tsbCopy.Enabled = true;
			tbtImport.Enabled = true;
			// busy is cleared last, after the controls are re-enabled.
			closeditem.busy = false;
		}

		/// <summary>
		/// Removes the display unit so the editor shows a bare number, so "1500 円" becomes "1500".
		/// dgvItem_CellValidated adds the unit back.
		/// </summary>
		private void dgvItem_CellBeginEdit(object sender, System.Windows.Forms.DataGridViewCellCancelEventArgs e)
		{
			string s;

			switch (dgvItem[e.ColumnIndex, e.RowIndex].OwningColumn.Name)
			{
			case "clmInitprice":
			case "clmBidorbuy":
			case "clmReserved":
			case "clmFeaturedAmount":
				s = (string)dgvItem[e.ColumnIndex, e.RowIndex].Value;
				s = s.Replace(" 円", "");
				dgvItem[e.ColumnIndex, e.RowIndex].Value = s;
				break;
			case "clmQuantity":
				s = (string)dgvItem[e.ColumnIndex, e.RowIndex].Value;
				s = s.Replace(" 個", "");
				dgvItem[e.ColumnIndex, e.RowIndex].Value = s;
				break;
			case "clmDuration":
				s = (string)dgvItem[e.ColumnIndex, e.RowIndex].Value;
				s = s.Replace(" 日間", "");
				dgvItem[e.ColumnIndex, e.RowIndex].Value = s;
				break;
			case "clmResubmit":
				s = (string)dgvItem[e.ColumnIndex, e.RowIndex].Value;
				s = s.Replace(" 回", "");
				dgvItem[e.ColumnIndex, e.RowIndex].Value = s;
				break;
			}
		}

		/// <summary>
		/// Skips checking while busy and for the check column and image columns. A non-empty msg
		/// shows a warning and sets e.Cancel, which keeps the user in the cell. Columns not listed
		/// here always pass.
		/// </summary>
		private void dgvItem_CellValidating(object sender, System.Windows.Forms.DataGridViewCellValidatingEventArgs e)
		{
			if (IsBusy())
				return;

			if (dgvItem.Columns[e.ColumnIndex].Name == "clmCheck")
				return;

			if (dgvItem.Columns[e.ColumnIndex].GetType() == typeof(DataGridViewImageColumn))
				return;

			string msg = "";
			string val = (string)e.FormattedValue;
			val = val.Trim();
			// The pattern allows only ASCII digits, and int.TryParse also rejects digit strings
			// beyond int range such as "99999999999".
			Regex regex = new Regex(@"^[0-9]+$");

			if (dgvItem.Columns[e.ColumnIndex].Name == "clmTitle")
			{
				if (val == "")
					msg = "タイトルが入力されていません。";
				else
					return;
			}
			else if (dgvItem.Columns[e.ColumnIndex].Name == "clmCategory")
			{
				if (val == "")
				{
					msg = "カテゴリIDが入力されていません。";
				}
				else
				{
					// Accepts the ID only when GetCategory finds it and the first match is a leaf.
					// The leaf path is left in the tooltip for dgvItem_CellValidated.
					try
					{
						List<CategoryInfo> lst = GetCategory(false, val);
						if (lst.Count > 0)
						{
							if (lst[0].leaf)
							{
								dgvItem[e.ColumnIndex, e.RowIndex].ToolTipText = lst[0].path;
								return;
							}
							else
							{
								msg = "入力されたIDのカテゴリはリーフではありません。";
							}
						}
						else
						{
							msg = "入力されたIDのカテゴリが見つかりません。";
						}
					}
					catch (Exception ex)
					{
						StackTrace st = new StackTrace();
						// GetFrame(0) of a new StackTrace is this handler, so the message names
						// dgvItem_CellValidating and not the method that threw.
						msg = ex.Message + "\n" + st.GetFrame(0).GetMethod().ToString();
					}
				}
			}
			else if (dgvItem.Columns[e.ColumnIndex].Name == "clmInitprice")
			{
				msg = AmountValidating("開始価格", val, regex);
			}
			else if (dgvItem.Columns[e.ColumnIndex].Name == "clmBidorbuy")
			{
				msg = AmountValidating("即決価格", val, regex);
			}
			else if (dgvItem.Columns[e.ColumnIndex].Name == "clmQuantity")
			{
				// Unlike the amount columns, quantity, duration and resubmit reject an empty
				// value. The ranges are 1..9, 2..7 and 0..3, checked after the unit suffix is
				// removed.
				val = val.Replace(" 個", "");
				int x;
				if (val != "" && regex.IsMatch(val) && int.TryParse(val, out x))
				{
					if (x >= 1 && x <= 9)
						return;
				}
				msg = "個数は1から9までの数字を半角で入力してください。";
			}
			else if (dgvItem.Columns[e.ColumnIndex].Name == "clmDuration")
			{
				val = val.Replace(" 日間", "");
				int x;
				if (val != "" && regex.IsMatch(val) && int.TryParse(val, out x))
				{
					if (x >= 2 && x <= 7)
						return;
				}
				msg = "期間は2から7までの数字を半角で入力してください。";
			}
			else if (dgvItem.Columns[e.ColumnIndex].Name == "clmResubmit")
			{
				val = val.Replace(" 回", "");
				int x;
				if (val != "" && regex.IsMatch(val) && int.TryParse(val, out x))
				{
					if (x >= 0 && x <= 3)
						return;
				}
				msg = "再出品は0から3までの数字を半角で入力してください。";
			}
			else if (dgvItem.Columns[e.ColumnIndex].Name == "clmReserved")
			{
				msg = AmountValidating("最低落札価格", val, regex);
			}
			else if (dgvItem.Columns[e.ColumnIndex].Name == "clmFeaturedAmount")
			{
				msg = AmountValidating("注目のオークション", val, regex);
			}

			if (msg != "")
			{
				MessageBox.Show(msg, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				e.Cancel = true;
			}
		}

		/// <summary>
		/// An empty amount is accepted and means unset. Otherwise the value must be digits forming
		/// a positive int, so "0" and "-5" both fail. Returns "" on success or a message naming the
		/// field.
		/// </summary>
		private string AmountValidating(string name, string str, Regex regex)
		{
			str = str.Replace(" 円", "");
			if (str != "")
			{
				int x;
				if (regex.IsMatch(str) && int.TryParse(str, out x) && x > 0)
					return "";
			}
			else
				return "";
			return name + "を設定する場合、半角数字で正しい金額を入力してください。";
		}

		/// <summary>
		/// Runs only after validation has passed, so int.Parse here sees checked digits. Each field
		/// gets the bare value, the cell shows it with its unit, and the cell Tag gets the number,
		/// or -1 when the value is empty or the column is not numeric.
		/// </summary>
		private void dgvItem_CellValidated(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
		{
			if (IsBusy())
				return;

			if (dgvItem.Columns[e.ColumnIndex].Name == "clmCheck")
				return;
			if (dgvItem.Columns[e.ColumnIndex].GetType() == typeof(System.Windows.Forms.DataGridViewImageColumn))
				return;

			ItemData itm = (ItemData)dgvItem.Rows[e.RowIndex].Tag;
			string val = (string)dgvItem[e.ColumnIndex, e.RowIndex].Value;
			// A cleared cell has a null Value, which is handled as "".
			if (val == null)
				val = "";
			val = val.Trim();
			int num = -1;

			if (dgvItem.Columns[e.ColumnIndex].Name == "clmTitle")
			{
				itm.Title = val;
			}
			else if (dgvItem.Columns[e.ColumnIndex].Name == "clmCategory")
			{
				// CellValidating has put the leaf's path into the tooltip.
				itm.CategoryID = val;
				// The tooltip holds the path that CellValidating found, and it becomes
				// CategoryPath.
				itm.CategoryPath = dgvItem[e.ColumnIndex, e.RowIndex].ToolTipText;
			}
			else if (dgvItem.Columns[e.ColumnIndex].Name == "clmInitprice")
			{
				val = val.Replace(" 円", "");
				itm.Initprice = val;
				if (val != "")
				{
					num = int.Parse(val);
					val += " 円";
				}
			}
			else if (dgvItem.Columns[e.ColumnIndex].Name == "clmBidorbuy")
			{
				val = val.Replace(" 円", "");
				itm.Bidorbuy = val;
				if (val != "")
				{
					num = int.Parse(val);
					val += " 円";
				}
			}
			else if (dgvItem.Columns[e.ColumnIndex].Name == "clmQuantity")
			{
				val = val.Replace(" 個", "");
				itm.Quantity = val;
				num = int.Parse(val);
				val += " 個";
			}
			else if (dgvItem.Columns[e.ColumnIndex].Name == "clmDuration")
			{
				val = val.Replace(" 日間", "");
				itm.Duration = val;
				num = int.Parse(val);
				val += " 日間";
			}
			else if (dgvItem.Columns[e.ColumnIndex].Name == "clmResubmit")
			{
				val = val.Replace(" 回", "");
				itm.Resubmit = val;
				num = int.Parse(val);
				val += " 回";
			}
			else if (dgvItem.Columns[e.ColumnIndex].Name == "clmReserved")
			{
				val = val.Replace(" 円", "");
				itm.Reserved = val;
				if (val != "")
				{
					num = int.Parse(val);
					val += " 円";
				}
			}
			else if (dgvItem.Columns[e.ColumnIndex].Name == "clmFeaturedAmount")
			{
				val = val.Replace(" 円", "");
				itm.FeaturedAmount = val;
				if (val != "")
				{
					num = int.Parse(val);
					val += " 円";
				}
			}
			// For input "1500" in clmInitprice: Initprice becomes "1500", the cell shows "1500 円"
			// and the Tag is 1500.
			dgvItem[e.ColumnIndex, e.RowIndex].Value = val;
			dgvItem[e.ColumnIndex, e.RowIndex].Tag = num;
		}

		private void dgvItem_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (IsBusy())
				return;

			// Opens a context menu that depends on where the right-click landed.
			if (e.Button == MouseButtons.Right)
			{
				DataGridView.HitTestInfo hti = dgvItem.HitTest(e.X, e.Y);

				if (hti.Type == DataGridViewHitTestType.Cell)
				{
					// When the clicked cell is outside the selection, it replaces the selection.
					// Otherwise a multi-cell selection is kept for the menu to act on.
					SetSelectedCell(dgvItem[hti.ColumnIndex, hti.RowIndex], dgvItem.SelectedCells);
					Size size = GetSelectedSize(dgvItem.SelectedCells);
					string name = dgvItem.Columns[hti.ColumnIndex].Name;

					// Cell menus appear only when the selection lies in a single column and that
					// column is not the check, state or title column.
					if (size.Width == 1 && name != "clmCheck" && name != "clmState" && name != "clmTitle")
					{
						if (name == "clmCategory")
						{
							string val = null;
							bool diff = false;

							// The menu Tag receives the category shared by every selected cell, or
							// "0" when the cells differ.
							foreach (DataGridViewCell cel in dgvItem.SelectedCells)
							{
								if (val == null)
									val = (string)cel.Value;
								else if (val != (string)cel.Value)
								{
									diff = true;
									break;
								}
							}

							contextMenuStrip2.Tag = val != null && !diff ? val : "0";
							contextMenuStrip2.Show(dgvItem, e.X, e.Y);
						}
						else if (name == "clmDescription")
						{
							cmsDescription.Show(dgvItem, e.X, e.Y);
						}
						else if (name == "clmOffer"
								|| name == "clmYBank"
								|| name == "clmEasyPayment"
								|| name == "clmBank"
								|| name == "clmCashRegistration"
								|| name == "clmCashOnDelivery"
								|| name == "clmBidderRestrictions"
								|| name == "clmAutomaticExtension"
								|| name == "clmEarlyClosing"
								|| name == "clmStarClub"
								|| name == "clmShowCase1"
								|| name == "clmBoldSelected"
								|| name == "clmHighlightliStingSelected"
								|| name == "clmWrappingSelected"
								|| name == "clmSafetyDelivery"
								|| name == "clmWorldwide")
						{
							PresetCheck();
							// The Point holds the column and the row, or -1 for the row when more
							// than one row is selected. Handlers read -1 as having no single
							// current value.
							cmsCheck.Tag = new Point(hti.ColumnIndex, size.Height == 1 ? hti.RowIndex : -1);
							cmsCheck.Show(dgvItem, e.X, e.Y);
						}
						else if (name == "clmLocation"
								|| name == "clmChargeForShipping"
								|| name == "clmShipTime"
								|| name == "clmCondition"
								|| name == "clmAllowed"
								|| name == "clmBankMethod"
								|| name == "clmOtherMethod"
								|| name == "clmGiftSelected"
								|| name == "clmBaggageInfo"
								|| name == "clmShippingMethod"
								|| name == "clmBlindBusiness")
						{
							contextMenuStrip4.Tag = name;
							contextMenuStrip4.Show(dgvItem, e.X, e.Y);
						}
						else if (name.IndexOf("clmImage") >= 0)
						{
							PresetImage(name);
							cmsImage.Tag = new Point(hti.ColumnIndex, size.Height == 1 ? hti.RowIndex : -1);
							cmsImage.Show(dgvItem, e.X, e.Y);
						}
						else
						{
							// The clear entry is shown only for the amount columns, which are the
							// only ones allowed to be empty.
							tmiClearValue.Visible = (name == "clmInitprice"
									|| name == "clmBidorbuy"
									|| name == "clmReserved"
									|| name == "clmFeaturedAmount");
							contextMenuStrip1.Tag = new Point(hti.ColumnIndex, size.Height == 1 ? hti.RowIndex : -1);
							contextMenuStrip1.Show(dgvItem, e.X, e.Y);
						}
					}
				}
				else if (hti.Type == DataGridViewHitTestType.ColumnHeader)
				{
					string name = dgvItem.Columns[hti.ColumnIndex].Name;
					// The check, state and title columns cannot be hidden.
					tmiHideColumn.Enabled = (name != "clmCheck" && name != "clmState" && name != "clmTitle");
					tmiFrozenColumn.Checked = dgvItem.Columns[hti.ColumnIndex].Frozen;
					tmiFrozenColumn.Enabled = EnableFrozen(hti.ColumnIndex);
					cmsColumn.Tag = hti.ColumnIndex;
					cmsColumn.Show(dgvItem, e.X, e.Y);
				}
				else if (hti.Type == DataGridViewHitTestType.RowHeader)
				{
					// A click on a row header selects only that row.
					foreach (DataGridViewRow row in dgvItem.Rows)
						row.Selected = (row.Index == hti.RowIndex);
					contextMenuStrip3.Tag = hti.RowIndex;
					contextMenuStrip3.Show(dgvItem, e.X, e.Y);
				}
			}
		}

		private void dgvItem_CurrentCellDirtyStateChanged(object sender, System.EventArgs e)
		{
			// Checkbox edits are committed immediately instead of when the cell loses focus.
			if (dgvItem.Columns[dgvItem.CurrentCellAddress.X].Name == "clmCheck"
					&& dgvItem.IsCurrentCellDirty)
			{
				 // チェックボックスの値が変更されたときに CellValueChanged イベントを発生させる
				dgvItem.CommitEdit(DataGridViewDataErrorContexts.Commit);
			}
		}

		/// <summary>
		/// Leaves the selection unchanged if cel is already in it. Otherwise it deselects
		/// everything and selects only cel.
		/// </summary>
		private void SetSelectedCell(DataGridViewCell cel, DataGridViewSelectedCellCollection cels)
		{
			foreach (DataGridViewCell c in cels)
			{
				if (c.Equals(cel))
					return;
			}
			foreach (DataGridViewCell c in cels)
				c.Selected = false;
			cel.Selected = true;
		}

		/// <summary>
		/// Counts distinct column and row indexes, so cells (1,0) and (1,2) give Width 1 and Height
		/// 2, and the row gap is not counted.
		/// </summary>
		private Size GetSelectedSize(DataGridViewSelectedCellCollection cels)
		{
			ArrayList x = new ArrayList();
			ArrayList y = new ArrayList();

			foreach (DataGridViewCell cel in cels)
			{
				if (!x.Contains(cel.ColumnIndex))
					x.Add(cel.ColumnIndex);
				if (!y.Contains(cel.RowIndex))
					y.Add(cel.RowIndex);
			}
			return new Size(x.Count, y.Count);
		}

		/// <summary>
		/// Writes one number to every selected cell with the same limits as validation. The dialog
		/// starts at the single cell's stored number, or at the minimum when several rows are
		/// selected or the cell's Tag is -1.
		/// </summary>
		private void tmiSetValue_Click(object sender, System.EventArgs e)
		{
			dlgInputNumeric dlg = new dlgInputNumeric();

			dlg.Text = "設定";
			Point pt = (Point)contextMenuStrip1.Tag;

			switch (dgvItem.Columns[pt.X].Name)
			{
			case "clmInitprice":
			case "clmBidorbuy":
			case "clmReserved":
			case "clmFeaturedAmount":
				dlg.minval = 1;
				dlg.maxval = int.MaxValue;
				dlg.unit = "円";
				break;
			case "clmQuantity":
				dlg.minval = 1;
				dlg.maxval = 9;
				dlg.unit = "個";
				break;
			case "clmDuration":
				dlg.minval = 2;
				dlg.maxval = 7;
				dlg.unit = "日間";
				break;
			case "clmResubmit":
				dlg.minval = 0;
				dlg.maxval = 3;
				dlg.unit = "回";
				break;
			}
			if (pt.Y >= 0)
				dlg.value = (int)dgvItem[pt.X, pt.Y].Tag;
			else
				dlg.value = -1;
			if (dlg.value < 0)
				dlg.value = dlg.minval;

			if (dlg.ShowDialog() == DialogResult.OK)
			{
				int num = dlg.value;
				// The column comes from pt.X for every cell, which holds because the menu opens
				// only for a one-column selection.
				foreach (DataGridViewCell cel in dgvItem.SelectedCells)
				{
					string s = num.ToString();
					ItemData itm = (ItemData)dgvItem.Rows[cel.RowIndex].Tag;

					switch (dgvItem.Columns[pt.X].Name)
					{
					case "clmInitprice":
						itm.Initprice = s;
						break;
					case "clmBidorbuy":
						itm.Bidorbuy = s;
						break;
					case "clmQuantity":
						itm.Quantity = s;
						break;
					case "clmDuration":
						itm.Duration = s;
						break;
					case "clmResubmit":
						itm.Resubmit = s;
						break;
					case "clmReserved":
						itm.Reserved = s;
						break;
					case "clmFeaturedAmount":
						itm.FeaturedAmount = s;
						break;
					}
					cel.Tag = num;
					cel.Value = s + " " + dlg.unit;
				}
				// Clears the selection after each cell has been updated.
				foreach (DataGridViewCell c in dgvItem.SelectedCells)
					c.Selected = false;
			}
		}

		/// <summary>
		/// Adds a signed delta to each selected cell's stored number and clamps the result to the
		/// column's range. The dialog limits keep the delta within the range's width, for example
		/// ±8 for 1..9.
		/// </summary>
		private void tmiAddSub_Click(object sender, System.EventArgs e)
		{
			dlgInputNumeric dlg = new dlgInputNumeric();

			dlg.Text = "加減算";
			Point pt = (Point)contextMenuStrip1.Tag;

			switch (dgvItem.Columns[pt.X].Name)
			{
			case "clmInitprice":
			case "clmBidorbuy":
			case "clmReserved":
			case "clmFeaturedAmount":
				dlg.minval = -2147483645;
				dlg.maxval = 2147483646;
				dlg.unit = "円";
				break;
			case "clmQuantity":
				dlg.minval = -8;
				dlg.maxval = 8;
				dlg.unit = "個";
				break;
			case "clmDuration":
				dlg.minval = -5;
				dlg.maxval = 5;
				dlg.unit = "日間";
				break;
			case "clmResubmit":
				dlg.minval = -3;
				dlg.maxval = 3;
				dlg.unit = "回";
				break;
			}

			if (dlg.ShowDialog() == DialogResult.OK)
			{
				string s = "";
				foreach (DataGridViewCell cel in dgvItem.SelectedCells)
				{
					// null や "" を含む場合は -1
					if ((int)cel.Tag  == -1)
						continue;
					// Cells whose Tag is -1 were skipped above and stay empty. For quantity,
					// 8+5=13 is clamped to 9, and for duration, 3-5=-2 is raised to 2.
					int num = (int)cel.Tag + dlg.value;
					ItemData itm = (ItemData)dgvItem.Rows[cel.RowIndex].Tag;

					switch (dgvItem.Columns[cel.ColumnIndex].Name)
					{
					case "clmInitprice":
					case "clmBidorbuy":
					case "clmReserved":
					case "clmFeaturedAmount":
						// Amounts are raised to at least 1.
						num = num >= 1 ? num : 1;
						num = num > int.MaxValue ? int.MaxValue : num;
						s = num.ToString();
						if (dgvItem.Columns[cel.ColumnIndex].Name == "clmInitprice")
							itm.Initprice = s;
						else if (dgvItem.Columns[cel.ColumnIndex].Name == "clmBidorbuy")
							itm.Bidorbuy = s;
						else if (dgvItem.Columns[cel.ColumnIndex].Name == "clmReserved")
							itm.Reserved = s;
						else
							itm.FeaturedAmount = s;
						break;
					case "clmQuantity":
						num = num >= 1 ? num : 1;
						num = num > 9 ? 9 : num;
						s = num.ToString();
						itm.Quantity = s;
						break;
					case "clmDuration":
						num = num >= 2 ? num : 2;
						num = num > 7 ? 7 : num;
						s = num.ToString();
						itm.Duration = s;
						break;
					case "clmResubmit":
						num = num >= 0 ? num : 0;
						num = num > 3 ? 3 : num;
						s = num.ToString();
						itm.Resubmit = s;
						break;
					}
					cel.Tag = num;
					cel.Value = s + " " + dlg.unit;
				}
				foreach (DataGridViewCell c in dgvItem.SelectedCells)
					c.Selected = false;
			}
		}

		/// <summary>
		/// Empties the amount fields and the selected cells. Tag -1 marks each cell empty, so
		/// tmiSetValue starts at the minimum and tmiAddSub skips the cell.
		/// </summary>
		private void tmiClearValue_Click(object sender, System.EventArgs e)
		{
			foreach (DataGridViewCell cel in dgvItem.SelectedCells)
			{
				ItemData itm = (ItemData)dgvItem.Rows[cel.RowIndex].Tag;

				switch (dgvItem.Columns[cel.ColumnIndex].Name)
				{
				case "clmInitprice":
					itm.Initprice = "";
					break;
				case "clmBidorbuy":
					itm.Bidorbuy = "";
					break;
				case "clmReserved":
					itm.Reserved = "";
					break;
				case "clmFeaturedAmount":
					itm.FeaturedAmount = "";
					break;
				}
				cel.Tag = -1;
				cel.Value = "";
			}
			foreach (DataGridViewCell cel in dgvItem.SelectedCells)
				cel.Selected = false;
		}
	}
}
