/*
 * Edits the program's settings in a dialog. Load copies each field of the public setting object
 * into a control, clamping numbers into the spin box ranges. btnOK_Click writes every control back
 * and sets DialogResult, but only when an ID is selected. The ID list works differently: Add and
 * Delete change setting.LoginData at once, and SetIDList rebuilds the list from its keys, so list
 * positions and LoginData indexes stay the same. The controls are laid out in code by
 * InitializeComponent, using the NewLabel, AddNumeric and AddCheck helpers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Resale
{
	/// <summary>
	/// 設定ダイアログ: Yahoo JAPAN ID とパスワード、使用する ID、各オプション。
	/// 呼び出し側が setting に現在の設定をコピーしてから開き、OK のときに setting を読む。
	/// </summary>
	public partial class dlgSetting : Form
	{
		/// <summary>
		/// Load reads this object and OK overwrites it field by field. Add and Delete change its
		/// LoginData in place, whether or not the dialog ends with OK.
		/// </summary>
		public Form1.Setting setting = new Form1.Setting();

		public dlgSetting()
		{
			InitializeComponent();
			// Filled once with every installed family. The combo box keeps its default editable
			// style, so a name can also be typed.
			foreach (FontFamily ff in FontFamily.Families)
			{
				cmbFont.Items.Add(ff.Name);
			}
		}

		/// <summary>
		/// 処理中は ID の一覧を変更できないようにする(false で固定)
		/// </summary>
		public void SetEnabled(bool enabled)
		{
			lstID.Enabled = enabled;
			txtID.Enabled = enabled;
			txtPassword.Enabled = enabled;
			btnAdd.Enabled = enabled;
			btnDel.Enabled = enabled;
		}

		private void dlgSetting_Load(object sender, EventArgs e)
		{
			// An index outside the list, such as -1, leaves nothing selected, and OK will then
			// refuse to close.
			SetIDList(setting.SelectedLogin);
			nudRetryMax.Value = Clamp(nudRetryMax, setting.Retry.maximum);
			nudRetryInterval.Value = Clamp(nudRetryInterval, setting.Retry.interval);
			nudWaitYDNApi.Value = Clamp(nudWaitYDNApi, setting.WaitYDNApi);
			nudDoccmpTimeout.Value = Clamp(nudDoccmpTimeout, setting.DoccmpTimeout);
			nudElapsedInterval.Value = Clamp(nudElapsedInterval, setting.ElapsedInterval);
			nudDefaultResubmit.Value = Clamp(nudDefaultResubmit, setting.DefaultResubmit);
			chkDelCloseOnChangeNew.Checked = setting.DelCloseOnChangeNew;
			chkDelCloseOnChangeTemplate.Checked = setting.DelCloseOnChangeTemplate;
			chkCorrectClosing.Checked = setting.CorrectClosing;
			chkDispImageOnStartup.Checked = setting.DispImageOnStartup;
			chkDelDisuseImage.Checked = setting.DelDisuseImage;
			txtLogFile.Text = setting.LogFile;
			chkShutdown.Checked = setting.Shutdown;
			lstFont.Items.Clear();
			lstFont.Items.AddRange(setting.RTEFont);
		}

		private static decimal Clamp(NumericUpDown nud, int value)
		{
			// Assigning a Value outside Minimum..Maximum throws, so stored values are pulled into
			// range first. With the 0 to 3 range of nudDefaultResubmit, 5 becomes 3 and -1 becomes
			// 0.
			return Math.Max(nud.Minimum, Math.Min(nud.Maximum, value));
		}

		private void SetIDList(int index)
		{
			lstID.Items.Clear();
			lstID.Items.AddRange(setting.LoginData.AllKeys);
			if (index >= 0 && index < lstID.Items.Count)
			{
				// Setting SelectedIndex raises SelectedIndexChanged, which fills the ID and
				// password boxes from LoginData.
				lstID.SelectedIndex = index;
			}
		}

		private void lstID_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (lstID.SelectedIndex >= 0)
			{
				txtID.Text = setting.LoginData.GetKey(lstID.SelectedIndex);
				txtPassword.Text = setting.LoginData.Get(lstID.SelectedIndex);
			}
		}

		private void btnAdd_Click(object sender, EventArgs e)
		{
			string id = txtID.Text.Trim();
			// The ID is trimmed, but the password is checked and stored exactly as typed.
			if (id == "" || txtPassword.Text == "")
			{
				MessageBox.Show("Yahoo JAPAN ID とパスワードを入力してください。", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
			// 登録済みの ID はパスワードを変更する
			setting.LoginData.Set(id, txtPassword.Text);
			// Selects the added or updated entry again. The lookup ignores case, and a result of
			// -1 leaves nothing selected.
			SetIDList(IndexOfID(id));
		}

		private int IndexOfID(string id)
		{
			string[] keys = setting.LoginData.AllKeys;
			for (int i = 0; i < keys.Length; i++)
			{
				if (string.Compare(keys[i], id, StringComparison.OrdinalIgnoreCase) == 0)
				{
					return i;
				}
			}
			return -1;
		}

		private void btnDel_Click(object sender, EventArgs e)
		{
			if (lstID.SelectedIndex < 0)
			{
				return;
			}
			// The list item is the key string itself, so the entry is removed from LoginData by
			// name.
			string id = (string)lstID.SelectedItem;
			if (MessageBox.Show("Yahoo JAPAN ID '" + id + "' を削除してよろしいですか？", Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
			{
				setting.LoginData.Remove(id);
				txtID.Text = "";
				txtPassword.Text = "";
				SetIDList(-1);
			}
		}

		private void btnCommand_Click(object sender, EventArgs e)
		{
			// With no IDs registered, the command dialog is not opened at all.
			if (setting.LoginData.Count == 0)
			{
				MessageBox.Show("Yahoo JAPAN ID が登録されていません。", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
			dlgCommandArgument dlg = new dlgCommandArgument();
			dlg.id = setting.LoginData.AllKeys;
			dlg.ShowDialog(this);
		}

		private void btnLogFile_Click(object sender, EventArgs e)
		{
			SaveFileDialog dlg = new SaveFileDialog();
			dlg.Filter = "HTMLファイル (*.html;*.htm)|*.html;*.htm|すべてのファイル (*.*)|*.*";
			dlg.FileName = txtLogFile.Text;
			if (dlg.ShowDialog(this) == DialogResult.OK)
			{
				txtLogFile.Text = dlg.FileName;
			}
		}

		private void btnFontAdd_Click(object sender, EventArgs e)
		{
			string name = cmbFont.Text.Trim();
			// Contains compares strings with case, so 'Arial' and 'arial' can both be added. Blank
			// names are ignored.
			if (name != "" && !lstFont.Items.Contains(name))
			{
				lstFont.Items.Add(name);
			}
		}

		private void btnFontDel_Click(object sender, EventArgs e)
		{
			if (lstFont.SelectedIndex >= 0)
			{
				lstFont.Items.RemoveAt(lstFont.SelectedIndex);
			}
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			// btnOK has no DialogResult of its own, so returning here keeps the dialog open.
			if (lstID.SelectedIndex < 0)
			{
				MessageBox.Show("使用する Yahoo JAPAN ID を登録して選択してください。", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
			setting.SelectedLogin = lstID.SelectedIndex;
			setting.Retry.maximum = (int)nudRetryMax.Value;
			setting.Retry.interval = (int)nudRetryInterval.Value;
			setting.WaitYDNApi = (int)nudWaitYDNApi.Value;
			setting.DoccmpTimeout = (int)nudDoccmpTimeout.Value;
			setting.ElapsedInterval = (int)nudElapsedInterval.Value;
			setting.DefaultResubmit = (int)nudDefaultResubmit.Value;
			setting.DelCloseOnChangeNew = chkDelCloseOnChangeNew.Checked;
			setting.DelCloseOnChangeTemplate = chkDelCloseOnChangeTemplate.Checked;
			setting.CorrectClosing = chkCorrectClosing.Checked;
			setting.DispImageOnStartup = chkDispImageOnStartup.Checked;
			setting.DelDisuseImage = chkDelDisuseImage.Checked;
			setting.LogFile = txtLogFile.Text.Trim();
			setting.Shutdown = chkShutdown.Checked;
			List<string> fonts = new List<string>();
			foreach (object o in lstFont.Items)
			{
				fonts.Add((string)o);
			}
			setting.RTEFont = fonts.ToArray();
			this.DialogResult = DialogResult.OK;
		}

		#region Windows Form Designer generated code
		private ListBox lstID;
		private TextBox txtID;
		private TextBox txtPassword;
		private Button btnAdd;
		private Button btnDel;
		private Button btnCommand;
		private NumericUpDown nudRetryMax;
		private NumericUpDown nudRetryInterval;
		private NumericUpDown nudWaitYDNApi;
		private NumericUpDown nudDoccmpTimeout;
		private NumericUpDown nudElapsedInterval;
		private NumericUpDown nudDefaultResubmit;
		private CheckBox chkDelCloseOnChangeNew;
		private CheckBox chkDelCloseOnChangeTemplate;
		private CheckBox chkCorrectClosing;
		private CheckBox chkDispImageOnStartup;
		private CheckBox chkDelDisuseImage;
		private TextBox txtLogFile;
		private Button btnLogFile;
		private CheckBox chkShutdown;
		private ListBox lstFont;
		private ComboBox cmbFont;
		private Button btnFontAdd;
		private Button btnFontDel;
		private Button btnOK;
		private Button btnCancel;

		private void InitializeComponent()
		{
			GroupBox grpID = new GroupBox();
			GroupBox grpOption = new GroupBox();
			GroupBox grpCommand = new GroupBox();
			GroupBox grpFont = new GroupBox();
			this.lstID = new ListBox();
			this.txtID = new TextBox();
			this.txtPassword = new TextBox();
			this.btnAdd = new Button();
			this.btnDel = new Button();
			this.btnCommand = new Button();
			this.nudRetryMax = new NumericUpDown();
			this.nudRetryInterval = new NumericUpDown();
			this.nudWaitYDNApi = new NumericUpDown();
			this.nudDoccmpTimeout = new NumericUpDown();
			this.nudElapsedInterval = new NumericUpDown();
			this.nudDefaultResubmit = new NumericUpDown();
			this.chkDelCloseOnChangeNew = new CheckBox();
			this.chkDelCloseOnChangeTemplate = new CheckBox();
			this.chkCorrectClosing = new CheckBox();
			this.chkDispImageOnStartup = new CheckBox();
			this.chkDelDisuseImage = new CheckBox();
			this.txtLogFile = new TextBox();
			this.btnLogFile = new Button();
			this.chkShutdown = new CheckBox();
			this.lstFont = new ListBox();
			this.cmbFont = new ComboBox();
			this.btnFontAdd = new Button();
			this.btnFontDel = new Button();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			this.SuspendLayout();
			// 
			// grpID
			// 
			grpID.Text = "Yahoo JAPAN ID (選択した ID を使用)";
			grpID.Location = new Point(12, 12);
			grpID.Size = new Size(330, 200);
			this.lstID.Name = "lstID";
			this.lstID.Location = new Point(10, 20);
			this.lstID.Size = new Size(140, 170);
			this.lstID.SelectedIndexChanged += new EventHandler(this.lstID_SelectedIndexChanged);
			grpID.Controls.Add(this.lstID);
			grpID.Controls.Add(NewLabel("ID", 160, 22));
			this.txtID.Name = "txtID";
			this.txtID.Location = new Point(160, 40);
			this.txtID.Size = new Size(160, 19);
			grpID.Controls.Add(this.txtID);
			grpID.Controls.Add(NewLabel("パスワード", 160, 66));
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.Location = new Point(160, 84);
			this.txtPassword.Size = new Size(160, 19);
			this.txtPassword.UseSystemPasswordChar = true;
			grpID.Controls.Add(this.txtPassword);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Text = "追加/変更(&A)";
			this.btnAdd.Location = new Point(160, 112);
			this.btnAdd.Size = new Size(78, 23);
			this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
			grpID.Controls.Add(this.btnAdd);
			this.btnDel.Name = "btnDel";
			this.btnDel.Text = "削除(&D)";
			this.btnDel.Location = new Point(242, 112);
			this.btnDel.Size = new Size(78, 23);
			this.btnDel.Click += new EventHandler(this.btnDel_Click);
			grpID.Controls.Add(this.btnDel);
			this.btnCommand.Name = "btnCommand";
			this.btnCommand.Text = "コマンドライン引数(&C)...";
			this.btnCommand.Location = new Point(160, 164);
			this.btnCommand.Size = new Size(160, 23);
			this.btnCommand.Click += new EventHandler(this.btnCommand_Click);
			grpID.Controls.Add(this.btnCommand);
			// 
			// grpFont
			// 
			grpFont.Text = "エディタのフォント";
			grpFont.Location = new Point(12, 218);
			grpFont.Size = new Size(330, 150);
			this.lstFont.Name = "lstFont";
			this.lstFont.Location = new Point(10, 20);
			this.lstFont.Size = new Size(140, 120);
			grpFont.Controls.Add(this.lstFont);
			this.cmbFont.Name = "cmbFont";
			this.cmbFont.Location = new Point(160, 20);
			this.cmbFont.Size = new Size(160, 20);
			grpFont.Controls.Add(this.cmbFont);
			this.btnFontAdd.Name = "btnFontAdd";
			this.btnFontAdd.Text = "追加";
			this.btnFontAdd.Location = new Point(160, 48);
			this.btnFontAdd.Size = new Size(78, 23);
			this.btnFontAdd.Click += new EventHandler(this.btnFontAdd_Click);
			grpFont.Controls.Add(this.btnFontAdd);
			this.btnFontDel.Name = "btnFontDel";
			this.btnFontDel.Text = "削除";
			this.btnFontDel.Location = new Point(242, 48);
			this.btnFontDel.Size = new Size(78, 23);
			this.btnFontDel.Click += new EventHandler(this.btnFontDel_Click);
			grpFont.Controls.Add(this.btnFontDel);
			// 
			// grpOption
			// 
			grpOption.Text = "オプション";
			grpOption.Location = new Point(352, 12);
			grpOption.Size = new Size(350, 290);
			int y = 20;
			AddNumeric(grpOption, this.nudRetryMax, "nudRetryMax", "リトライ回数", 0, 99, 1, ref y);
			AddNumeric(grpOption, this.nudRetryInterval, "nudRetryInterval", "リトライ間隔 (秒)", 1, 3600, 1, ref y);
			AddNumeric(grpOption, this.nudWaitYDNApi, "nudWaitYDNApi", "Web API の呼び出し間隔 (ミリ秒)", 0, 60000, 100, ref y);
			AddNumeric(grpOption, this.nudDoccmpTimeout, "nudDoccmpTimeout", "ページ読み込みのタイムアウト (秒)", 1, 600, 1, ref y);
			AddNumeric(grpOption, this.nudElapsedInterval, "nudElapsedInterval", "終了時間の経過確認間隔 (秒)", 1, 3600, 1, ref y);
			AddNumeric(grpOption, this.nudDefaultResubmit, "nudDefaultResubmit", "取り込んだ商品の自動再出品 (回)", 0, 3, 1, ref y);
			AddCheck(grpOption, this.chkDelCloseOnChangeNew, "chkDelCloseOnChangeNew", "新規に変更したら終了した商品を削除する", ref y);
			AddCheck(grpOption, this.chkDelCloseOnChangeTemplate, "chkDelCloseOnChangeTemplate", "テンプレートに変更したら終了した商品を削除する", ref y);
			AddCheck(grpOption, this.chkCorrectClosing, "chkCorrectClosing", "終了日時が7日を超えるときは補正して出品する", ref y);
			AddCheck(grpOption, this.chkDispImageOnStartup, "chkDispImageOnStartup", "起動時に画像を表示する", ref y);
			AddCheck(grpOption, this.chkDelDisuseImage, "chkDelDisuseImage", "終了時に使われていない画像を削除する", ref y);
			// 
			// grpCommand
			// 
			grpCommand.Text = "コマンドライン実行";
			grpCommand.Location = new Point(352, 308);
			grpCommand.Size = new Size(350, 60);
			grpCommand.Controls.Add(NewLabel("ログファイル", 10, 22));
			this.txtLogFile.Name = "txtLogFile";
			this.txtLogFile.Location = new Point(80, 18);
			this.txtLogFile.Size = new Size(200, 19);
			grpCommand.Controls.Add(this.txtLogFile);
			this.btnLogFile.Name = "btnLogFile";
			this.btnLogFile.Text = "参照...";
			this.btnLogFile.Location = new Point(284, 16);
			this.btnLogFile.Size = new Size(56, 23);
			this.btnLogFile.Click += new EventHandler(this.btnLogFile_Click);
			grpCommand.Controls.Add(this.btnLogFile);
			this.chkShutdown.Name = "chkShutdown";
			this.chkShutdown.Text = "終了後にシャットダウンする";
			this.chkShutdown.Location = new Point(10, 38);
			this.chkShutdown.Size = new Size(320, 20);
			grpCommand.Controls.Add(this.chkShutdown);
			// 
			// btnOK, btnCancel
			// 
			this.btnOK.Name = "btnOK";
			this.btnOK.Text = "OK";
			this.btnOK.Location = new Point(546, 378);
			this.btnOK.Size = new Size(75, 23);
			this.btnOK.Click += new EventHandler(this.btnOK_Click);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Text = "キャンセル";
			this.btnCancel.Location = new Point(627, 378);
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.DialogResult = DialogResult.Cancel;
			// 
			// dlgSetting
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(714, 412);
			this.Controls.Add(grpID);
			this.Controls.Add(grpFont);
			this.Controls.Add(grpOption);
			this.Controls.Add(grpCommand);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.Font = new Font("MS UI Gothic", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Name = "dlgSetting";
			this.Text = "設定";
			this.Load += new EventHandler(this.dlgSetting_Load);
			this.ResumeLayout(false);
		}

		private static Label NewLabel(string text, int x, int y)
		{
			Label lbl = new Label();
			lbl.Text = text;
			lbl.AutoSize = true;
			lbl.Location = new Point(x, y);
			return lbl;
		}

		private static void AddNumeric(GroupBox grp, NumericUpDown nud, string name, string text, int min, int max, int inc, ref int y)
		{
			// The label is placed 3 pixels lower than the spin box, to line up with its text.
			grp.Controls.Add(NewLabel(text, 10, y + 3));
			nud.Name = name;
			nud.Minimum = min;
			nud.Maximum = max;
			nud.Increment = inc;
			nud.Location = new Point(250, y);
			nud.Size = new Size(90, 19);
			grp.Controls.Add(nud);
			// Each row takes 26 pixels, so the six spin boxes sit at y 20 to 150. The checks then
			// start at 176 and step 22, so the fifth ends at 284, inside the 290-high group.
			y += 26;
		}

		private static void AddCheck(GroupBox grp, CheckBox chk, string name, string text, ref int y)
		{
			chk.Name = name;
			chk.Text = text;
			chk.Location = new Point(10, y);
			chk.Size = new Size(330, 20);
			grp.Controls.Add(chk);
			y += 22;
		}
		#endregion
	}
}
