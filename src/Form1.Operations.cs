/*
 * Keeps the main form's state and handles its grid operations. Window bounds are saved to the
 * registry key `regkey`, and grid column layout is saved to a Shift-JIS text file. Command-line
 * entries are parsed into `cmdlin` and then stepped through, one login and submission each. A
 * timer rotates an ad dialog and, while a background job is busy, leaves an interrupt request on
 * that job. Context-menu commands on `dgvItem` edit the `ItemData` held in each row's Tag: a
 * viewer edits descriptions in bulk, check columns are set or cleared, and a property dialog
 * copies `ItemData` into an HTML form and back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
// HttpUtilityを使用するためにSystem.Web.dllを参照
using System.Web;

using System.Reflection;
using System.Security.Cryptography;
using System.Net.Sockets;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Resale
{
	public partial class Form1 : Form
	{
		#region フォームロード処理
		/// <summary>
		/// Reads the registry value "FormParam" as '&amp;'-joined key=value pairs, the format
		/// WriteFormParam writes; unknown keys are ignored, and a repeated key keeps its last
		/// value. Position and size are applied only when all four of l, t, w and h are present.
		/// Example: "state=True&amp;l=10&amp;t=20&amp;w=800&amp;h=600" places the form at (10,20)
		/// at 800x600, sets rcform to that rectangle, then maximizes.
		/// </summary>
		private void ReadFormParam()
		{
			string param = (string)regkey.GetValue("FormParam", "");
			if (param != "")
			{
				string[] lst = param.Split('&');
				string maximized = "";
				string left = "";
				string top = "";
				string width = "";
				string height = "";
				for (Int32 i = 0; i < lst.Length; i++)
				{
					string[] arg = lst[i].Split('=');
					switch (arg[0])
					{
						case "state":
							maximized = arg[1];
							break;
						case "l":
							left = arg[1];
							break;
						case "t":
							top = arg[1];
							break;
						case "w":
							width = arg[1];
							break;
						case "h":
							height = arg[1];
							break;
					}
				}
				// A non-numeric value here makes Int32.Parse throw, which this method does not
				// catch.
				if (left != "" && top != "" && width != "" && height != "")
				{
					Location = new Point(
						Int32.Parse(left),
						Int32.Parse(top));
					Size = new Size(
						Int32.Parse(width),
						Int32.Parse(height));
				}
				// rcform is taken before maximizing, so it keeps the restored bounds that
				// WriteFormParam saves later.
				rcform = new Rectangle(Location, Size);
				if (maximized != "" && Boolean.Parse(maximized))
				{
					WindowState = FormWindowState.Maximized;
				}
			}
			else
			{
				rcform = new Rectangle(Location, Size);
			}
		}
		/// <summary>
		/// Saves rcform rather than the live Location and Size, so a maximized window stores its
		/// restored bounds together with state=True. Boolean.ToString gives "True" or "False",
		/// which Boolean.Parse in ReadFormParam reads back.
		/// </summary>
		private void WriteFormParam()
		{
			string param =
				"state=" + (WindowState == FormWindowState.Maximized).ToString() +
				"&l=" + rcform.Left.ToString() +
				"&t=" + rcform.Top.ToString() +
				"&w=" + rcform.Width.ToString() +
				"&h=" + rcform.Height.ToString();
			regkey.SetValue("FormParam", param);
		}
		/// <summary>
		/// Each line of columns.txt holds six '&amp;' fields: name, URL-encoded header, width,
		/// display index, visible and frozen. Lines with another field count are skipped. If the
		/// column name is unknown or a value fails to parse, the inner catch skips the rest of that
		/// line, though fields already assigned stay set. A missing file is swallowed by the outer
		/// catch, and the grid keeps its existing layout.
		/// </summary>
		private void ReadColumns()
		{
			try
			{
				// The header is URL-decoded with the same encoding WriteColumns used to encode it,
				// so an '&' inside a header cannot break the split.
				Encoding enc = Encoding.GetEncoding("Shift-JIS");
				StreamReader sr = new StreamReader("columns.txt", enc);
				string line;
				while ((line = sr.ReadLine()) != null)
				{
					string[] arg = line.Split('&');
					if (arg.Length == 6)
					{
						try
						{
							DataGridViewColumn column = dgvItem.Columns[arg[0]];
							column.HeaderText = HttpUtility.UrlDecode(arg[1], enc);
							column.Width = Int32.Parse(arg[2]);
							column.DisplayIndex = Int32.Parse(arg[3]);
							column.Visible = Boolean.Parse(arg[4]);
							// The frozen flag is parked in Tag rather than set on Frozen directly.
							// Freezing a column also freezes everything left of it in display
							// order, so it is applied once, after all DisplayIndex values are in
							// place.
							column.Tag = Boolean.Parse(arg[5]);
						}
						catch (Exception) { }
					}
				}
				sr.Close();
				// Frozenがtrueとなっているカラムの中から、DisplayIndexが最も大きい Frozen==true のカラムをFrozenにする。
				String lastFZName = "";
				int maxFZIndex = -1;
				// Picks the Tag-true column with the highest DisplayIndex. Example: A at index 2
				// and B at index 5 are both flagged, so only B is frozen, and that freezes A and
				// everything else to B's left as well.
				foreach (DataGridViewColumn column in dgvItem.Columns)
				{
					if (column.Tag != null && (bool)column.Tag)
					{
						if (maxFZIndex < column.DisplayIndex)
						{
							maxFZIndex = column.DisplayIndex;
							lastFZName = column.Name;
						}
					}
				}
				if (
					lastFZName != ""
					)
				{
					dgvItem.Columns[lastFZName].Frozen = true;
				}
			}
			catch (Exception) { }
		}
		/// <summary>
		/// Rewrites columns.txt from every column except clmCheck and clmState, so ReadColumns
		/// never changes those two. The Frozen value written here is read back into Tag on the next
		/// load. Any error is swallowed, which leaves the file as far as it got.
		/// </summary>
		private void WriteColumns()
		{
			try
			{
				Encoding enc = Encoding.GetEncoding("Shift-JIS");
				StreamWriter sw = new StreamWriter("columns.txt", false, enc);
				foreach (DataGridViewColumn column in dgvItem.Columns)
				{
					if (column.Name != "clmCheck" && column.Name != "clmState")
					{
						sw.WriteLine(
							column.Name + "&" +
							HttpUtility.UrlEncode(column.HeaderText, enc) + "&" +
							column.Width.ToString() + "&" +
							column.DisplayIndex.ToString() + "&" +
							column.Visible.ToString() + "&" +
							column.Frozen.ToString());
					}
				}
				sw.Close();
			}
			catch (Exception) { }
		}
		/// <summary>
		/// Row height follows clmImage1's Width if any of the three image columns is visible, and
		/// its MinimumWidth otherwise. Example: clmImage2 visible and clmImage1 width 80 gives
		/// every row a height of 80. Rows are touched only when the template height actually
		/// changes.
		/// </summary>
		void SetRowHeight()
		{
			string[] clmnames =
			{
				"clmImage1", "clmImage2", "clmImage3"
			};
			bool visible = false;
			for (Int32 i = 0; i < clmnames.Length; i++)
			{
				if (dgvItem.Columns[clmnames[i]].Visible)
				{
					visible = true;
					break;
				}
			}
			Int32 rowHeight = visible ? dgvItem.Columns[clmnames[0]].Width : dgvItem.Columns[clmnames[0]].MinimumWidth;
			if (dgvItem.RowTemplate.Height != rowHeight)
			{
				dgvItem.RowTemplate.Height = rowHeight;
				foreach (DataGridViewRow row in dgvItem.Rows)
				{
					row.Height = rowHeight;
				}
			}
		}
		#endregion

		#region コマンドライン処理
		/// <summary>
		/// Only args[1] is parsed, and any third argument turns on test mode whatever its text.
		/// Example: "user=f13" gives id "user", ClosingMode.Fix and clstime 13. An entry without
		/// exactly one '=' keeps CommandParam's default mode and time. A mode letter other than f
		/// or m also leaves the default mode, and CheckCmdParam judges it later. An empty value
		/// after '=' or a non-numeric hour throws here.
		/// </summary>
		void GetCommandArg(string[] args)
		{
			/* param = ユーザーID0=モード0値0&ユーザーID1=モード1値1&ユーザーID2=モード2値2
			 * モード: f = Fix, m = Move (先頭1文字)
			 * 値 : 終了時間(時)
			 */
			List<CommandParam> lst = new List<CommandParam>();
			if (args.Length > 1)
			{
				string param = args[1];
				string[] entries = param.Split('&');
				for (Int32 i = 0; i < entries.Length; i++)
				{
					entries[i] = entries[i].Trim();
					string[] pair = entries[i].Split('=');
					CommandParam prm = new CommandParam();
					prm.id = pair[0];
					if (pair.Length == 2)
					{
						if (pair[1][0] == 'f' || pair[1][0] == 'F')
						{
							prm.clsmode = ClosingMode.Fix;
						}
						else if (pair[1][0] == 'm' || pair[1][0] == 'M')
						{
							prm.clsmode = ClosingMode.Move;
						}
						prm.clstime = Int32.Parse(pair[1].Substring(1));
					}
					lst.Add(prm);
				}
			}
			// The list is always replaced and is empty when no args[1] is given.
			cmdlin.prmlst = lst;
			cmdlin.test = args.Length > 2;
		}
		/// <summary>
		/// Each call advances to the next entry. For that entry it finds the login whose key equals
		/// the id, validates the entry, logs out, reloads data, logs in, sets the closing combos
		/// and starts a submit, then returns. On any failure it logs the message and loops on to
		/// the next entry. When the index reaches the list count, it resets to -1 and closes the
		/// form.
		/// </summary>
		public void CmdlinStep()
		{
			/*
			 * ログイン
			 * タイトルにコマンドラインの文字を足す
			 * 終了日時の方式設定
			 * 終了時間の設定
			 * 新規出品
			 */
			string[] uidlst = setting.LoginData.AllKeys;
			while (true)
			{
				// The index is pre-incremented, so a starting value of -1 yields entry 0.
				cmdlin.index++;
				if (cmdlin.index == cmdlin.prmlst.Count)
				{
					cmdlin.index = -1;
					Close();
					return;
				}
				if (cmdlin.test)
				{
					cmdlin.SetLog("テストモード");
				}
				CommandParam prm = cmdlin.prmlst[cmdlin.index];
				// Resetting to -1 first means an id with no match leads to the "no matching ID"
				// branch; the first matching key wins.
				setting.SelectedLogin = -1;
				for (Int32 i = 0; i < uidlst.Length; i++)
				{
					if (prm.id == uidlst[i])
					{
						setting.SelectedLogin = i;
						break;
					}
				}
				string errstr = "";
				if (setting.SelectedLogin >= 0)
				{
					// The assignment inside the condition keeps the validation message in errstr
					// for the log at the end of the loop.
					if ((errstr = CheckCmdParam(prm)) == "")
					{
						Logout();
						Text = setting.YahooJapanID + " - " + Application.ProductName + " コマンドライン" + (cmdlin.test ? " テストモード" : "");
						if (LoadData())
						{
							TemplateCount = GetTemplateCount();
							lblItemCount.Text = GetItemCount().ToString();
							// An empty string from LoginRaw means success; anything else is the
							// message that gets logged.
							if ((errstr = LoginRaw(setting.YahooJapanID, setting.Password)) == "")
							{
								// The enum value and the hour are used directly as combo indices.
								tcbClosingMode.SelectedIndex = (Int32)prm.clsmode;
								tcbClosingTime.SelectedIndex = prm.clstime;
								// Returning here leaves the remaining entries for a later call.
								tbtSubmit_Click(null, null);
								return;
							}
						}
						else
						{
							errstr = "データファイルを読み込めませんでした。";
						}
					}
				}
				else
				{
					errstr = "登録されている Yahoo JAPAN ID の中に一致するものがありませんでした。";
				}
				cmdlin.SetLog(errstr);
			}
		}
		/// <summary>
		/// Returns an empty string when valid and a message otherwise. A mode whose integer value
		/// is negative is rejected, and the hour must be 0 to 23; for example, clstime 24 gives the
		/// time error.
		/// </summary>
		string CheckCmdParam(CommandParam param)
		{
			if ((Int32)param.clsmode < 0) { return "終了日時方式の指定に誤りがあります。"; }
			if (param.clstime < 0 || param.clstime > 23) { return "終了時間の指定に誤りがあります。"; }
			return "";
		}
		#endregion

		#region 広告ビューア処理
		/// <summary>
		/// Shows the content at adsctrl.index in a dlgAds. With reload, the source is fetched
		/// first; if the fetch fails, the method returns and leaves any open dialog as it is. With
		/// reload, an open dialog is closed and a new one is built from the new document. Without
		/// reload, a dialog is created only when none is open, and it reuses the cached
		/// adsctrl.doc.
		/// </summary>
		private void dispAds(bool reload)
		{
			HtmlSource instance = adsctrl.contents[adsctrl.index];
			if (reload)
			{
				if (!instance.GetSource(this)) { return; }
				adsctrl.doc = instance.source;
			}
			if (adsctrl.dlg != null)
			{
				if (reload)
				{
					adsctrl.dlg.Close();
					adsctrl.dlg = null;
				}
			}
			if (adsctrl.dlg == null)
			{
				adsctrl.dlg = new dlgAds(this);
				// Subscribing here lets a user-closed dialog clear adsctrl.dlg, so a later tick
				// can open a fresh one.
				adsctrl.dlg.NoticeClosing += new dlgAds.NoticeClosingDelegate(dlg_NoticeClosing);
				adsctrl.dlg.AdsDoc = adsctrl.doc;
				adsctrl.dlg.ContentsSize = new Size(instance.width, instance.height);
				// In modal mode ShowDialog blocks until the dialog closes.
				if (adsctrl.modal) { adsctrl.dlg.ShowDialog(); }
				else adsctrl.dlg.Show();
			}
		}

		/// <summary>
		/// Compares against the current dialog so that a replaced dialog closing late cannot clear
		/// the reference to its successor.
		/// </summary>
		private void dlg_NoticeClosing(object sender)
		{
			if (sender.Equals(adsctrl.dlg))
			{
				adsctrl.dlg = null;
			}
		}

		/// <summary>
		/// When nothing is busy, the next ad opens at once. Otherwise the first busy job in the
		/// order closeditem, submititem, changestate, imageobj gets an Ads interrupt, unless it
		/// already has one pending. copyitem is marked when IsBusy reports busy but none of those
		/// four flags is set.
		/// </summary>
		private void tmrAds_Tick(object sender, EventArgs e)
		{
			if (!IsBusy())
			{
				AdsOpen();
			}
			else if (closeditem.busy)
			{
				if (closeditem.interrupt == InterruptType.NA)
				{
					closeditem.interrupt = InterruptType.Ads;
				}
			}
			else if (submititem.busy)
			{
				if (submititem.interrupt == InterruptType.NA)
				{
					submititem.interrupt = InterruptType.Ads;
				}
			}
			else if (changestate.busy)
			{
				if (changestate.interrupt == InterruptType.NA)
				{
					changestate.interrupt = InterruptType.Ads;
				}
			}
			else if (imageobj.busy)
			{
				if (imageobj.interrupt == InterruptType.NA)
				{
					imageobj.interrupt = InterruptType.Ads;
				}
			}
			else if (copyitem.interrupt == InterruptType.NA)
			{
				copyitem.interrupt = InterruptType.Ads;
			}
			// A positive times caps the number of ticks, deferred ones included. Example: with
			// times 3, the third tick stops the timer. Zero or less lets it run without limit.
			if (adsctrl.times > 0)
			{
				adsctrl.count++;
				if (adsctrl.count == adsctrl.times)
				{
					tmrAds.Stop();
					tmrAds.Enabled = false;
				}
			}
		}
		/// <summary>
		/// Advances the index cyclically; with 3 contents, index 2 wraps to 0. A reload happens
		/// only when the index actually changed. So with one content the same ad is never refetched
		/// and is only reshown if its dialog was closed. Always returns 0.
		/// </summary>
		private Int32 AdsOpen()
		{
			Int32 backup = adsctrl.index;
			if (++adsctrl.index == adsctrl.contents.Count)
			{
				adsctrl.index = 0;
			}
			dispAds(adsctrl.index != backup);
			return 0;
		}
		private Int32 AdsOpenHandler()
		{
			// BeginInvoke queues AdsOpen on the form's UI thread, and EndInvoke blocks the caller
			// until it finishes, in modal mode until the dialog closes.
			IAsyncResult ar = BeginInvoke(new AdsOpenDelegate(AdsOpen));
			return (Int32)EndInvoke(ar);
		}

		private void webBrowser2_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
		{
			// Setting DocumentText to "" raises DocumentCompleted again; the empty check ends that
			// second round.
			if (webBrowser2.DocumentText != "")
			{
				webBrowser2.DocumentText = "";
			}
		}

		#endregion

		#region 画面操作
		private void dgvItem_CellMouseEnter(object sender, DataGridViewCellEventArgs e)
		{
			if (e.ColumnIndex >= 0)
			{
				// Tooltips are turned off over description data cells and on for their header
				// (RowIndex -1) and for all other columns. A row-header column index below zero
				// leaves the setting unchanged.
				dgvItem.ShowCellToolTips = dgvItem.Columns[e.ColumnIndex].Name != "clmDescription" || e.RowIndex < 0;
			}
		}
		/// <summary>
		/// The main form is hidden while the viewer is modal. Descriptions are written back to
		/// the cells and the rows' ItemData, and marked "modified", only on OK.
		/// </summary>
		private void tmiOpenViewer_Click(object sender, EventArgs e)
		{
			dlgViewer dlg = new dlgViewer();
			dlg.Source = viewer.source;
			dlg.RTE = EmbedRTEFont(rteedit.source);
			object szviewer = GetViewerSize();
			if (szviewer != null)
			{
				dlg.Size = (Size)szviewer;
			}
			// Every selected cell adds its row's title and description whatever column it is in,
			// so two selected cells in one row add that row twice.
			foreach (DataGridViewCell cell in dgvItem.SelectedCells)
			{
				dlg.pgctrl.doclst.Add(new dlgViewer.DocData(
					cell.RowIndex, (string)dgvItem["clmTitle", cell.RowIndex].Value, (string)dgvItem["clmDescription", cell.RowIndex].Value
					));
			}
			dlg.pgctrl.Sort();
			Visible = false;
			DialogResult result = dlg.ShowDialog();
			if (result == DialogResult.OK)
			{
				foreach (dlgViewer.DocData data in dlg.pgctrl.doclst)
				{
					dgvItem["clmDescription", data.index].Value = data.doc;
					((ItemData)dgvItem.Rows[data.index].Tag).Description = data.doc;
					// The "modified" Tag marks the description cell as edited.
					dgvItem["clmDescription", data.index].Tag = "modified";
				}
			}
			// The selection is cleared whether or not OK was pressed.
			foreach (DataGridViewCell cell in dgvItem.SelectedCells)
			{
				cell.Selected = false;
			}
			Visible = true;
		}

		/// <summary>
		/// Reads the registry value "szviewer" as two '&amp;'-joined key=value pairs. The keys are
		/// ignored: the first value is the width and the second the height, so "w=640&amp;h=480"
		/// gives Size(640,480). Returns a boxed Size, or null when the value is absent so the
		/// caller keeps the dialog's own size.
		/// </summary>
		public object GetViewerSize()
		{
			string szviewer = (string)regkey.GetValue("szviewer", "");
			if (szviewer != "")
			{
				string[] lst = szviewer.Split('&');
				string[] arg = lst[0].Split('=');
				Int32 cx = Int32.Parse(arg[1]);
				arg = lst[1].Split('=');
				Int32 cy = Int32.Parse(arg[1]);
				return new Size(cx, cy);
			}
			return null;
		}
		/// <summary>
		/// Builds a comma-separated list of object literals from setting.RTEFont, marking the one
		/// equal to DEFAULT_RTEFONT as checked. Example: fonts A and B with default B give "{ text:
		/// 'A' },{ text: 'B', checked: true }". The list replaces the marker comment in the editor
		/// source.
		/// </summary>
		public string EmbedRTEFont(string source)
		{
			string embed = "";
			for (Int32 i = 0; i < setting.RTEFont.Length; i++)
			{
				embed += "{ text: '" + setting.RTEFont[i] + "'";
				if (setting.RTEFont[i] == DEFAULT_RTEFONT)
				{
					embed += ", checked: true }";
				}
				else embed += " }";
				if (i < setting.RTEFont.Length - 1) { embed += ","; }
			}
			return source.Replace("// fontname is here //", embed);
		}

		/// <summary>
		/// Checks whether the selected cells are uniformly set (non-null) or uniformly null. If
		/// uniform, tmiTrue or tmiFalse reflects that; if mixed, such as "v", null, "v", neither is
		/// checked. At least one cell must be selected because cell 0 is read.
		/// </summary>
		private void PresetCheck()
		{
			bool preset = dgvItem.SelectedCells[0].Value != null;
			bool setted = true;    // 抜けが１つでもあった場合、false
			for (Int32 i = 1; i < dgvItem.SelectedCells.Count; i++)
			{   // ２つ目のセルから
				if (preset != (dgvItem.SelectedCells[i].Value != null))
				{
					setted = false;
					break;
				}
			}
			if (setted)
			{
				tmiTrue.Checked = preset;
				tmiFalse.Checked = !tmiTrue.Checked;
			}
			else
			{
				tmiTrue.Checked = false;
				tmiFalse.Checked = false;
			}
		}
		/// <summary>
		/// cmsCheck.Tag holds a Point whose X is the column index. tmiTrue maps the column to its
		/// own "set" string. Any other sender, or a column absent from the switch, leaves "" and so
		/// clears the flag.
		/// </summary>
		private void tmiCheck_Click(object sender, EventArgs e)
		{
			Point pt = (Point)cmsCheck.Tag;
			string column = dgvItem.Columns[pt.X].Name;
			string value = "";
			if (sender.Equals(tmiTrue))
			{
				switch (column)
				{
					case "clmOffer":
						value = "true";
						break;

					// yes,yes,にするカラム
					case "clmYBank":
					case "clmBank":
					case "clmCashRegistration":
					case "clmCashOnDelivery":
					case "clmAutomaticExtension":
					case "clmEarlyClosing":
					case "clmBoldSelected":
					case "clmHighlightliStingSelected":
					case "clmWrappingSelected":
						value = "yes";
						break;

					// 0,0,にするカラム
					case "clmBidderRestrictions":
						value = "0";
						break;

					// 1,1,にするカラム
					case "clmEasyPayment":
					case "clmStarClub":
					case "clmShowCase1":
					case "clmSafetyDelivery":
					case "clmWorldwide":
						value = "1";
						break;
				}
			}
			PostsetCheck(column, value);
		}
		/// <summary>
		/// Writes value into the ItemData field that matches the column, for the row of each
		/// selected cell. The cell then shows "v" when set and null when cleared, which is the null
		/// test PresetCheck relies on.
		/// </summary>
		private void PostsetCheck(string name, string value)
		{
			string str = value != "" ? "v" : null;
			foreach (DataGridViewCell cell in dgvItem.SelectedCells)
			{
				ItemData data = (ItemData)dgvItem.Rows[cell.RowIndex].Tag;
				switch (name)
				{
					// Changing the offer setting also empties the start price in both the data and
					// the grid, and sets that cell's Tag to -1.
					case "clmOffer":
						data.IsOffer = value;
						data.Initprice = "";
						dgvItem["clmInitprice", cell.RowIndex].Value = "";
						dgvItem["clmInitprice", cell.RowIndex].Tag = -1;
						break;

					case "clmYBank":
						data.YBankIcon = value;
						break;

					case "clmEasyPayment":
						data.EasyPaymentIcon = value;
						break;

					case "clmBank":
						data.Bank = value;
						break;

					case "clmCashRegistration":
						data.CashRegistration = value;
						break;

					case "clmCashOnDelivery":
						data.CashOnDelivery = value;
						break;

					case "clmBidderRestrictions":
						data.IsBidderRestrictions = value;
						break;

					case "clmAutomaticExtension":
						data.IsAutomaticExtension = value;
						break;

					case "clmEarlyClosing":
						data.IsEarlyClosing = value;
						break;

					case "clmStarClub":
						data.StarClub = value;
						break;

					case "clmShowCase1":
						data.ShowCase1 = value;
						break;

					case "clmBoldSelected":
						data.BoldSelected = value;
						break;

					case "clmHighlightliStingSelected":
						data.HighlightListingSelected = value;
						break;

					case "clmWrappingSelected":
						data.WrappingSelected = value;
						break;

					case "clmSafetyDelivery":
						data.EscrowIcon = value;
						break;

					case "clmWorldwide":
						data.IsWorldwide = value;
						break;
				}
				cell.Value = str;
			}
			foreach (DataGridViewCell cell in dgvItem.SelectedCells)
			{
				cell.Selected = false;
			}
		}
		/// <summary>
		/// contextMenuStrip3.Tag holds the row index. The state icon is shown for every state
		/// except Unsold. DomReady fills the page and OkClick reads it back; on OK, SetItemData
		/// refreshes the row, keeping its clmCheck value. A row must be selected for the final
		/// deselect.
		/// </summary>
		private void tmiProperty_Click(object sender, EventArgs e)
		{
			Int32 index = (Int32)contextMenuStrip3.Tag;
			ItemData data = (ItemData)dgvItem.Rows[index].Tag;
			dlgProperty dlg = new dlgProperty(this);
			dlg.Icon = data.state != (int)ItemData.StateType.Unsold ? icoState[data.state] : null;
			dlg.Text = data.Title + (data.Title != "" ? "の" : "") + "プロパティ";
			dlg.Size = new Size(property.width, property.height);
			dlg.Source = property.source;
			// This is the same ItemData object as data, so dlg_OkClick edits the row's data in
			// place before SetItemData runs.
			dlg.Data = (ItemData)dgvItem.Rows[index].Tag;
			dlg.RTE = rteedit.source != "";
			dlg.DomReady += new dlgProperty.DomReadyDelegate(dlg_DomReady);
			dlg.OkClick += new dlgProperty.OkClickDelegate(dlg_OkClick);
			dlg.AppendImage += new dlgProperty.AppendImageDelegate(dlg_AppendImage);
			dlg.RemoveImage += new dlgProperty.RemoveImageDelegate(dlg_RemoveImage);
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				SetItemData(true, (Boolean)dgvItem["clmCheck", index].Value, index, data);
			}
			dgvItem.SelectedRows[0].Selected = false;
		}
		/// <summary>
		/// Wires the category and the two description-mode buttons to the dialog's handlers, then
		/// copies ItemData into form elements by id. Flag strings ("yes", "1", "0", "true") become
		/// a checked attribute, and any other value sets it to null. Every id used here must exist
		/// in the page.
		/// </summary>
		void dlg_DomReady(object sender, dlgProperty.PageInfo page, HtmlDocument doc, ItemData data)
		{
			dlgProperty dlg = (dlgProperty)sender;
			HtmlElement elm = doc.GetElementById("category_button");
			elm.AttachEventHandler("onclick", dlg.category_onclick);
			elm = doc.GetElementById("DescriptionRTE_button");
			elm.AttachEventHandler("onclick", dlg.DescriptionRTE_onclick);
			elm = doc.GetElementById("DescriptionHTML_button");
			elm.AttachEventHandler("onclick", dlg.DescriptionHTML_onclick);

			elm = doc.GetElementById("category");
			elm.SetAttribute("value", data.CategoryID);
			elm = doc.GetElementById("category_path");
			elm.InnerText = data.CategoryPath;
			elm = doc.GetElementById("Title");
			elm.SetAttribute("value", data.Title);
			elm = doc.GetElementById("Description");
			elm.SetAttribute("value", data.Description);
			elm = doc.GetElementById("StartPrice");
			elm.SetAttribute("value", data.Initprice);
			elm = doc.GetElementById("BidOrBuyPrice");
			elm.SetAttribute("value", data.Bidorbuy);
			elm = doc.GetElementById("salesmode");
			elm.SetAttribute("checked", (data.IsOffer == "true" ? "checked" : null));
			elm = doc.GetElementById("Quantity");
			elm.SetAttribute("value", data.Quantity);
			elm = doc.GetElementById("Duration");
			// Duration must be numeric; a value below 2, such as "1", is shown as "2".
			elm.SetAttribute("value", (Int32.Parse(data.Duration) >= 2 ? data.Duration : "2"));
			elm = doc.GetElementById("loc_cd");
			elm.SetAttribute("value", data.LocationCode);
			elm = doc.GetElementById("city");
			elm.SetAttribute("value", data.City);
			elm = doc.GetElementById("shipping");
			elm.SetAttribute("value", data.ChargeForShipping);
			elm = doc.GetElementById("shiptime");
			elm.SetAttribute("value", data.ShipTime);
			elm = doc.GetElementById("aspj14");
			elm.SetAttribute("checked", (data.YBankIcon == "yes" ? "checked" : null));
			elm = doc.GetElementById("ypmOK");
			elm.SetAttribute("checked", (data.EasyPaymentIcon == "1" ? "checked" : null));

			elm = doc.GetElementById("aspj1");
			elm.SetAttribute("checked", (data.Bank == "yes" ? "checked" : null));
			this.SetMultiInputDataToPage(doc, "setBkname", data.BankMethod);
			elm = doc.GetElementById("aspj3");
			elm.SetAttribute("checked", (data.CashRegistration == "yes" ? "checked" : null));
			elm = doc.GetElementById("aspj4");
			elm.SetAttribute("checked", (data.CashOnDelivery == "yes" ? "checked" : null));
			this.SetMultiInputDataToPage(doc, "setPaymethod", data.OtherMethod);

			elm = doc.GetElementById("isstatus");
			elm.SetAttribute("value", data.Condition);
			elm = doc.GetElementById("istatus_comment");
			elm.SetAttribute("value", data.ConditionComment);
			elm = doc.GetElementById("retpolicy");
			elm.SetAttribute("value", data.Allowed);
			elm = doc.GetElementById("retpolicy_comment");
			elm.SetAttribute("value", data.AllowedComment);

			// 画像
			bool imagesEnabled = data.state != (int)ItemData.StateType.Unsold;
			dlg.SetImage(doc, "1", data.Image1, imagesEnabled, true, noimg);
			dlg.SetImage(doc, "2", data.Image2, imagesEnabled, data.Image1.path != "", noimg);
			dlg.SetImage(doc, "3", data.Image3, imagesEnabled, data.Image2.path != "", noimg);
			dlg.SetDD(doc, noimg);

			elm = doc.GetElementById("minBidRating");
			elm.SetAttribute("checked", (data.IsBidderRestrictions == "0" ? "checked" : null));
			elm = doc.GetElementById("AutoExtension");
			elm.SetAttribute("checked", (data.IsAutomaticExtension == "yes" ? "checked" : null));
			elm = doc.GetElementById("CloseEarly");
			elm.SetAttribute("checked", (data.IsEarlyClosing == "yes" ? "checked" : null));
			elm = doc.GetElementById("numResubmit");
			elm.SetAttribute("value", data.Resubmit);
			elm = doc.GetElementById("ReservePrice");
			elm.SetAttribute("value", data.Reserved);
			elm = doc.GetElementById("starclub");
			elm.SetAttribute("checked", (data.StarClub == "1" ? "checked" : null));
			elm = doc.GetElementById("featuredAmount");
			elm.SetAttribute("value", data.FeaturedAmount);
			elm = doc.GetElementById("showCase1");
			elm.SetAttribute("checked", (data.ShowCase1 == "1" ? "checked" : null));
			elm = doc.GetElementById("boldSelected");
			elm.SetAttribute("checked", (data.BoldSelected == "yes" ? "checked" : null));
			elm = doc.GetElementById("highlightlistingSelected");
			elm.SetAttribute("checked", (data.HighlightListingSelected == "yes" ? "checked" : null));
			elm = doc.GetElementById("giftSelected");
			elm.SetAttribute("value", data.GiftSelected);
			elm = doc.GetElementById("wrappingSelected");
			elm.SetAttribute("checked", (data.WrappingSelected == "yes" ? "checked" : null));
			elm = doc.GetElementById("itemsize");
			elm.SetAttribute("value", data.Size);
			elm = doc.GetElementById("itemweight");
			elm.SetAttribute("value", data.Weight);
			elm = doc.GetElementById("ypkOK");
			elm.SetAttribute("checked", (data.YpkOK == "1" ? "checked" : null));
			SetShippingBlocks(doc, data.ShippingMethod);

			elm = doc.GetElementById("safetydelivery");
			elm.SetAttribute("checked", (data.EscrowIcon == "1" ? "checked" : null));
			elm = doc.GetElementById("sd_size");
			elm.SetAttribute("value", data.SafetyDeliverySize);
			elm = doc.GetElementById("sd_weight");
			elm.SetAttribute("value", data.SafetyDeliveryWeight);
			elm = doc.GetElementById("sd_anonymous");
			elm.SetAttribute("value", data.BlindBusiness);
			elm = doc.GetElementById("intlOK");
			elm.SetAttribute("checked", (data.IsWorldwide == "1" ? "checked" : null));
		}
		/// <summary>
		/// The reverse of dlg_DomReady. A checkbox counts as set when its "checked" attribute reads
		/// "true" ignoring case. An unchecked flag becomes "", except IsOffer, which becomes
		/// "false". BankMethod, OtherMethod and ShippingMethod are filled in place.
		/// </summary>
		void dlg_OkClick(object sender, dlgProperty.PageInfo page, HtmlDocument doc, ItemData data)
		{
			dlgProperty dlg = (dlgProperty)sender;
			HtmlElement elm = doc.GetElementById("category");
			data.CategoryID = elm.GetAttribute("value");
			elm = doc.GetElementById("category_path");
			data.CategoryPath = elm.InnerText;
			elm = doc.GetElementById("Title");
			data.Title = elm.GetAttribute("value");
			elm = doc.GetElementById("Description");
			data.Description = elm.GetAttribute("value");
			elm = doc.GetElementById("StartPrice");
			data.Initprice = elm.GetAttribute("value");
			elm = doc.GetElementById("BidOrBuyPrice");
			data.Bidorbuy = elm.GetAttribute("value");
			elm = doc.GetElementById("salesmode");
			data.IsOffer = (elm.GetAttribute("checked").ToLower() == "true" ? "true" : "false");
			elm = doc.GetElementById("Quantity");
			data.Quantity = elm.GetAttribute("value");
			elm = doc.GetElementById("Duration");
			data.Duration = elm.GetAttribute("value");
			elm = doc.GetElementById("loc_cd");
			data.LocationCode = elm.GetAttribute("value");
			elm = doc.GetElementById("city");
			data.City = elm.GetAttribute("value");
			elm = doc.GetElementById("shipping");
			data.ChargeForShipping = elm.GetAttribute("value");
			elm = doc.GetElementById("shiptime");
			data.ShipTime = elm.GetAttribute("value");
			elm = doc.GetElementById("aspj14");
			data.YBankIcon = (elm.GetAttribute("checked").ToLower() == "true" ? "yes" : "");
			elm = doc.GetElementById("ypmOK");
			data.EasyPaymentIcon = (elm.GetAttribute("checked").ToLower() == "true" ? "1" : "");
			elm = doc.GetElementById("aspj1");
			data.Bank = (elm.GetAttribute("checked").ToLower() == "true" ? "yes" : "");
			GetMultiInputDataFromPage(doc, "getBkname", data.BankMethod);
			elm = doc.GetElementById("aspj3");
			data.CashRegistration = (elm.GetAttribute("checked").ToLower() == "true" ? "yes" : "");
			elm = doc.GetElementById("aspj4");
			data.CashOnDelivery = (elm.GetAttribute("checked").ToLower() == "true" ? "yes" : "");
			GetMultiInputDataFromPage(doc, "getPaymethod", data.OtherMethod);
			elm = doc.GetElementById("isstatus");
			data.Condition = elm.GetAttribute("value");
			elm = doc.GetElementById("istatus_comment");
			data.ConditionComment = elm.GetAttribute("value");
			elm = doc.GetElementById("retpolicy");
			data.Allowed = elm.GetAttribute("value");
			elm = doc.GetElementById("retpolicy_comment");
			data.AllowedComment = elm.GetAttribute("value");

			// 画像
			dlg.GetImage(doc, "1", data.Image1);
			dlg.GetImage(doc, "2", data.Image2);
			dlg.GetImage(doc, "3", data.Image3);

			elm = doc.GetElementById("minBidRating");
			data.IsBidderRestrictions = (elm.GetAttribute("checked").ToLower() == "true" ? "0" : "");
			elm = doc.GetElementById("AutoExtension");
			data.IsAutomaticExtension = (elm.GetAttribute("checked").ToLower() == "true" ? "yes" : "");
			elm = doc.GetElementById("CloseEarly");
			data.IsEarlyClosing = (elm.GetAttribute("checked").ToLower() == "true" ? "yes" : "");
			elm = doc.GetElementById("numResubmit");
			data.Resubmit = elm.GetAttribute("value");
			elm = doc.GetElementById("ReservePrice");
			data.Reserved = elm.GetAttribute("value");
			elm = doc.GetElementById("starclub");
			data.StarClub = (elm.GetAttribute("checked").ToLower() == "true" ? "1" : "");
			elm = doc.GetElementById("featuredAmount");
			data.FeaturedAmount = elm.GetAttribute("value");
			elm = doc.GetElementById("showCase1");
			data.ShowCase1 = (elm.GetAttribute("checked").ToLower() == "true" ? "1" : "");
			elm = doc.GetElementById("boldSelected");
			data.BoldSelected = (elm.GetAttribute("checked").ToLower() == "true" ? "yes" : "");
			elm = doc.GetElementById("highlightlistingSelected");
			data.HighlightListingSelected = (elm.GetAttribute("checked").ToLower() == "true" ? "yes" : "");
			elm = doc.GetElementById("giftSelected");
			data.GiftSelected = elm.GetAttribute("value");
			elm = doc.GetElementById("wrappingSelected");
			data.WrappingSelected = (elm.GetAttribute("checked").ToLower() == "true" ? "yes" : "");
			elm = doc.GetElementById("itemsize");
			data.Size = elm.GetAttribute("value");
			elm = doc.GetElementById("itemweight");
			data.Weight = elm.GetAttribute("value");
			elm = doc.GetElementById("ypkOK");
			data.YpkOK = (elm.GetAttribute("checked").ToLower() == "true" ? "1" : "");
			GetShippingBlocks(doc, data.ShippingMethod);

			elm = doc.GetElementById("safetydelivery");
			data.EscrowIcon = (elm.GetAttribute("checked").ToLower() == "true" ? "1" : "");
			elm = doc.GetElementById("sd_size");
			data.SafetyDeliverySize = elm.GetAttribute("value");
			elm = doc.GetElementById("sd_weight");
			data.SafetyDeliveryWeight = elm.GetAttribute("value");
			elm = doc.GetElementById("sd_anonymous");
			data.BlindBusiness = elm.GetAttribute("value");
			elm = doc.GetElementById("intlOK");
			data.IsWorldwide = (elm.GetAttribute("checked").ToLower() == "true" ? "1" : "");
		}

		/// <summary>
		/// Calls the page script once per array slot with a 1-based index string and stores the
		/// returned string. The array length sets how many slots are read.
		/// </summary>
		void GetMultiInputDataFromPage(HtmlDocument doc, string scriptName, string[] data)
		{
			object[] args = new object[1];
			for (Int32 i = 0; i < data.Length; i++)
			{
				args[0] = (i + 1).ToString();
				data[i] = (string)doc.InvokeScript(scriptName, args);
			}
		}
		/// <summary>
		/// Sends the 1-based index and the value for each slot and stops after the first empty
		/// value. That empty value is still sent, so ["a","","c"] makes calls for slots 1 and 2
		/// only.
		/// </summary>
		void SetMultiInputDataToPage(HtmlDocument doc, string scriptName, string[] data)
		{
			object[] args = new object[2];
			for (Int32 i = 0; i < data.Length; i++)
			{
				args[0] = (i + 1).ToString();
				args[1] = data[i];
				doc.InvokeScript(scriptName, args);
				if (data[i] == "") { break; }
			}
		}
		/// <summary>
		/// getShipBlock returns a script object, so Name, SinglePrice and PriceURL are read by
		/// late-bound property access through InvokeMember. The results are written into each
		/// existing array element.
		/// </summary>
		void GetShippingBlocks(HtmlDocument doc, ItemData.ShipBlock[] data)
		{
			object[] args = new object[1];
			for (Int32 i = 0; i < data.Length; i++)
			{
				args[0] = (i + 1).ToString();
				Object block = doc.InvokeScript("getShipBlock", args);
				data[i].Name = block.GetType().InvokeMember("Name", BindingFlags.GetProperty, null, block, null).ToString();
				data[i].SinglePrice = block.GetType().InvokeMember("SinglePrice", BindingFlags.GetProperty, null, block, null).ToString();
				data[i].PriceURL = block.GetType().InvokeMember("PriceURL", BindingFlags.GetProperty, null, block, null).ToString();
			}
		}
		#endregion
	}
}
