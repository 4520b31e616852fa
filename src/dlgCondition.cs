/*
 * Dialog for choosing a condition of used, new or other plus a free-text remark; the caller sets
 * condition and remark before showing it and reads them back after an OK result.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Resale
{
    public class dlgCondition : Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.RadioButton rdoUsed;
        private System.Windows.Forms.RadioButton rdoNew;
        private System.Windows.Forms.RadioButton rdoOther;
        private System.Windows.Forms.TextBox txtRemark;
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// Holds "used", "new", "other" or "" for none; read on Load to preselect a button and
        /// overwritten by OK.
        /// </summary>
        public string condition;
        public string remark;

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
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.rdoUsed = new System.Windows.Forms.RadioButton();
            this.rdoNew = new System.Windows.Forms.RadioButton();
            this.rdoOther = new System.Windows.Forms.RadioButton();
            this.txtRemark = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.Controls.Add(this.btnCancel, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.btnOK, 0, 0);
            this.tableLayoutPanel2.Location = new System.Drawing.Point(75, 123);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(195, 34);
            this.tableLayoutPanel2.TabIndex = 32;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(101, 4);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(4);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(89, 26);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "キャンセル";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(4, 4);
            this.btnOK.Margin = new System.Windows.Forms.Padding(4);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(89, 26);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // rdoUsed
            // 
            this.rdoUsed.AutoSize = true;
            this.rdoUsed.Location = new System.Drawing.Point(12, 12);
            this.rdoUsed.Name = "rdoUsed";
            this.rdoUsed.Size = new System.Drawing.Size(58, 19);
            this.rdoUsed.TabIndex = 33;
            this.rdoUsed.TabStop = true;
            this.rdoUsed.Text = "中古";
            this.rdoUsed.UseVisualStyleBackColor = true;
            // 
            // rdoNew
            // 
            this.rdoNew.AutoSize = true;
            this.rdoNew.Location = new System.Drawing.Point(12, 37);
            this.rdoNew.Name = "rdoNew";
            this.rdoNew.Size = new System.Drawing.Size(58, 19);
            this.rdoNew.TabIndex = 34;
            this.rdoNew.TabStop = true;
            this.rdoNew.Text = "新品";
            this.rdoNew.UseVisualStyleBackColor = true;
            // 
            // rdoOther
            // 
            this.rdoOther.AutoSize = true;
            this.rdoOther.Location = new System.Drawing.Point(12, 62);
            this.rdoOther.Name = "rdoOther";
            this.rdoOther.Size = new System.Drawing.Size(66, 19);
            this.rdoOther.TabIndex = 35;
            this.rdoOther.TabStop = true;
            this.rdoOther.Text = "その他";
            this.rdoOther.UseVisualStyleBackColor = true;
            // 
            // txtRemark
            // 
            this.txtRemark.Location = new System.Drawing.Point(63, 87);
            this.txtRemark.Name = "txtRemark";
            this.txtRemark.Size = new System.Drawing.Size(202, 22);
            this.txtRemark.TabIndex = 36;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 90);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(45, 15);
            this.label1.TabIndex = 37;
            this.label1.Text = "備考：";
            // 
            // dlgCondition
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(282, 169);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtRemark);
            this.Controls.Add(this.rdoOther);
            this.Controls.Add(this.rdoNew);
            this.Controls.Add(this.rdoUsed);
            this.Controls.Add(this.tableLayoutPanel2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "dlgCondition";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "状態";
            this.Load += new System.EventHandler(this.dlgCondition_Load);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        public dlgCondition()
        {
            InitializeComponent();
        }

        private void dlgCondition_Load(object sender, System.EventArgs e)
        {
            // An unrecognised value leaves every radio button unchecked, which OK then saves as
            // "".
            if (this.condition != "")
            {
                if (this.condition == "used")
                {
                    this.rdoUsed.Checked = true;
                }
                else if (this.condition == "new")
                {
                    this.rdoNew.Checked = true;
                }
                else if (this.condition == "other")
                {
                    this.rdoOther.Checked = true;
                }
            }
            this.txtRemark.Text = this.remark;
        }

        /// <summary>
        /// btnOK has no DialogResult of its own, so it is set here after the fields are copied.
        /// Cancel closes through its button's DialogResult and leaves both fields as the caller set
        /// them.
        /// </summary>
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            if (this.rdoUsed.Checked == true)
            {
                this.condition = "used";
            }
            else if (this.rdoNew.Checked == true)
            {
                this.condition = "new";
            }
            else if (this.rdoOther.Checked == true)
            {
                this.condition = "other";
            }
            else
            {
                this.condition = "";
            }
            this.remark = this.txtRemark.Text;

            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }
    }
}
