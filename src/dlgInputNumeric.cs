/*
 * Load copies minval, maxval, value and unit into the NumericUpDown and its label. OK writes the
 * control's number back into value as an int. Cancel closes through the button's DialogResult and
 * leaves value as the caller set it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Resale
{
    /// <summary>
    /// Modal dialog that asks for one whole number between minval and maxval, shown with its unit
    /// (設定 and 加減算 of the grid's number columns). Set minval, maxval, value and unit before
    /// showing it; after OK value holds the number entered.
    /// </summary>
    public class dlgInputNumeric : Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.NumericUpDown nudValue;
        private System.Windows.Forms.Label lblUnit;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        public int minval;
        public int maxval;
        public int value;
        public string unit = "";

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
            this.nudValue = new System.Windows.Forms.NumericUpDown();
            this.lblUnit = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.nudValue)).BeginInit();
            this.SuspendLayout();
            // 
            // nudValue
            // 
            this.nudValue.Location = new System.Drawing.Point(12, 14);
            this.nudValue.Name = "nudValue";
            this.nudValue.Size = new System.Drawing.Size(150, 22);
            this.nudValue.TabIndex = 0;
            this.nudValue.ThousandsSeparator = true;
            // 
            // lblUnit
            // 
            this.lblUnit.AutoSize = true;
            this.lblUnit.Location = new System.Drawing.Point(168, 17);
            this.lblUnit.Name = "lblUnit";
            this.lblUnit.Size = new System.Drawing.Size(0, 15);
            this.lblUnit.TabIndex = 1;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(24, 50);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(89, 26);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(121, 50);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(89, 26);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "キャンセル";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // dlgInputNumeric
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(234, 88);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lblUnit);
            this.Controls.Add(this.nudValue);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "dlgInputNumeric";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Load += new System.EventHandler(this.dlgInputNumeric_Load);
            ((System.ComponentModel.ISupportInitialize)(this.nudValue)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public dlgInputNumeric()
        {
            InitializeComponent();
        }

        private void dlgInputNumeric_Load(object sender, System.EventArgs e)
        {
            // The range goes in before the value, so the value is checked against it.
            this.nudValue.Minimum = this.minval;
            this.nudValue.Maximum = this.maxval;
            // NumericUpDown throws ArgumentOutOfRangeException for a value outside
            // Minimum..Maximum, so the caller must keep minval ≤ value ≤ maxval.
            this.nudValue.Value = this.value;
            this.lblUnit.Text = this.unit;
            // The whole text is selected so that typing replaces the shown number instead of
            // adding to it.
            this.nudValue.Select(0, this.nudValue.Text.Length);
        }

        private void btnOK_Click(object sender, System.EventArgs e)
        {
            // Reading Value takes in a number that was typed but not yet committed.
            this.value = (int)this.nudValue.Value;
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }
    }
}
