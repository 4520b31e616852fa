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
	}
}
