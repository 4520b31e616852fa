/*
 * Builds a command argument string from grid rows of three list picks: an ID from the
 * caller-supplied id array, a closing mode and an hour. The Load handler reads id, so it must be
 * set before the dialog is shown. The toolbar buttons add, delete and reorder rows. Validation
 * rejects empty cells and duplicate IDs. Make turns the rows into the string shown in the
 * read-only text box.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Resale
{
	public partial class dlgCommandArgument : Form
	{
		/// <summary>
		/// Yahoo JAPAN ID リスト
		/// </summary>
		public string[] id;

		/// <summary>
		/// Index 0 becomes "f" in the argument and any other name becomes "m", so the order of
		/// these names matters.
		/// </summary>
		private string[] clsmodename = { "固定", "移動" };
		
		public dlgCommandArgument()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Mono's ToolStrip sizes a hosted TextBox by its preferred width, 0 there.
			ttxArgument.TextBox.MinimumSize = ttxArgument.Size;
		}

		private void dlgCommandArgument_Load(object sender, EventArgs e)
		{
			// Yahoo JAPAN ID リスト
			DataGridViewComboBoxColumn col = (DataGridViewComboBoxColumn)dgvParam.Columns["clmYahooJapanID"];
			// A null id throws here, so the caller must fill it first.
			for(int i = 0; i < id.Length; i++)
				col.Items.Add(id[i]);
			// 終了日時方式リスト
			col = (DataGridViewComboBoxColumn)dgvParam.Columns["clmClosingMode"];
			for(int i = 0; i < clsmodename.Length; i++)
				col.Items.Add(clsmodename[i]);
			// 終了時間リスト
			col = (DataGridViewComboBoxColumn)dgvParam.Columns["clmClosingTime"];
			// Hours are stored as the strings "0" to "23", and Make appends them unchanged.
			for(int i = 0; i < 24; i++)
				col.Items.Add(i.ToString());
		}

		private void tbtAdd_Click(object sender, EventArgs e)
		{
			// Rows are capped at the number of IDs because CellValidating rejects an ID that
			// another row already uses.
			if(dgvParam.Rows.Count < id.Length)
			{
				int index = dgvParam.Rows.Add();
				dgvParam.CurrentCell = dgvParam["clmYahooJapanID", index];
				dgvParam.Focus();
			}
		}

		private void tbtDel_Click(object sender, EventArgs e)
		{
			if(dgvParam.SelectedRows.Count >= 1 && MessageBox.Show("これらの引数を削除してよろしいですか？", Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
			{
				foreach(DataGridViewRow r in dgvParam.SelectedRows)
				{
					if(!r.IsNewRow)
						dgvParam.Rows.Remove(r);
				}
			}
		}

		private void tbtUp_Click(object sender, EventArgs e)
		{
			if(dgvParam.SelectedRows.Count > 0)
			{
				// If any selected row is already at the top, nothing moves, so a selected block
				// keeps its order.
				for(int i = 0; i < dgvParam.SelectedRows.Count; i++)
				{
					if(dgvParam.SelectedRows[i].Index == 0)
						return;
				}
				DataGridViewRow d;
				// The scan swaps each selected row with the row above it by moving a copy of that
				// upper row below it. For rows A,B,C with B selected, the copy of A is inserted at
				// 1, giving B,A,C. Values are copied into the clone by hand before the original is
				// removed.
				for(int i = 0; i < dgvParam.Rows.Count; i++)
				{
					if(dgvParam.Rows[i].Selected)
					{
						d = (DataGridViewRow)dgvParam.Rows[i - 1].Clone();
						for(int m = 0; m < d.Cells.Count; m++)
							d.Cells[m].Value = dgvParam.Rows[i - 1].Cells[m].Value;
						dgvParam.Rows.RemoveAt(i - 1);
						dgvParam.Rows.Insert(i, d);
					}
				}
			}
		}

		private void tbtDown_Click(object sender, EventArgs e)
		{
			if(dgvParam.SelectedRows.Count > 0)
			{
				for(int i = 0; i < dgvParam.SelectedRows.Count; i++)
				{
					if(dgvParam.SelectedRows[i].Index == dgvParam.Rows.Count - 1)
						return;
				}
				DataGridViewRow d;
				// This is the mirror of the upward move, scanning from the bottom. For A,B,C with
				// B selected, C is removed and reinserted at 1, giving A,C,B.
				for(int i = dgvParam.Rows.Count - 1; i >= 0; i--)
				{
					if(dgvParam.Rows[i].Selected)
					{
						d = (DataGridViewRow)dgvParam.Rows[i + 1].Clone();
						for(int m = 0; m < d.Cells.Count; m++)
							d.Cells[m].Value = dgvParam.Rows[i + 1].Cells[m].Value;
						dgvParam.Rows.RemoveAt(i + 1);
						dgvParam.Rows.Insert(i, d);
					}
				}
			}
		}

		private void dgvParam_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
		{
			// Cancelling keeps the focus in the cell until it has a value.
			if((string)e.FormattedValue == "")
			{
				MessageBox.Show("値が設定されていません。", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				e.Cancel = true;
				return;
			}

			if(dgvParam.Columns[e.ColumnIndex].Name == "clmYahooJapanID")
			{
				foreach(DataGridViewRow r in dgvParam.Rows)
				{
					if(e.RowIndex != r.Index)
					{
						// This compares the pending text with the values already committed in the
						// other rows.
						if((string)r.Cells["clmYahooJapanID"].Value == (string)e.FormattedValue)
						{
							MessageBox.Show("この Yahooo JAPAN ID は既に設定されています。", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
							e.Cancel = true;
							return;
						}
					}
				}
			}
		}

		private void tbtMake_Click(object sender, EventArgs e)
		{
			if(dgvParam.Rows.Count == 0)
			{
				MessageBox.Show("引数が設定されていません。", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}

			foreach(DataGridViewRow r in dgvParam.Rows)
			{
				foreach(DataGridViewCell c in r.Cells)
				{
					// A row that was added but never filled still has null cells. The first such
					// cell is focused so it can be completed.
					if(c.Value == null)
					{
						MessageBox.Show("値が設定されていません。", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
						dgvParam.CurrentCell = c;
						dgvParam.Focus();
						return;
					}
				}
			}

			string argument;
			ttxArgument.Text = "";
			foreach(DataGridViewRow r in dgvParam.Rows)
			{
				// "&" is placed only between rows, so rows (abc, 固定, 9) and (xyz, 移動, 14) give
				// "abc=f9&xyz=m14".
				argument = ttxArgument.Text == "" ? "" : "&";
				argument += (string)r.Cells["clmYahooJapanID"].Value;
				argument += "="; 
				argument += (string)r.Cells["clmClosingMode"].Value == clsmodename[0] ? "f" : "m";
				argument += (string)r.Cells["clmClosingTime"].Value;
				ttxArgument.Text += argument;
			}
			if(chkTest.Checked)
				ttxArgument.Text += " test";
		}

		private void dgvParam_CurrentCellDirtyStateChanged(object sender, EventArgs e)
		{
			// 入力後即コミット
			if(dgvParam.IsCurrentCellDirty)
				dgvParam.CommitEdit(DataGridViewDataErrorContexts.Commit);
		}
	}
}
