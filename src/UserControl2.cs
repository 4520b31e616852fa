/*
 * Shows one piece of markup either rendered in a WebBrowser or as raw text in a read-only TextBox;
 * both fill the control and Mode decides which is visible. In text mode, setting Text loads Source
 * with the content inserted, and Find and Add call same-named script functions in the page. In
 * html mode FindText searches the text box directly. Each load probes the page for CheckJavascript
 * and raises JavascriptError or DocumentCompleted.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Resale
{
    public class UserControl2 : UserControl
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
            this.textBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBox1.Location = new System.Drawing.Point(0, 0);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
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
            // UserControl2
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.webBrowser1);
            this.Controls.Add(this.textBox1);
            this.Name = "UserControl2";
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
                // ModeType.text shows the browser and ModeType.html the raw text box; both stay
                // hidden until Mode is set.
                this.webBrowser1.Visible = (_mode == ModeType.text) ? true : false;
                this.textBox1.Visible = (_mode == ModeType.html) ? true : false;
            }
        }

        private string _source;

        public delegate void JavascriptErrorDelegate();
        public event JavascriptErrorDelegate JavascriptError;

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
                    _text = this.webBrowser1.Document.Body.InnerHtml;
                }
                // Undoes the line breaks the setter inserts after each '>': "<b>x</b>" is shown as
                // "<b>\r\nx</b>\r\n" and read back as "<b>x</b>".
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
                    // No browser load happens in this mode, so the handler is run by hand to give
                    // subscribers the same notification, probing whatever document the browser
                    // already holds.
                    this.webBrowser1_DocumentCompleted(null, null);
                }
                else
                {
                    // Source must be set first and must contain the marker comment, which the
                    // content replaces. DocumentCompleted is raised once the browser finishes
                    // loading.
                    this.webBrowser1.DocumentText = _source.Replace("<!-- contents is here -->", _text);
                }
            }
        }

        public int Find(object[] args)
        {
            if (this._mode == ModeType.html)
            {
                InvertArgs(args);
                // After reversal, reading from index 5 down hands FindText the caller's order:
                // mode, case flag, key, match number, replacement, display flag. The caller's
                // array is left reversed.
                return this.FindText((int)args[5], (bool)args[4], (string)args[3], (int)args[2], (string)args[1], (int)args[0]);
            }
            else
            {
                return (int)this.webBrowser1.Document.InvokeScript("Find", args);
            }
        }

        private void InvertArgs(object[] args)
        {
            int half = args.Length / 2;
            for (int i = 0, j = args.Length - 1; i < half; i++, j--)
            {
                object tmp = args[i];
                args[i] = args[j];
                args[j] = tmp;
            }
        }

        public string Add(object[] args)
        {
            return (string)this.webBrowser1.Document.InvokeScript("Add", args);
        }

        public UserControl2()
        {
            InitializeComponent();
            this.webBrowser1.IsWebBrowserContextMenuEnabled = false;
        }

        public delegate void DocumentCompleteDelegate();
        public event DocumentCompleteDelegate DocumentCompleted;

        /// <summary>
        /// The cast throws if CheckJavascript is missing or returns no bool. That raises
        /// JavascriptError, which is called without a null check and so needs a handler, and
        /// suppresses DocumentCompleted.
        /// </summary>
        private void webBrowser1_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            try
            {
                var dummy = (bool)this.webBrowser1.Document.InvokeScript("CheckJavascript");
            }
            catch (Exception)
            {
                this.JavascriptError();
                return;
            }

            if (this.DocumentCompleted != null)
            {
                this.DocumentCompleted();
            }
        }

        /// <summary>
        /// Returns the 1-based ordinal of the next match after number, or 0 if none. Matches are
        /// counted case-insensitively, so ordinals do not depend on enbcase; with enbcase a match
        /// must also equal key exactly. For "a A a", key "a", number 1 and enbcase set, the "A" is
        /// skipped and 3 is returned.
        /// </summary>
        private int FindText(int mode, bool enbcase, string key, int number, string text, int disp)
        {
            string lowerText = this.textBox1.Text.ToLower();

            int count = 0, pos = 0;
            while ((pos = lowerText.IndexOf(key.ToLower(), pos)) >= 0)
            {
                count++;

                if (count > number)
                {
                    if (mode == 0)
                    {
                        if (!enbcase || this.textBox1.Text.IndexOf(key, pos) == pos)
                        {
                            number = count;
                            if (disp == 1)
                            {
                                this.textBox1.Focus();
                                this.textBox1.Select(pos, key.Length);
                                this.textBox1.ScrollToCaret();
                            }
                            return number;
                        }
                    }
                }
                else if (count == number)
                {
                    if (mode == 1)
                    {
                        if (!enbcase || this.textBox1.Text.IndexOf(key, pos) == pos)
                        {
                            this.textBox1.Text = this.textBox1.Text.Substring(0, pos)
                                               + text
                                               + this.textBox1.Text.Substring(pos + key.Length);
                            lowerText = this.textBox1.Text.ToLower();
                            // Replacing match 1 of "cat cat" with "dog" sets number to 0, so the
                            // continued search returns 1 for the remaining "cat". pos skips the
                            // inserted text.
                            number += GetMatchCount(text.ToLower(), key.ToLower()) - 1;
                            count = number;
                            pos += text.Length;
                            mode = 0;
                            continue;
                        }
                    }
                }
                pos += key.Length;
            }

            return 0;
        }

        private int GetMatchCount(string src, string value)
        {
            // Appending a space after each occurrence grows the string by the count: "aaa" with
            // "a" becomes "a a a ", 6 - 3 = 3.
            return src.Replace(value, value + " ").Length - src.Length;
        }
    }
}
