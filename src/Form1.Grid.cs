using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Resale
{
	public partial class Form1
	{
		#region プロパティページ
		/// <summary>
		/// 設定 of contextMenuStrip4: the clicked column (its Tag) is edited for every selected row.
		/// The condition column opens dlgCondition; the others open dlgProperty on the column's
		/// entry of proppages, filled from a copy of the first selected row, and OK copies the
		/// column's fields from that copy into each selected row.
		/// </summary>
		private void tmiPropertyPage_Click(object sender, EventArgs e)
		{
			string name = (string)contextMenuStrip4.Tag;
			ItemData data = (ItemData)dgvItem.Rows[dgvItem.SelectedCells[0].RowIndex].Tag;

			if (name == "clmCondition")
			{
				dlgCondition cdlg = new dlgCondition();
				cdlg.condition = data.Condition;
				cdlg.remark = data.ConditionComment;
				if (cdlg.ShowDialog() == DialogResult.OK)
				{
					foreach (DataGridViewCell cell in dgvItem.SelectedCells)
					{
						ItemData itm = (ItemData)dgvItem.Rows[cell.RowIndex].Tag;
						itm.Condition = cdlg.condition;
						itm.ConditionComment = cdlg.remark;
						SetPageCell(name, cell.RowIndex, itm);
					}
				}
			}
			else
			{
				dlgProperty.PageInfo page = null;
				foreach (dlgProperty.PageInfo p in proppages)
				{
					if (p.name == name)
					{
						page = p;
						break;
					}
				}
				if (page == null)
					return;

				ItemData work = new ItemData();
				work.Copy(ItemData.CopyMode.All, data.state, data);
				dlgProperty dlg = new dlgProperty(this);
				dlg.Text = dgvItem.Columns[name].ToolTipText;
				dlg.Size = new Size(page.wwd, page.wht);
				dlg.Source = property.source;
				dlg.Page = page;
				dlg.Data = work;
				dlg.RTE = rteedit.source != "";
				dlg.DomReady += new dlgProperty.DomReadyDelegate(page_DomReady);
				dlg.OkClick += new dlgProperty.OkClickDelegate(dlg_OkClick);
				dlg.AppendImage += new dlgProperty.AppendImageDelegate(dlg_AppendImage);
				dlg.RemoveImage += new dlgProperty.RemoveImageDelegate(dlg_RemoveImage);
				if (dlg.ShowDialog() == DialogResult.OK)
				{
					foreach (DataGridViewCell cell in dgvItem.SelectedCells)
					{
						ItemData itm = (ItemData)dgvItem.Rows[cell.RowIndex].Tag;
						CopyPageData(name, work, itm);
						SetPageCell(name, cell.RowIndex, itm);
					}
				}
			}
			foreach (DataGridViewCell cell in dgvItem.SelectedCells)
				cell.Selected = false;
		}

		/// <summary>
		/// Fills the whole property page as dlg_DomReady does, then shows only the page's part:
		/// the row page.row (type "row") or the element page.element.extract with the elements
		/// listed in page.element.purge (comma-separated IDs) hidden. Everything beside the part
		/// and beside each of its parents is hidden; its first cell (the label) gets the width cwd.
		/// </summary>
		void page_DomReady(object sender, dlgProperty.PageInfo page, HtmlDocument doc, ItemData data)
		{
			dlg_DomReady(sender, page, doc, data);

			HtmlElement part = doc.GetElementById(page.type == "row" ? page.row : page.element.extract);
			for (HtmlElement elm = part; elm.Parent != null && elm.TagName != "BODY"; elm = elm.Parent)
			{
				foreach (HtmlElement sibling in elm.Parent.Children)
				{
					if (!sibling.Equals(elm))
						sibling.Style = "display:none";
				}
			}
			if (page.type != "row" && !String.IsNullOrEmpty(page.element.purge))
			{
				foreach (string id in page.element.purge.Split(','))
					doc.GetElementById(id.Trim()).Style = "display:none";
			}
			if (part.Children.Count > 0)
				part.Children[0].Style = "width:" + page.cwd.ToString() + "px";
		}

		/// <summary>
		/// Copies the fields that the column name shows from src to dst.
		/// </summary>
		private void CopyPageData(string name, ItemData src, ItemData dst)
		{
			int i;
			switch (name)
			{
			case "clmLocation":
				dst.LocationCode = src.LocationCode;
				dst.City = src.City;
				break;
			case "clmChargeForShipping":
				dst.ChargeForShipping = src.ChargeForShipping;
				break;
			case "clmShipTime":
				dst.ShipTime = src.ShipTime;
				break;
			case "clmAllowed":
				dst.Allowed = src.Allowed;
				dst.AllowedComment = src.AllowedComment;
				break;
			case "clmBankMethod":
				for (i = 0; i < dst.BankMethod.Length; ++i)
					dst.BankMethod[i] = src.BankMethod[i];
				break;
			case "clmOtherMethod":
				for (i = 0; i < dst.OtherMethod.Length; ++i)
					dst.OtherMethod[i] = src.OtherMethod[i];
				break;
			case "clmGiftSelected":
				dst.GiftSelected = src.GiftSelected;
				break;
			case "clmBaggageInfo":
				dst.Size = src.Size;
				dst.Weight = src.Weight;
				break;
			case "clmShippingMethod":
				dst.YpkOK = src.YpkOK;
				for (i = 0; i < dst.ShippingMethod.Length; ++i)
					dst.ShippingMethod[i].Copy(src.ShippingMethod[i]);
				break;
			case "clmBlindBusiness":
				dst.BlindBusiness = src.BlindBusiness;
				break;
			}
		}

		/// <summary>
		/// Shows the column name of row idx from data, as SetItemData does.
		/// </summary>
		private void SetPageCell(string name, int idx, ItemData data)
		{
			DataGridViewCell cell = dgvItem[name, idx];
			string[] methods;
			switch (name)
			{
			case "clmLocation":
				cell.Value = GetOptionText((int)OptionType.LocationCode, data.LocationCode) + (data.City != "" ? (" " + data.City) : "");
				break;
			case "clmChargeForShipping":
				cell.Value = GetOptionText((int)OptionType.ChargeForShipping, data.ChargeForShipping);
				break;
			case "clmShipTime":
				cell.Value = GetOptionText((int)OptionType.ShipTime, data.ShipTime);
				break;
			case "clmCondition":
				cell.Value = GetOptionText((int)OptionType.Condition, data.Condition) + (data.ConditionComment != "" ? (" " + data.ConditionComment) : "");
				break;
			case "clmAllowed":
				cell.Value = GetOptionText((int)OptionType.Allowed, data.Allowed) + (data.AllowedComment != "" ? (" " + data.AllowedComment) : "");
				break;
			case "clmBankMethod":
				cell.Value = GetMultiInputValue(data.BankMethod);
				cell.ToolTipText = GetMultiInputToolTipText(data.BankMethod);
				break;
			case "clmOtherMethod":
				cell.Value = GetMultiInputValue(data.OtherMethod);
				cell.ToolTipText = GetMultiInputToolTipText(data.OtherMethod);
				break;
			case "clmGiftSelected":
				cell.Value = GetOptionText((int)OptionType.GiftSelected, data.GiftSelected);
				break;
			case "clmBaggageInfo":
				cell.Value = GetBaggageInfoText(GetOptionText((int)OptionType.Size, data.Size), GetOptionText((int)OptionType.Weight, data.Weight));
				break;
			case "clmShippingMethod":
				methods = GetShippingMethodNames(data.YpkOK, data.ShippingMethod);
				cell.Value = GetMultiInputValue(methods);
				cell.ToolTipText = GetMultiInputToolTipText(methods);
				break;
			case "clmBlindBusiness":
				cell.Value = GetOptionText((int)OptionType.BlindBusiness, data.BlindBusiness);
				break;
			}
		}

		/// <summary>
		/// An empty image slot of the property page was clicked: an image file is chosen and put
		/// in the slot, and the next slot opens for one more.
		/// </summary>
		void dlg_AppendImage(object sender, string no, HtmlDocument doc, ItemData data)
		{
			dlgProperty dlg = (dlgProperty)sender;
			OpenFileDialog ofd = new OpenFileDialog();
			ofd.Filter = "画像ファイル (*.jpg;*.jpeg;*.gif;*.png)|*.jpg;*.jpeg;*.gif;*.png|すべてのファイル (*.*)|*.*";
			if (ofd.ShowDialog() != DialogResult.OK)
				return;

			ItemData.ImageData img = new ItemData.ImageData();
			try
			{
				using (Image orig = Image.FromFile(ofd.FileName))
				{
					img.width = orig.Width.ToString();
					img.height = orig.Height.ToString();
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
			// A local image is kept as a file URI, as SubmitItem reads it.
			img.path = new Uri(ofd.FileName).AbsoluteUri;
			dlg.SetImage(doc, no, img, true, true, noimg);
			int n = Int32.Parse(no);
			if (n < 3)
				dlg.SetImage(doc, (n + 1).ToString(), new ItemData.ImageData(), true, true, noimg);
		}

		/// <summary>
		/// A filled image slot of the property page was clicked: its image is removed and the
		/// images after it move up one slot.
		/// </summary>
		void dlg_RemoveImage(object sender, string no, HtmlDocument doc, ItemData data)
		{
			((dlgProperty)sender).ShiftImages(doc, Int32.Parse(no));
		}

		/// <summary>
		/// The twin of GetShippingBlocks: hands every shipping block to the page's setShipBlock
		/// script with its 1-based slot number as a string.
		/// </summary>
		void SetShippingBlocks(HtmlDocument doc, ItemData.ShipBlock[] data)
		{
			object[] args = new object[4];
			for (Int32 i = 0; i < data.Length; i++)
			{
				args[0] = (i + 1).ToString();
				args[1] = data[i].Name;
				args[2] = data[i].SinglePrice;
				args[3] = data[i].PriceURL;
				doc.InvokeScript("setShipBlock", args);
			}
		}
		#endregion

		#region セルのダブルクリック
		// The columns whose flag cmsCheck sets (see dgvItem_MouseClick).
		private static readonly string[] checkColumns =
		{
			"clmOffer", "clmYBank", "clmEasyPayment", "clmBank", "clmCashRegistration",
			"clmCashOnDelivery", "clmBidderRestrictions", "clmAutomaticExtension", "clmEarlyClosing",
			"clmStarClub", "clmShowCase1", "clmBoldSelected", "clmHighlightliStingSelected",
			"clmWrappingSelected", "clmSafetyDelivery", "clmWorldwide"
		};
		// The columns that contextMenuStrip4 (設定) edits.
		private static readonly string[] pageColumns =
		{
			"clmLocation", "clmChargeForShipping", "clmShipTime", "clmCondition", "clmAllowed",
			"clmBankMethod", "clmOtherMethod", "clmGiftSelected", "clmBaggageInfo",
			"clmShippingMethod", "clmBlindBusiness"
		};

		/// <summary>
		/// A double-click on a read-only cell opens what its right-click menu offers: the viewer
		/// for the description, 設定 for the property-page columns, the other value of a flag, and
		/// 参照 for an image. Other cells are edited in place.
		/// </summary>
		private void dgvItem_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			if (IsBusy() || e.Button != MouseButtons.Left)
				return;

			DataGridView.HitTestInfo hti = dgvItem.HitTest(e.X, e.Y);
			if (hti.Type != DataGridViewHitTestType.Cell)
				return;
			SetSelectedCell(dgvItem[hti.ColumnIndex, hti.RowIndex], dgvItem.SelectedCells);
			Size size = GetSelectedSize(dgvItem.SelectedCells);
			if (size.Width != 1)
				return;
			string name = dgvItem.Columns[hti.ColumnIndex].Name;
			Point pt = new Point(hti.ColumnIndex, size.Height == 1 ? hti.RowIndex : -1);

			if (name == "clmDescription")
			{
				if (tmiOpenViewer.Enabled)
					tmiOpenViewer_Click(tmiOpenViewer, e);
			}
			else if (Array.IndexOf(checkColumns, name) >= 0)
			{
				PresetCheck();
				cmsCheck.Tag = pt;
				tmiCheck_Click(tmiTrue.Checked ? tmiFalse : tmiTrue, e);
			}
			else if (Array.IndexOf(pageColumns, name) >= 0)
			{
				contextMenuStrip4.Tag = name;
				tmiPropertyPage_Click(tmiPropertyPage, e);
			}
			else if (name.IndexOf("clmImage") >= 0)
			{
				PresetImage(name);
				cmsImage.Tag = pt;
				if (tmiReferImage.Enabled)
					tmiReferImage_Click(tmiReferImage, e);
			}
		}
		#endregion

		#region カラム
		private void tmiSelectColumn_Click(object sender, EventArgs e)
		{
			int idx = (int)cmsColumn.Tag;
			dgvItem.ClearSelection();
			foreach (DataGridViewRow row in dgvItem.Rows)
			{
				if (row.Visible)
					row.Cells[idx].Selected = true;
			}
		}

		private void tmiHideColumn_Click(object sender, EventArgs e)
		{
			dgvItem.Columns[(int)cmsColumn.Tag].Visible = false;
			SetRowHeight();
		}

		/// <summary>
		/// Freezing a column freezes every column left of it too; unfreezing it frees it and every
		/// column right of it.
		/// </summary>
		private void tmiFrozenColumn_Click(object sender, EventArgs e)
		{
			DataGridViewColumn column = dgvItem.Columns[(int)cmsColumn.Tag];
			column.Frozen = !column.Frozen;
		}

		/// <summary>
		/// clmCheck and clmState always stay frozen. Another column can be frozen only while the
		/// row headers and the visible columns up to it leave room in the grid to scroll the rest;
		/// a frozen one can always be freed.
		/// </summary>
		private bool EnableFrozen(int index)
		{
			DataGridViewColumn column = dgvItem.Columns[index];
			if (column.Name == "clmCheck" || column.Name == "clmState")
				return false;
			if (column.Frozen)
				return true;
			int width = dgvItem.RowHeadersVisible ? dgvItem.RowHeadersWidth : 0;
			foreach (DataGridViewColumn c in dgvItem.Columns)
			{
				if (c.Visible && c.DisplayIndex <= column.DisplayIndex)
					width += c.Width;
			}
			return width < dgvItem.ClientSizeEx.Width;
		}

		/// <summary>
		/// カラムの設定: every column but the fixed three, in display order, shown or hidden.
		/// </summary>
		private void tmiSetColumns_Click(object sender, EventArgs e)
		{
			dlgColumns dlg = new dlgColumns();
			foreach (DataGridViewColumn column in dgvItem.Columns)
			{
				if (column.Name != "clmCheck" && column.Name != "clmState" && column.Name != "clmTitle")
					dlg.columns.Add(column);
			}
			dlg.columns.Sort(delegate(DataGridViewColumn a, DataGridViewColumn b) { return a.DisplayIndex.CompareTo(b.DisplayIndex); });
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				for (int i = 0; i < dlg.columns.Count; i++)
					dlg.columns[i].Visible = dlg.visible[i];
				SetRowHeight();
			}
		}

		private void dgvItem_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
		{
			// The rows are as high as the image column is wide. Widths set by InitializeComponent,
			// before the window exists, are taken up by FinishLoad's SetRowHeight.
			if (IsHandleCreated && e.Column.Name.IndexOf("clmImage") >= 0)
				SetRowHeight();
		}

		/// <summary>
		/// A right-click beside the grid offers the list menu (templates shown, errors cleared).
		/// </summary>
		private void toolStripContainer1_ContentPanel_MouseClick(object sender, MouseEventArgs e)
		{
			if (IsBusy())
				return;
			if (e.Button == MouseButtons.Right)
				contextMenuStrip5.Show(toolStripContainer1.ContentPanel, e.X, e.Y);
		}
		#endregion
	}
}
