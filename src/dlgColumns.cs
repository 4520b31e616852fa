/*
 * Copies each column's header and Visible state into a checked list when the form loads. On OK it
 * reads the checks back by position into visible, which is always sized to columns.Count. Cancel
 * closes through the button's DialogResult without touching visible, so visible stays null unless
 * OK was pressed on this instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Resale
{
    /// <summary>
    /// カラムの設定 (Form1.tmiSetColumns_Click): lists the grid's columns by header with a check
    /// for each shown one, so a hidden column can be shown again. Fill columns before showing it;
    /// after OK visible[i] says whether columns[i] is to be shown.
    /// </summary>
    public class dlgColumns : Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.CheckedListBox clbColumns;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        public List<DataGridViewColumn> columns = new List<DataGridViewColumn>();
        public bool[] visible;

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
            this.clbColumns = new System.Windows.Forms.CheckedListBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // clbColumns
            // 
            this.clbColumns.CheckOnClick = true;
            this.clbColumns.IntegralHeight = false;
            this.clbColumns.Location = new System.Drawing.Point(12, 12);
            this.clbColumns.Name = "clbColumns";
            this.clbColumns.Size = new System.Drawing.Size(210, 300);
            this.clbColumns.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(36, 322);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(89, 26);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(133, 322);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(89, 26);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "キャンセル";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // dlgColumns
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(234, 360);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.clbColumns);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "dlgColumns";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "カラムの設定";
            this.Load += new System.EventHandler(this.dlgColumns_Load);
            this.ResumeLayout(false);
        }

        public dlgColumns()
        {
            InitializeComponent();
        }

        private void dlgColumns_Load(object sender, System.EventArgs e)
        {
            foreach (DataGridViewColumn column in this.columns)
            {
                // Items are added in the order of columns, so check i belongs to columns[i];
                // btnOK_Click relies on that match.
                this.clbColumns.Items.Add(column.HeaderText, column.Visible);
            }
        }

        private void btnOK_Click(object sender, System.EventArgs e)
        {
            // An empty columns list gives an empty array, and the loop reads no item.
            this.visible = new bool[this.columns.Count];
            for (int i = 0; i < this.visible.Length; i++)
            {
                this.visible[i] = this.clbColumns.GetItemChecked(i);
            }
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }
    }
}
