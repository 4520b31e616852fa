/*
 * Shows a wrapped message, a clickable link and an OK button, whose texts the caller sets through
 * Msg and Url. Load stacks the link and the button under the message's real height, shrinks the
 * client area to fit and centres the form on the stored owner. A click on the link, and the
 * closing of the form when JumpClose is set, both call OpenUrl, which passes the link text to
 * Process.Start and drops any exception.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace Resale
{
    /// <summary>
    /// A message with a link to a web page (the maker's home page). Centred on the owner given
    /// to the constructor, or on the screen when it is null. With JumpClose, closing the dialog
    /// also opens the page.
    /// </summary>
    public class dlgLeadWebpage : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblMsg;
        private System.Windows.Forms.LinkLabel lnkUrl;
        private System.Windows.Forms.Button btnOK;
        private Form _owner;

        public string Msg
        {
            get { return this.lblMsg.Text; }
            set { this.lblMsg.Text = value; }
        }

        public string Url
        {
            get { return this.lnkUrl.Text; }
            set { this.lnkUrl.Text = value; }
        }

        //閉じるときにリンク先を開く
        public bool JumpClose;

        public dlgLeadWebpage(Form owner)
        {
            this.InitializeComponent();
            this._owner = owner;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void OpenUrl()
        {
            if (this.Url != "")
            {
                try
                {
                    Process.Start(this.Url);
                }
                catch (Exception)
                {
                }
            }
        }

        private void lnkUrl_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            OpenUrl();
        }

        private void dlgLeadWebpage_Load(object sender, EventArgs e)
        {
            //メッセージの行数に合わせてリンクとボタンを下げる
            this.lnkUrl.Top = this.lblMsg.Bottom + 12;
            // Example: a message ending at Bottom 48 puts the link at Top 60. A 15-pixel link then
            // ends at 75, so the 23-pixel button sits at 91 and the client height becomes 114 + 12
            // = 126.
            this.btnOK.Top = this.lnkUrl.Bottom + 16;
            this.ClientSize = new Size(this.ClientSize.Width, this.btnOK.Bottom + 12);
            if (this._owner != null)
            {
                this.Location = new Point(
                    this._owner.Left + (this._owner.Width - this.Width) / 2,
                    this._owner.Top + (this._owner.Height - this.Height) / 2);
            }
        }

        private void dlgLeadWebpage_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (this.JumpClose)
            {
                // OK is both the accept and the cancel button, so Enter, Esc and OK all close the
                // form. FormClosed runs for every way of closing, the title-bar button included.
                OpenUrl();
            }
        }

        private void InitializeComponent()
        {
            this.lblMsg = new System.Windows.Forms.Label();
            this.lnkUrl = new System.Windows.Forms.LinkLabel();
            this.btnOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblMsg
            // 
            this.lblMsg.AutoSize = true;
            this.lblMsg.Location = new System.Drawing.Point(20, 18);
            this.lblMsg.MaximumSize = new System.Drawing.Size(400, 0);
            this.lblMsg.Name = "lblMsg";
            this.lblMsg.Size = new System.Drawing.Size(0, 15);
            this.lblMsg.TabIndex = 1;
            // 
            // lnkUrl
            // 
            this.lnkUrl.AutoSize = true;
            this.lnkUrl.Location = new System.Drawing.Point(20, 45);
            this.lnkUrl.Name = "lnkUrl";
            this.lnkUrl.Size = new System.Drawing.Size(0, 15);
            this.lnkUrl.TabIndex = 2;
            this.lnkUrl.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkUrl_LinkClicked);
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(345, 76);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // dlgLeadWebpage
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.btnOK;
            this.ClientSize = new System.Drawing.Size(440, 111);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lnkUrl);
            this.Controls.Add(this.lblMsg);
            this.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "dlgLeadWebpage";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.dlgLeadWebpage_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.dlgLeadWebpage_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
