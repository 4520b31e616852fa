using System;
using System.Drawing;
using System.Windows.Forms;

namespace Resale
{
    /// <summary>
    /// Shows one ad from the maker's configuration. The owner sets the ad's HTML and the size of
    /// its contents, then shows the dialog modal or modeless as AdsCtrl says. NoticeClosing tells
    /// the owner that this dialog is going away, so it can drop its reference.
    /// </summary>
    public class dlgAds : Form
    {
        private Form1 _mainform;
        private string _adsdoc = "";
        private Size _contentssize;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.WebBrowser webBrowser1;

        public delegate void NoticeClosingDelegate(object sender);
        public event NoticeClosingDelegate NoticeClosing;

        /// <summary>
        /// The ad's HTML source, already purged by HtmlSource.GetSource.
        /// </summary>
        public string AdsDoc
        {
            get { return this._adsdoc; }
            set { this._adsdoc = value; }
        }

        /// <summary>
        /// The size of the browser area; the window is sized round it.
        /// </summary>
        public Size ContentsSize
        {
            get { return this._contentssize; }
            set
            {
                this._contentssize = value;
                this.ClientSize = value;
            }
        }

        public dlgAds(Form1 value)
        {
            this.InitializeComponent();
            this._mainform = value;
        }

        private void dlgAds_Load(object sender, EventArgs e)
        {
            // Centred on the main form, for the modeless case as well.
            if (this._mainform != null)
            {
                this.Location = new Point(
                    this._mainform.Location.X + (this._mainform.Width - this.Width) / 2,
                    this._mainform.Location.Y + (this._mainform.Height - this.Height) / 2);
            }
            this.webBrowser1.DocumentText = this._adsdoc;
        }

        private void dlgAds_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.NoticeClosing != null)
            {
                this.NoticeClosing(this);
            }
        }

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
            this.webBrowser1 = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            // 
            // webBrowser1
            // 
            this.webBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser1.Location = new System.Drawing.Point(0, 0);
            this.webBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.ScrollBarsEnabled = false;
            this.webBrowser1.Size = new System.Drawing.Size(300, 250);
            this.webBrowser1.TabIndex = 0;
            // 
            // dlgAds
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(300, 250);
            this.Controls.Add(this.webBrowser1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "dlgAds";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "お知らせ";
            this.Load += new System.EventHandler(this.dlgAds_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.dlgAds_FormClosing);
            this.ResumeLayout(false);

        }
    }
}
