using SourceViewer2 = Resale;
namespace Resale
{
	partial class dlgViewer
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(dlgViewer));
			this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
			this.toolStrip2 = new System.Windows.Forms.ToolStrip();
			this.toolStripLabel2 = new System.Windows.Forms.ToolStripLabel();
			this.tbtCancel = new System.Windows.Forms.ToolStripButton();
			this.tbtOK = new System.Windows.Forms.ToolStripButton();
			this.userControl21 = new SourceViewer2.UserControl2();
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
			this.tbtBack = new System.Windows.Forms.ToolStripButton();
			this.tbtForward = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.tbtEdit = new System.Windows.Forms.ToolStripButton();
			this.tbtAddHeader = new System.Windows.Forms.ToolStripButton();
			this.tbtAddFooter = new System.Windows.Forms.ToolStripButton();
			this.tcbInputMode = new System.Windows.Forms.ToolStripComboBox();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.tbtReplace = new System.Windows.Forms.ToolStripButton();
			this.toolStripContainer1.BottomToolStripPanel.SuspendLayout();
			this.toolStripContainer1.ContentPanel.SuspendLayout();
			this.toolStripContainer1.TopToolStripPanel.SuspendLayout();
			this.toolStripContainer1.SuspendLayout();
			this.toolStrip2.SuspendLayout();
			this.toolStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolStripContainer1
			// 
			this.toolStripContainer1.BottomToolStripPanel.Controls.Add(this.toolStrip2);
			this.toolStripContainer1.ContentPanel.Controls.Add(this.userControl21);
			this.toolStripContainer1.ContentPanel.Size = new System.Drawing.Size(666, 427);
			this.toolStripContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.toolStripContainer1.Location = new System.Drawing.Point(0, 0);
			this.toolStripContainer1.Name = "toolStripContainer1";
			this.toolStripContainer1.Size = new System.Drawing.Size(666, 477);
			this.toolStripContainer1.TabIndex = 1;
			this.toolStripContainer1.Text = "toolStripContainer1";
			this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.toolStrip1);
			// 
			// toolStrip2
			// 
			this.toolStrip2.Dock = System.Windows.Forms.DockStyle.None;
			this.toolStrip2.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.toolStrip2.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.toolStripLabel2,
			this.tbtCancel,
			this.tbtOK});
			this.toolStrip2.Location = new System.Drawing.Point(0, 0);
			this.toolStrip2.Name = "toolStrip2";
			this.toolStrip2.Size = new System.Drawing.Size(666, 25);
			this.toolStrip2.Stretch = true;
			this.toolStrip2.TabIndex = 0;
			// 
			// toolStripLabel2
			// 
			this.toolStripLabel2.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.toolStripLabel2.AutoSize = false;
			this.toolStripLabel2.Name = "toolStripLabel2";
			this.toolStripLabel2.Size = new System.Drawing.Size(10, 22);
			// 
			// tbtCancel
			// 
			this.tbtCancel.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.tbtCancel.AutoSize = false;
			this.tbtCancel.AutoToolTip = false;
			this.tbtCancel.BackColor = System.Drawing.SystemColors.Control;
			this.tbtCancel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.tbtCancel.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.tbtCancel.Image = ((System.Drawing.Image)(resources.GetObject("tbtCancel.Image")));
			this.tbtCancel.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tbtCancel.Name = "tbtCancel";
			this.tbtCancel.Size = new System.Drawing.Size(60, 22);
			this.tbtCancel.Text = "キャンセル";
			this.tbtCancel.Click += new System.EventHandler(this.tbtCancel_Click);
			// 
			// tbtOK
			// 
			this.tbtOK.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.tbtOK.AutoSize = false;
			this.tbtOK.AutoToolTip = false;
			this.tbtOK.BackColor = System.Drawing.SystemColors.Control;
			this.tbtOK.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.tbtOK.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.tbtOK.Image = ((System.Drawing.Image)(resources.GetObject("tbtOK.Image")));
			this.tbtOK.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tbtOK.Name = "tbtOK";
			this.tbtOK.Size = new System.Drawing.Size(60, 22);
			this.tbtOK.Text = "OK";
			this.tbtOK.Click += new System.EventHandler(this.tbtOK_Click);
			// 
			// userControl21
			// 
			this.userControl21.Dock = System.Windows.Forms.DockStyle.Fill;
			this.userControl21.Location = new System.Drawing.Point(0, 0);
			this.userControl21.Mode = SourceViewer2.UserControl2.ModeType.text;
			this.userControl21.Name = "userControl21";
			this.userControl21.Size = new System.Drawing.Size(666, 427);
			this.userControl21.Source = null;
			this.userControl21.TabIndex = 0;
			this.userControl21.JavascriptError += new SourceViewer2.UserControl2.JavascriptErrorDelegate(this.userControl21_JavascriptError);
			// 
			// toolStrip1
			// 
			this.toolStrip1.Dock = System.Windows.Forms.DockStyle.None;
			this.toolStrip1.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.toolStripLabel1,
			this.tbtBack,
			this.tbtForward,
			this.toolStripSeparator1,
			this.tbtEdit,
			this.tbtAddHeader,
			this.tbtAddFooter,
			this.tcbInputMode,
			this.toolStripSeparator3,
			this.tbtReplace});
			this.toolStrip1.Location = new System.Drawing.Point(0, 0);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.Size = new System.Drawing.Size(666, 25);
			this.toolStrip1.Stretch = true;
			this.toolStrip1.TabIndex = 1;
			// 
			// toolStripLabel1
			// 
			this.toolStripLabel1.AutoSize = false;
			this.toolStripLabel1.Name = "toolStripLabel1";
			this.toolStripLabel1.Size = new System.Drawing.Size(10, 22);
			// 
			// tbtBack
			// 
			this.tbtBack.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbtBack.Enabled = false;
			this.tbtBack.Image = ((System.Drawing.Image)(resources.GetObject("tbtBack.Image")));
			this.tbtBack.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tbtBack.Name = "tbtBack";
			this.tbtBack.Size = new System.Drawing.Size(23, 22);
			this.tbtBack.Text = "toolStripButton1";
			this.tbtBack.ToolTipText = "戻る";
			this.tbtBack.Click += new System.EventHandler(this.tbtBack_Click);
			// 
			// tbtForward
			// 
			this.tbtForward.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbtForward.Enabled = false;
			this.tbtForward.Image = ((System.Drawing.Image)(resources.GetObject("tbtForward.Image")));
			this.tbtForward.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tbtForward.Name = "tbtForward";
			this.tbtForward.Size = new System.Drawing.Size(23, 22);
			this.tbtForward.Text = "toolStripButton2";
			this.tbtForward.ToolTipText = "進む";
			this.tbtForward.Click += new System.EventHandler(this.tbtForward_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
			// 
			// tbtEdit
			// 
			this.tbtEdit.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbtEdit.Image = ((System.Drawing.Image)(resources.GetObject("tbtEdit.Image")));
			this.tbtEdit.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tbtEdit.Name = "tbtEdit";
			this.tbtEdit.Size = new System.Drawing.Size(23, 22);
			this.tbtEdit.ToolTipText = "編集";
			this.tbtEdit.Click += new System.EventHandler(this.tbtEdit_Click);
			// 
			// tbtAddHeader
			// 
			this.tbtAddHeader.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbtAddHeader.Image = ((System.Drawing.Image)(resources.GetObject("tbtAddHeader.Image")));
			this.tbtAddHeader.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tbtAddHeader.Name = "tbtAddHeader";
			this.tbtAddHeader.Size = new System.Drawing.Size(23, 22);
			this.tbtAddHeader.ToolTipText = "ヘッダー";
			this.tbtAddHeader.Click += new System.EventHandler(this.tbtAddHeader_Click);
			// 
			// tbtAddFooter
			// 
			this.tbtAddFooter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbtAddFooter.Image = ((System.Drawing.Image)(resources.GetObject("tbtAddFooter.Image")));
			this.tbtAddFooter.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tbtAddFooter.Name = "tbtAddFooter";
			this.tbtAddFooter.Size = new System.Drawing.Size(23, 22);
			this.tbtAddFooter.ToolTipText = "フッター";
			this.tbtAddFooter.Click += new System.EventHandler(this.tbtAddFooter_Click);
			// 
			// tcbInputMode
			// 
			this.tcbInputMode.AutoSize = false;
			this.tcbInputMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.tcbInputMode.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.tcbInputMode.Items.AddRange(new object[] {
			"通常入力",
			"HTML入力"});
			this.tcbInputMode.Name = "tcbInputMode";
			this.tcbInputMode.Size = new System.Drawing.Size(100, 23);
			this.tcbInputMode.ToolTipText = "入力方法";
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
			// 
			// tbtReplace
			// 
			this.tbtReplace.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbtReplace.Image = ((System.Drawing.Image)(resources.GetObject("tbtReplace.Image")));
			this.tbtReplace.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tbtReplace.Name = "tbtReplace";
			this.tbtReplace.Size = new System.Drawing.Size(23, 22);
			this.tbtReplace.ToolTipText = "置換";
			this.tbtReplace.Click += new System.EventHandler(this.tbtReplace_Click);
			// 
			// dlgViewer
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(666, 477);
			this.Controls.Add(this.toolStripContainer1);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "dlgViewer";
			this.ShowIcon = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "ビューワ";
			this.Load += new System.EventHandler(this.dlgViewer_Load);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.dlgViewer_FormClosing);
			this.ResizeEnd += new System.EventHandler(this.dlgViewer_ResizeEnd);
			this.toolStripContainer1.BottomToolStripPanel.ResumeLayout(false);
			this.toolStripContainer1.BottomToolStripPanel.PerformLayout();
			this.toolStripContainer1.ContentPanel.ResumeLayout(false);
			this.toolStripContainer1.TopToolStripPanel.ResumeLayout(false);
			this.toolStripContainer1.TopToolStripPanel.PerformLayout();
			this.toolStripContainer1.ResumeLayout(false);
			this.toolStripContainer1.PerformLayout();
			this.toolStrip2.ResumeLayout(false);
			this.toolStrip2.PerformLayout();
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.ResumeLayout(false);

		}

		private System.Windows.Forms.ToolStripContainer toolStripContainer1;
		private System.Windows.Forms.ToolStrip toolStrip1;
		private System.Windows.Forms.ToolStripButton tbtBack;
		private System.Windows.Forms.ToolStripButton tbtForward;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripButton tbtReplace;
		private System.Windows.Forms.ToolStripButton tbtAddHeader;
		private System.Windows.Forms.ToolStripButton tbtAddFooter;
		private System.Windows.Forms.ToolStripButton tbtEdit;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
		private System.Windows.Forms.ToolStripComboBox tcbInputMode;
		private System.Windows.Forms.ToolStripLabel toolStripLabel1;
		private SourceViewer2.UserControl2 userControl21;
		private System.Windows.Forms.ToolStrip toolStrip2;
		private System.Windows.Forms.ToolStripButton tbtCancel;
		private System.Windows.Forms.ToolStripButton tbtOK;
		private System.Windows.Forms.ToolStripLabel toolStripLabel2;
	}
}
