/*
 * Asks for a licence key in a fixed-size modal dialog. btnOK is both AcceptButton and a
 * DialogResult.OK button, so Enter or a click runs btnOK_Click, which stores the key before the
 * dialog closes. Cancel or Escape closes it through DialogResult.Cancel without touching key.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Resale
{
    /// <summary>
    /// Licence key entry (Authentication.Activation, shown when F11 is held at start). After OK
    /// the entered key is in key; Cancel leaves it as it was.
    /// </summary>
    public class dlgAuthenticate : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblKey;
        private System.Windows.Forms.TextBox txtKey;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;

        //入力されたライセンスキー
        public string key = "";

        public dlgAuthenticate()
        {
            this.InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Surrounding blanks are dropped, so " AB12 " is stored as "AB12", and an all-blank
            // entry gives "".
            this.key = this.txtKey.Text.Trim();
        }

        private void InitializeComponent()
        {
            this.lblKey = new System.Windows.Forms.Label();
            this.txtKey = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblKey
            // 
            this.lblKey.AutoSize = true;
            this.lblKey.Location = new System.Drawing.Point(20, 18);
            this.lblKey.Name = "lblKey";
            this.lblKey.Size = new System.Drawing.Size(200, 12);
            this.lblKey.TabIndex = 3;
            this.lblKey.Text = "ライセンスキーを入力してください。";
            // 
            // txtKey
            // 
            this.txtKey.Location = new System.Drawing.Point(22, 40);
            this.txtKey.Name = "txtKey";
            this.txtKey.Size = new System.Drawing.Size(336, 19);
            this.txtKey.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(202, 76);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(283, 76);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "キャンセル";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // dlgAuthenticate
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(380, 114);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.txtKey);
            this.Controls.Add(this.lblKey);
            this.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "dlgAuthenticate";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ライセンス認証";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
