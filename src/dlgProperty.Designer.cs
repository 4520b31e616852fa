namespace Resale {
	partial class dlgProperty {
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(dlgProperty));
			this.webBrowser1 = new System.Windows.Forms.WebBrowser();
			this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.toolStripLabel2 = new System.Windows.Forms.ToolStripLabel();
			this.tbtCancel = new System.Windows.Forms.ToolStripButton();
			this.tbtOK = new System.Windows.Forms.ToolStripButton();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.toolStripContainer1.BottomToolStripPanel.SuspendLayout();
			this.toolStripContainer1.ContentPanel.SuspendLayout();
			this.toolStripContainer1.SuspendLayout();
			this.toolStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// webBrowser1
			// 
			this.webBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.webBrowser1.Location = new System.Drawing.Point(0, 0);
			this.webBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
			this.webBrowser1.Name = "webBrowser1";
			this.webBrowser1.Size = new System.Drawing.Size(594, 567);
			this.webBrowser1.TabIndex = 0;
			this.webBrowser1.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.webBrowser1_DocumentCompleted);
			// 
			// toolStripContainer1
			// 
			this.toolStripContainer1.BottomToolStripPanel.Controls.Add(this.toolStrip1);
			this.toolStripContainer1.ContentPanel.Controls.Add(this.webBrowser1);
			this.toolStripContainer1.ContentPanel.Size = new System.Drawing.Size(594, 567);
			this.toolStripContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.toolStripContainer1.Location = new System.Drawing.Point(0, 0);
			this.toolStripContainer1.Name = "toolStripContainer1";
			this.toolStripContainer1.Size = new System.Drawing.Size(594, 617);
			this.toolStripContainer1.TabIndex = 1;
			this.toolStripContainer1.Text = "toolStripContainer1";
			// 
			// toolStrip1
			// 
			this.toolStrip1.Dock = System.Windows.Forms.DockStyle.None;
			this.toolStrip1.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.toolStripLabel2,
				this.tbtCancel,
				this.tbtOK});
			this.toolStrip1.Location = new System.Drawing.Point(0, 0);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.Size = new System.Drawing.Size(594, 25);
			this.toolStrip1.Stretch = true;
			this.toolStrip1.TabIndex = 0;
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
			// timer1
			// 
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// dlgProperty
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(594, 617);
			this.Controls.Add(this.toolStripContainer1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "dlgProperty";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Load += new System.EventHandler(this.dlgProperty_Load);
			this.toolStripContainer1.BottomToolStripPanel.ResumeLayout(false);
			this.toolStripContainer1.BottomToolStripPanel.PerformLayout();
			this.toolStripContainer1.ContentPanel.ResumeLayout(false);
			this.toolStripContainer1.ResumeLayout(false);
			this.toolStripContainer1.PerformLayout();
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.WebBrowser webBrowser1;
		private System.Windows.Forms.ToolStripContainer toolStripContainer1;
		private System.Windows.Forms.ToolStrip toolStrip1;
		private System.Windows.Forms.ToolStripLabel toolStripLabel2;
		private System.Windows.Forms.ToolStripButton tbtCancel;
		private System.Windows.Forms.ToolStripButton tbtOK;
		private System.Windows.Forms.Timer timer1;
	}
}
