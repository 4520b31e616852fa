using System;
using System.Collections.Generic;

namespace Resale
{
	partial class dlgCommandArgument
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.ToolStripContainer toolStripContainer1;
		private System.Windows.Forms.ToolStripContainer toolStripContainer2;
		private System.Windows.Forms.ToolStrip toolStrip1;
		private System.Windows.Forms.ToolStripButton tbtAdd;
		private System.Windows.Forms.ToolStripButton tbtDel;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripButton tbtUp;
		private System.Windows.Forms.ToolStripButton tbtDown;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripButton tbtMake;
		private Resale.DataGridViewEx dgvParam;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ToolStripLabel toolStripLabel1;
		private System.Windows.Forms.DataGridViewComboBoxColumn clmYahooJapanID;
		private System.Windows.Forms.DataGridViewComboBoxColumn clmClosingMode;
		private System.Windows.Forms.DataGridViewComboBoxColumn clmClosingTime;
		private System.Windows.Forms.ToolStripTextBox ttxArgument;
		private System.Windows.Forms.CheckBox chkTest;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(dlgCommandArgument));
			this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
			this.toolStripContainer2 = new System.Windows.Forms.ToolStripContainer();
			this.label1 = new System.Windows.Forms.Label();
			this.dgvParam = new Resale.DataGridViewEx();
			this.clmYahooJapanID = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.clmClosingMode = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.clmClosingTime = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
			this.tbtAdd = new System.Windows.Forms.ToolStripButton();
			this.tbtDel = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.tbtUp = new System.Windows.Forms.ToolStripButton();
			this.tbtDown = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.tbtMake = new System.Windows.Forms.ToolStripButton();
			this.ttxArgument = new System.Windows.Forms.ToolStripTextBox();
			this.chkTest = new System.Windows.Forms.CheckBox();
			this.toolStripContainer1.SuspendLayout();
			this.toolStripContainer2.ContentPanel.SuspendLayout();
			this.toolStripContainer2.TopToolStripPanel.SuspendLayout();
			this.toolStripContainer2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvParam)).BeginInit();
			this.toolStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolStripContainer1
			// 
			// 
			// toolStripContainer1.ContentPanel
			// 
			this.toolStripContainer1.ContentPanel.Size = new System.Drawing.Size(536, 191);
			this.toolStripContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.toolStripContainer1.Location = new System.Drawing.Point(0, 0);
			this.toolStripContainer1.Name = "toolStripContainer1";
			this.toolStripContainer1.Size = new System.Drawing.Size(536, 216);
			this.toolStripContainer1.TabIndex = 0;
			this.toolStripContainer1.Text = "toolStripContainer1";
			// 
			// toolStripContainer2
			// 
			// 
			// toolStripContainer2.ContentPanel
			// 
			this.toolStripContainer2.ContentPanel.Controls.Add(this.chkTest);
			this.toolStripContainer2.ContentPanel.Controls.Add(this.label1);
			this.toolStripContainer2.ContentPanel.Controls.Add(this.dgvParam);
			this.toolStripContainer2.ContentPanel.Size = new System.Drawing.Size(536, 191);
			this.toolStripContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.toolStripContainer2.Location = new System.Drawing.Point(0, 0);
			this.toolStripContainer2.Name = "toolStripContainer2";
			this.toolStripContainer2.Size = new System.Drawing.Size(536, 216);
			this.toolStripContainer2.TabIndex = 1;
			this.toolStripContainer2.Text = "toolStripContainer2";
			// 
			// toolStripContainer2.TopToolStripPanel
			// 
			this.toolStripContainer2.TopToolStripPanel.Controls.Add(this.toolStrip1);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 9);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(100, 15);
			this.label1.TabIndex = 24;
			this.label1.Text = "パラメータリスト：";
			// 
			// dgvParam
			// 
			this.dgvParam.AllowUserToAddRows = false;
			this.dgvParam.AllowUserToDeleteRows = false;
			this.dgvParam.AllowUserToOrderColumns = true;
			this.dgvParam.AllowUserToResizeRows = false;
			this.dgvParam.BackgroundColor = System.Drawing.Color.White;
			this.dgvParam.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.dgvParam.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableAlwaysIncludeHeaderText;
			this.dgvParam.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
			this.dgvParam.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			this.dgvParam.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.clmYahooJapanID,
            this.clmClosingMode,
            this.clmClosingTime});
			this.dgvParam.Location = new System.Drawing.Point(15, 27);
			this.dgvParam.Margin = new System.Windows.Forms.Padding(4);
			this.dgvParam.Name = "dgvParam";
			this.dgvParam.RowHeadersWidth = 24;
			this.dgvParam.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			this.dgvParam.RowTemplate.Height = 21;
			this.dgvParam.ShowEditingIcon = false;
			this.dgvParam.Size = new System.Drawing.Size(504, 130);
			this.dgvParam.TabIndex = 1;
			this.dgvParam.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dgvParam_CellValidating);
			this.dgvParam.CurrentCellDirtyStateChanged += new System.EventHandler(this.dgvParam_CurrentCellDirtyStateChanged);
			// 
			// clmYahooJapanID
			// 
			this.clmYahooJapanID.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.ComboBox;
			this.clmYahooJapanID.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.clmYahooJapanID.HeaderText = "Yahoo JAPAN ID";
			this.clmYahooJapanID.Name = "clmYahooJapanID";
			this.clmYahooJapanID.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.clmYahooJapanID.Width = 245;
			// 
			// clmClosingMode
			// 
			this.clmClosingMode.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.ComboBox;
			this.clmClosingMode.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.clmClosingMode.HeaderText = "終了日時方式";
			this.clmClosingMode.Name = "clmClosingMode";
			this.clmClosingMode.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.clmClosingMode.Width = 130;
			// 
			// clmClosingTime
			// 
			this.clmClosingTime.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.ComboBox;
			this.clmClosingTime.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.clmClosingTime.HeaderText = "終了時間";
			this.clmClosingTime.Name = "clmClosingTime";
			this.clmClosingTime.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			// 
			// toolStrip1
			// 
			this.toolStrip1.Dock = System.Windows.Forms.DockStyle.None;
			this.toolStrip1.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel1,
            this.tbtAdd,
            this.tbtDel,
            this.toolStripSeparator1,
            this.tbtUp,
            this.tbtDown,
            this.toolStripSeparator2,
            this.tbtMake,
            this.ttxArgument});
			this.toolStrip1.Location = new System.Drawing.Point(0, 0);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.Size = new System.Drawing.Size(536, 25);
			this.toolStrip1.Stretch = true;
			this.toolStrip1.TabIndex = 0;
			// 
			// toolStripLabel1
			// 
			this.toolStripLabel1.AutoSize = false;
			this.toolStripLabel1.Name = "toolStripLabel1";
			this.toolStripLabel1.Size = new System.Drawing.Size(10, 22);
			// 
			// tbtAdd
			// 
			this.tbtAdd.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.tbtAdd.Image = ((System.Drawing.Image)(resources.GetObject("tbtAdd.Image")));
			this.tbtAdd.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tbtAdd.Name = "tbtAdd";
			this.tbtAdd.Size = new System.Drawing.Size(60, 22);
			this.tbtAdd.Text = "追加(&A)";
			this.tbtAdd.ToolTipText = "追加";
			this.tbtAdd.Click += new System.EventHandler(this.tbtAdd_Click);
			// 
			// tbtDel
			// 
			this.tbtDel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.tbtDel.Image = ((System.Drawing.Image)(resources.GetObject("tbtDel.Image")));
			this.tbtDel.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tbtDel.Name = "tbtDel";
			this.tbtDel.Size = new System.Drawing.Size(61, 22);
			this.tbtDel.Text = "削除(&D)";
			this.tbtDel.ToolTipText = "削除";
			this.tbtDel.Click += new System.EventHandler(this.tbtDel_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
			// 
			// tbtUp
			// 
			this.tbtUp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbtUp.Image = ((System.Drawing.Image)(resources.GetObject("tbtUp.Image")));
			this.tbtUp.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tbtUp.Name = "tbtUp";
			this.tbtUp.Size = new System.Drawing.Size(23, 22);
			this.tbtUp.Click += new System.EventHandler(this.tbtUp_Click);
			// 
			// tbtDown
			// 
			this.tbtDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbtDown.Image = ((System.Drawing.Image)(resources.GetObject("tbtDown.Image")));
			this.tbtDown.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tbtDown.Name = "tbtDown";
			this.tbtDown.Size = new System.Drawing.Size(23, 22);
			this.tbtDown.Click += new System.EventHandler(this.tbtDown_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
			// 
			// tbtMake
			// 
			this.tbtMake.Image = ((System.Drawing.Image)(resources.GetObject("tbtMake.Image")));
			this.tbtMake.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tbtMake.Name = "tbtMake";
			this.tbtMake.Size = new System.Drawing.Size(78, 22);
			this.tbtMake.Text = "作成(&M)";
			this.tbtMake.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
			this.tbtMake.ToolTipText = "作成";
			this.tbtMake.Click += new System.EventHandler(this.tbtMake_Click);
			// 
			// ttxArgument
			// 
			this.ttxArgument.AutoSize = false;
			this.ttxArgument.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.ttxArgument.Name = "ttxArgument";
			this.ttxArgument.ReadOnly = true;
			this.ttxArgument.Size = new System.Drawing.Size(250, 22);
			this.ttxArgument.ToolTipText = "引数";
			// 
			// chkTest
			// 
			this.chkTest.AutoSize = true;
			this.chkTest.Location = new System.Drawing.Point(15, 164);
			this.chkTest.Name = "chkTest";
			this.chkTest.Size = new System.Drawing.Size(96, 19);
			this.chkTest.TabIndex = 25;
			this.chkTest.Text = "テストモード";
			this.chkTest.UseVisualStyleBackColor = true;
			// 
			// dlgCommandArgument
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(536, 216);
			this.Controls.Add(this.toolStripContainer2);
			this.Controls.Add(this.toolStripContainer1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "dlgCommandArgument";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "コマンド引数";
			this.Load += new System.EventHandler(this.dlgCommandArgument_Load);
			this.toolStripContainer1.ResumeLayout(false);
			this.toolStripContainer1.PerformLayout();
			this.toolStripContainer2.ContentPanel.ResumeLayout(false);
			this.toolStripContainer2.ContentPanel.PerformLayout();
			this.toolStripContainer2.TopToolStripPanel.ResumeLayout(false);
			this.toolStripContainer2.TopToolStripPanel.PerformLayout();
			this.toolStripContainer2.ResumeLayout(false);
			this.toolStripContainer2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvParam)).EndInit();
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion
	}
}
