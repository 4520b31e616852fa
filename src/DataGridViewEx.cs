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
				int width, height;
				// Subtracts only visible scroll bars, e.g. width 504 minus a 17-wide bar gives
				// 487.
				width = ClientSize.Width - (VerticalScrollBar.Visible ? VerticalScrollBar.Width : 0);
				height = ClientSize.Height - (HorizontalScrollBar.Visible ? HorizontalScrollBar.Height : 0);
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
	}
}
