using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;

namespace Resale
{
	public partial class Form1 : System.Windows.Forms.Form
	{
		#region 画像のファイル

		/// <summary>
		/// Images of a Yahoo ID are kept in a folder named after the ID beside its .dat file.
		/// </summary>
		private string GetImageDirectory(string id)
		{
			return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, id);
		}

		/// <summary>
		/// Called on the worker threads. Every remote image is downloaded into the current ID's
		/// folder and its entry replaced by the local file URI, which is how SubmitItem reads a
		/// local image (new Uri(path).LocalPath). Entries that are empty or already local stay.
		/// A failed download throws.
		/// </summary>
		private void SetItemImages(string[] images, DownloadImageDelegate dlimg)
		{
			string dir = GetImageDirectory(setting.YahooJapanID);
			for (int i = 0; i < images.Length; i++)
			{
				if (images[i] == "")
					continue;
				Uri uri = new Uri(images[i]);
				if (uri.IsFile)
					continue;
				Directory.CreateDirectory(dir);
				string path = Path.Combine(dir, Path.GetFileName(uri.LocalPath));
				dlimg(images[i], path);
				images[i] = new Uri(path).AbsoluteUri;
			}
		}

		/// <summary>
		/// Deletes the files in the ID's image folder that no row of the grid refers to.
		/// </summary>
		private void DelDisuseImage(string id)
		{
			DirectoryInfo dir = new DirectoryInfo(GetImageDirectory(id));
			if (!dir.Exists)
				return;
			List<string> used = new List<string>();
			foreach (DataGridViewRow row in dgvItem.Rows)
			{
				ItemData data = (ItemData)row.Tag;
				foreach (string path in new string[] { data.Image1.path, data.Image2.path, data.Image3.path })
				{
					Uri uri;
					if (path != "" && Uri.TryCreate(path, UriKind.Absolute, out uri) && uri.IsFile)
						used.Add(Path.GetFullPath(uri.LocalPath));
				}
			}
			foreach (FileInfo fi in dir.GetFiles())
			{
				if (!used.Contains(fi.FullName))
				{
					try
					{
						fi.Delete();
					}
					catch (Exception) { }
				}
			}
		}

		#endregion

		#region アイコン

		/// <summary>
		/// A square icon of size x size from the image; with keepAspectRatio the image keeps
		/// its proportions and is centred, otherwise it is stretched.
		/// </summary>
		private Icon MakeIcon(Image img, int size, bool keepAspectRatio)
		{
			Bitmap square = new Bitmap(size, size);
			int x = 0;
			int y = 0;
			int w = size;
			int h = size;
			if (keepAspectRatio && img.Width != img.Height)
			{
				if (img.Width > img.Height)
				{
					h = size * img.Height / img.Width;
					y = (size - h) / 2;
				}
				else
				{
					w = size * img.Width / img.Height;
					x = (size - w) / 2;
				}
			}
			using (Graphics g = Graphics.FromImage(square))
			{
				g.InterpolationMode = InterpolationMode.HighQualityBicubic;
				g.DrawImage(img, x, y, w, h);
			}
			return Icon.FromHandle(square.GetHicon());
		}

		#endregion

		#region 画像メニュー

		/// <summary>
		/// Image slot 1 to 3 of a row.
		/// </summary>
		private ItemData.ImageData GetImageSlot(ItemData data, int no)
		{
			return no == 1 ? data.Image1 : (no == 2 ? data.Image2 : data.Image3);
		}

		/// <summary>
		/// The slot of the image column the menu was opened on.
		/// </summary>
		private int GetMenuImageNo()
		{
			Point pt = (Point)cmsImage.Tag;
			return int.Parse(dgvItem.Columns[pt.X].Name.Substring("clmImage".Length));
		}

		/// <summary>
		/// Sets up the image menu for the selected cells of one image column. Images are packed
		/// from slot 1, as the submit thread stops at the first empty slot: a slot can be filled
		/// only after the one before it, and the images of an unsold listing are still on the
		/// server, so they can only be shown (as in the property dialog).
		/// </summary>
		private void PresetImage(string name)
		{
			int no = int.Parse(name.Substring("clmImage".Length));
			bool edit = true;
			bool prev = true;
			bool any = false;
			bool[] filled = { true, true, true };
			string comment = null;
			bool same = true;
			foreach (DataGridViewCell cell in dgvItem.SelectedCells)
			{
				ItemData data = (ItemData)dgvItem.Rows[cell.RowIndex].Tag;
				if (data.state == (int)ItemData.StateType.Unsold)
					edit = false;
				if (no > 1 && GetImageSlot(data, no - 1).path == "")
					prev = false;
				for (int k = 1; k <= 3; k++)
				{
					if (GetImageSlot(data, k).path == "")
						filled[k - 1] = false;
				}
				ItemData.ImageData img = GetImageSlot(data, no);
				if (img.path != "")
					any = true;
				if (comment == null)
					comment = img.comment;
				else if (comment != img.comment)
					same = false;
			}
			tmiDispImage.Enabled = any;
			tmiReferImage.Enabled = edit && prev;
			tmiDeleteImage.Enabled = edit && any;
			toolStripMenuItem1.Enabled = edit && filled[no - 1];
			tmiReorderImage1.Enabled = no != 1 && filled[0];
			tmiReorderImage2.Enabled = no != 2 && filled[1];
			tmiReorderImage3.Enabled = no != 3 && filled[2];
			tmiImageComment.Enabled = edit && filled[no - 1];
			ttxImageComment.Enabled = tmiImageComment.Enabled;
			ttxImageComment.Text = (same && comment != null) ? comment : "";
		}

