using System;
using System.Windows.Forms;
using System.Drawing;

namespace Resale
{
	public class DataGridViewEx : DataGridView
	{
		/// <summary>
		/// クライアント領域のサイズを取得
		/// </summary>
		public Size ClientSizeEx
		{
			get
			{
				// Subtracts only visible scroll bars, e.g. width 504 minus a 17-wide bar gives
				// 487.
				int width = ClientSize.Width - (VerticalScrollBar.Visible ? VerticalScrollBar.Width : 0);
				int height = ClientSize.Height - (HorizontalScrollBar.Visible ? HorizontalScrollBar.Height : 0);
				return (new Size(width, height));
			}
		}

		// Mono's CommitEdit raises CellValidated before it stores the typed value (Windows
		// after), so under Mono it is held until EndEdit has stored it and raises CellEndEdit.
		static readonly bool mono = Type.GetType("Mono.Runtime") != null;
		DataGridViewCellEventArgs validated;

		protected override void OnCellValidated(DataGridViewCellEventArgs e)
		{
			if (mono && IsCurrentCellInEditMode)
				validated = e;
			else
				base.OnCellValidated(e);
		}

		protected override void OnCellEndEdit(DataGridViewCellEventArgs e)
		{
			DataGridViewCellEventArgs v = validated;
			validated = null;
			if (v != null)
				base.OnCellValidated(v);
			base.OnCellEndEdit(e);
		}

		// Mono's grid never marks the current cell dirty nor raises CurrentCellDirtyStateChanged
		// (Windows does when a check box is toggled or a list item picked), so under Mono the
		// grid reports it here, dirty while the handlers run, and they commit as on Windows.
		bool dirty;

		public new bool IsCurrentCellDirty
		{
			get { return mono ? dirty : base.IsCurrentCellDirty; }
		}

		void ReportDirty()
		{
			dirty = true;
			OnCurrentCellDirtyStateChanged(EventArgs.Empty);
			dirty = false;
		}

		// A click or Space on a check box cell toggles its editing value here.
		protected override void OnCellContentClick(DataGridViewCellEventArgs e)
		{
			base.OnCellContentClick(e);
			if (mono && IsCurrentCellInEditMode && CurrentCell is DataGridViewCheckBoxCell
					&& CurrentCellAddress == new Point(e.ColumnIndex, e.RowIndex))
				ReportDirty();
		}

		protected override void OnEditingControlShowing(DataGridViewEditingControlShowingEventArgs e)
		{
			base.OnEditingControlShowing(e);
			ComboBox c = e.Control as ComboBox;
			if (mono && c != null)
			{
				c.SelectedIndexChanged -= ComboBox_SelectedIndexChanged;
				c.SelectedIndexChanged += ComboBox_SelectedIndexChanged;
			}
		}

		// An item other than the cell's own value picked in the list; the cell's value is
		// selected when the editing control is set up, and is not a change.
		void ComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			ComboBox c = (ComboBox)sender;
			if (c == EditingControl && c.SelectedIndex != -1 && !Equals(c.SelectedItem, CurrentCell.FormattedValue))
				ReportDirty();
		}
	}
}
