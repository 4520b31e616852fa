using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Resale
{
    /// <summary>
    /// Edits a description, the twin of UserControl2: mode text edits it on the RTE page in the
    /// browser, mode html edits its markup in a text box.
    /// </summary>
    public class UserControl1 : UserControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.WebBrowser webBrowser1;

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
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.webBrowser1 = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            // 
            // textBox1
            // 
            this.textBox1.AcceptsReturn = true;
            this.textBox1.AcceptsTab = true;
            this.textBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBox1.Location = new System.Drawing.Point(0, 0);
            this.textBox1.MaxLength = 0;
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBox1.Size = new System.Drawing.Size(150, 150);
            this.textBox1.TabIndex = 0;
            this.textBox1.Visible = false;
            // 
            // webBrowser1
            // 
            this.webBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser1.Location = new System.Drawing.Point(0, 0);
            this.webBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.Size = new System.Drawing.Size(150, 150);
            this.webBrowser1.TabIndex = 1;
            this.webBrowser1.Visible = false;
            this.webBrowser1.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.webBrowser1_DocumentCompleted);
            // 
            // UserControl1
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.webBrowser1);
            this.Controls.Add(this.textBox1);
            this.Name = "UserControl1";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private string _text = "";
        public enum ModeType
        {
            text,
            html
        };

        private ModeType _mode;

        public ModeType Mode
        {
            get { return _mode; }
            set
            {
                _mode = value;
                // As in UserControl2: mode text shows the browser (the RTE page) and mode html
                // shows the markup text box.
                this.webBrowser1.Visible = (_mode == ModeType.text) ? true : false;
                this.textBox1.Visible = (_mode == ModeType.html) ? true : false;
            }
        }

        private string _source;

        public delegate void JavascriptErrorDelegate();
        public event JavascriptErrorDelegate JavascriptError;

        /// <summary>
        /// The RTE page source, with the font menu already embedded (Form1.EmbedRTEFont).
        /// </summary>
        public string Source
        {
            get { return _source; }
            set { _source = value; }
        }

        public override string Text
        {
            get
            {
                if (_mode == ModeType.html)
                {
                    _text = this.textBox1.Text;
                }
                else
                {
                    // The RTE page hands back what is being edited, not its own toolbar.
                    _text = (string)this.webBrowser1.Document.InvokeScript("GetText");
                }
                // Undoes the break that the setter puts after each '>', as UserControl2 does.
                _text = _text.Replace(">\r\n", ">");
                return _text;
            }

            set
            {
                _text = value;
                if (_mode == ModeType.html)
                {
                    _text = _text.Replace(">", ">\r\n");
                    this.textBox1.Text = _text;
                    this.textBox1.Select(0, 0);
                }
                else
                {
                    // Source must be set first and must contain the marker comment, which the
                    // content replaces inside the page's editing area.
                    this.webBrowser1.DocumentText = _source.Replace("<!-- contents is here -->", _text);
                }
            }
        }

        public UserControl1()
        {
            InitializeComponent();
        }

        private void webBrowser1_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            try
            {
                // The RTE page cannot be edited without active scripting.
                var dummy = (bool)this.webBrowser1.Document.InvokeScript("CheckJavascript");
            }
            catch (Exception)
            {
                if (this.JavascriptError != null)
                {
                    this.JavascriptError();
                }
            }
        }
    }
}