		private void UnselectCells()
		{
			foreach (DataGridViewCell cell in dgvItem.SelectedCells)
				cell.Selected = false;
		}

		private void tmiDispImage_Click(object sender, EventArgs e)
		{
			GetImageObject(GetMenuImageNo() - 1);
		}

		private void imageobj_PerformStepHandler(int value)
		{
			BeginInvoke(new PerformStepDelegate(SetProgress), new object[] { value });
		}

		/// <summary>
		/// Puts a local image file into the slot of every selected row, as a file URI with its
		/// size.
		/// </summary>
		private void tmiReferImage_Click(object sender, EventArgs e)
		{
			int no = GetMenuImageNo();
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.Filter = "画像ファイル (*.jpg;*.jpeg;*.gif;*.png)|*.jpg;*.jpeg;*.gif;*.png|すべてのファイル (*.*)|*.*";
			if (dlg.ShowDialog() != DialogResult.OK)
				return;
			Image thumb;
			int width, height;
			try
			{
				using (Image img = Image.FromFile(dlg.FileName))
				{
					width = img.Width;
					height = img.Height;
					thumb = GetThumbnail(img);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
			string path = new Uri(dlg.FileName).AbsoluteUri;
			foreach (DataGridViewCell cell in dgvItem.SelectedCells)
			{
				ItemData.ImageData img = GetImageSlot((ItemData)dgvItem.Rows[cell.RowIndex].Tag, no);
				img.path = path;
				img.width = width.ToString();
				img.height = height.ToString();
				cell.Value = thumb;
			}
			UnselectCells();
		}

		/// <summary>
		/// Removes the slot's image from every selected row; the later images move up one slot,
		/// as ShiftImages does in the property dialog.
		/// </summary>
		private void tmiDeleteImage_Click(object sender, EventArgs e)
		{
			int no = GetMenuImageNo();
			foreach (DataGridViewCell cell in dgvItem.SelectedCells)
			{
				int row = cell.RowIndex;
				ItemData data = (ItemData)dgvItem.Rows[row].Tag;
				for (int i = no; i < 3; i++)
				{
					GetImageSlot(data, i).Copy(GetImageSlot(data, i + 1));
					DataGridViewCell dst = dgvItem["clmImage" + i.ToString(), row];
					DataGridViewCell src = dgvItem["clmImage" + (i + 1).ToString(), row];
					dst.Value = src.Value;
					dst.ToolTipText = src.ToolTipText;
				}
				GetImageSlot(data, 3).Copy(new ItemData.ImageData());
				dgvItem["clmImage3", row].Value = GetImageValue(false, true, "");
				dgvItem["clmImage3", row].ToolTipText = "";
			}
			UnselectCells();
		}

		/// <summary>
		/// Swaps the slot's image with slot to in every selected row.
		/// </summary>
		private void ReorderImage(int to)
		{
			int no = GetMenuImageNo();
			foreach (DataGridViewCell cell in dgvItem.SelectedCells)
			{
				int row = cell.RowIndex;
				ItemData data = (ItemData)dgvItem.Rows[row].Tag;
				ItemData.ImageData tmp = new ItemData.ImageData();
				tmp.Copy(GetImageSlot(data, no));
				GetImageSlot(data, no).Copy(GetImageSlot(data, to));
				GetImageSlot(data, to).Copy(tmp);
				DataGridViewCell a = dgvItem["clmImage" + no.ToString(), row];
				DataGridViewCell b = dgvItem["clmImage" + to.ToString(), row];
				object value = a.Value;
				a.Value = b.Value;
				b.Value = value;
				a.ToolTipText = GetImageSlot(data, no).comment;
				b.ToolTipText = GetImageSlot(data, to).comment;
			}
			UnselectCells();
		}

		private void tmiReorderImage1_Click(object sender, EventArgs e)
		{
			ReorderImage(1);
		}

		private void tmiReorderImage2_Click(object sender, EventArgs e)
		{
			ReorderImage(2);
		}

		private void tmiReorderImage3_Click(object sender, EventArgs e)
		{
			ReorderImage(3);
		}

		/// <summary>
		/// The comment typed in the menu goes to the slot's image of every selected row and
		/// shows as the cell's tooltip.
		/// </summary>
		private void tmiImageComment_Click(object sender, EventArgs e)
		{
			int no = GetMenuImageNo();
			string comment = ttxImageComment.Text.Trim();
			foreach (DataGridViewCell cell in dgvItem.SelectedCells)
			{
				GetImageSlot((ItemData)dgvItem.Rows[cell.RowIndex].Tag, no).comment = comment;
				cell.ToolTipText = comment;
			}
			UnselectCells();
		}

		#endregion
	}
}
