/*
 * Find-and-replace dialog that does no searching itself: each button raises Find with a FindMode,
 * the case flag, the search text and the replacement, and subscribers do the work. Closing raises
 * NoticeClose, and finishing a move or resize raises NoticeResized. On Load it either centers over
 * the form passed to the constructor or sits at an offset from it given by diff. All three events
 * are raised without a null check, so each needs a handler before its action occurs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Resale
{
    public class dlgReplaceDescription : Form
    {
        /// <summary>
        /// Boxed Size or null; when set, Load places the dialog at the parent's location minus this
        /// offset.
        /// </summary>
        public object diff;
        private dlgReplaceDescription.NoticeResizedDelegate NoticeResizedEvent;
        private dlgReplaceDescription.FindDelegate FindEvent;
        private dlgReplaceDescription.NoticeCloseDelegate NoticeCloseEvent;
        /// <summary>
        /// Form used only for positioning in Load.
        /// </summary>
        private Form _parent;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtFind;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtReplace;
        private System.Windows.Forms.Button btnFind;
        private System.Windows.Forms.Button btnReplaceThis;
        private System.Windows.Forms.Button btnReplaceAll;
        private System.Windows.Forms.CheckBox chkCaseSensitive;

        public delegate void NoticeResizedDelegate();
        public event dlgReplaceDescription.NoticeResizedDelegate NoticeResized
        {
            add
            {
                this.NoticeResizedEvent = (dlgReplaceDescription.NoticeResizedDelegate)System.Delegate.Combine(this.NoticeResizedEvent, value);
            }
            remove
            {
                this.NoticeResizedEvent = (dlgReplaceDescription.NoticeResizedDelegate)System.Delegate.Remove(this.NoticeResizedEvent, value);
            }
        }

        /// <summary>
        /// The last argument is the replacement text, empty for a plain find.
        /// </summary>
        public delegate void FindDelegate(dlgViewer.FindCtrl.FindMode mode, bool ecase, string key, string text);
        public event dlgReplaceDescription.FindDelegate Find
        {
            add
            {
                this.FindEvent = (dlgReplaceDescription.FindDelegate)System.Delegate.Combine(this.FindEvent, value);
            }
            remove
            {
                this.FindEvent = (dlgReplaceDescription.FindDelegate)System.Delegate.Remove(this.FindEvent, value);
            }
        }

        public delegate void NoticeCloseDelegate();
        public event dlgReplaceDescription.NoticeCloseDelegate NoticeClose
        {
            add
            {
                this.NoticeCloseEvent = (dlgReplaceDescription.NoticeCloseDelegate)System.Delegate.Combine(this.NoticeCloseEvent, value);
            }
            remove
            {
                this.NoticeCloseEvent = (dlgReplaceDescription.NoticeCloseDelegate)System.Delegate.Remove(this.NoticeCloseEvent, value);
            }
        }

        public dlgReplaceDescription(Form value)
        {
            this.InitializeComponent();

            this._parent = value;
        }

        private void dlgReplaceDescription_Load(object sender, System.EventArgs e)
        {
            if (this.diff != null)
            {
                // For a parent at (300, 200) and diff (-50, 20) the target is (350, 180). It is
                // then pulled inside the primary screen, left and top first and then right and
                // bottom, so a dialog wider than the screen ends flush with the right edge.
                var diff = (Size)this.diff;
                var owner = this._parent.Location;
                var pt = new Point(owner.X - diff.Width, owner.Y - diff.Height);

                var screen = Screen.PrimaryScreen.Bounds;

                var l = (pt.X < screen.Left) ? screen.Left : pt.X;
                l = (l + this.Width > screen.Right) ? screen.Right - this.Width : l;
                var t = (pt.Y < screen.Top) ? screen.Top : pt.Y;
                t = (t + this.Height > screen.Bottom) ? screen.Bottom - this.Height : t;

                this.Location = new Point(l, t);
            }
            else
            {
                // Without diff the dialog's center is put on the parent's center, using the
                // parent's outer size.
                var owner = this._parent.Location;
                var center = new Point(owner.X + this._parent.Size.Width / 2,
                                       owner.Y + this._parent.Size.Height / 2);
                this.Location = new Point(center.X - this.Width / 2, center.Y - this.Height / 2);
            }
        }

        private void dlgReplaceDescription_FormClosing(object sender, FormClosingEventArgs e)
        {
            this.NoticeCloseEvent();
        }

        /// <summary>
        /// The three action buttons start disabled and stay enabled only while the search text is
        /// non-empty.
        /// </summary>
        public void txtFind_TextChanged(object sender, System.EventArgs e)
        {
            this.EnableButtons(this.txtFind.Text != "");
        }

        public void EnableButtons(bool state)
        {
            this.btnFind.Enabled = state;
            this.btnReplaceThis.Enabled = state;
            this.btnReplaceAll.Enabled = state;
        }

        private void btnFind_Click(object sender, EventArgs e)
        {
            this.FindEvent(dlgViewer.FindCtrl.FindMode.Find, this.chkCaseSensitive.Checked, this.txtFind.Text, "");
        }

        private void btnReplaceThis_Click(object sender, EventArgs e)
        {
            this.FindEvent(dlgViewer.FindCtrl.FindMode.ReplaceAndFind, this.chkCaseSensitive.Checked, this.txtFind.Text, this.txtReplace.Text);
        }

        private void btnReplaceAll_Click(object sender, EventArgs e)
        {
            this.FindEvent(dlgViewer.FindCtrl.FindMode.ReplaceAll, this.chkCaseSensitive.Checked, this.txtFind.Text, this.txtReplace.Text);
        }

        /// <summary>
        /// ResizeEnd also fires when the user finishes moving the form, so moves are reported too.
        /// </summary>
        private void dlgReplaceDescription_ResizeEnd(object sender, EventArgs e)
        {
            this.NoticeResizedEvent();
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
            this.label1 = new System.Windows.Forms.Label();
            this.txtFind = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtReplace = new System.Windows.Forms.TextBox();
            this.btnFind = new System.Windows.Forms.Button();
            this.btnReplaceThis = new System.Windows.Forms.Button();
            this.btnReplaceAll = new System.Windows.Forms.Button();
            this.chkCaseSensitive = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(134, 15);
            this.label1.TabIndex = 0;
            this.label1.Text = "検索する文字列(&N)：";
            // 
            // txtFind
            // 
            this.txtFind.Location = new System.Drawing.Point(154, 12);
            this.txtFind.Name = "txtFind";
            this.txtFind.Size = new System.Drawing.Size(272, 22);
            this.txtFind.TabIndex = 1;
            this.txtFind.TextChanged += new System.EventHandler(this.txtFind_TextChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 46);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(136, 15);
            this.label2.TabIndex = 2;
            this.label2.Text = "置換後の文字列(&P)：";
            // 
            // txtReplace
            // 
            this.txtReplace.Location = new System.Drawing.Point(154, 43);
            this.txtReplace.Name = "txtReplace";
            this.txtReplace.Size = new System.Drawing.Size(272, 22);
            this.txtReplace.TabIndex = 3;
            // 
            // btnFind
            // 
            this.btnFind.Enabled = false;
            this.btnFind.Location = new System.Drawing.Point(446, 11);
            this.btnFind.Name = "btnFind";
            this.btnFind.Size = new System.Drawing.Size(115, 23);
            this.btnFind.TabIndex = 5;
            this.btnFind.Text = "次を検索(&F)";
            this.btnFind.UseVisualStyleBackColor = true;
            this.btnFind.Click += new System.EventHandler(this.btnFind_Click);
            // 
            // btnReplaceThis
            // 
            this.btnReplaceThis.Enabled = false;
            this.btnReplaceThis.Location = new System.Drawing.Point(446, 42);
            this.btnReplaceThis.Name = "btnReplaceThis";
            this.btnReplaceThis.Size = new System.Drawing.Size(115, 23);
            this.btnReplaceThis.TabIndex = 6;
            this.btnReplaceThis.Text = "置換して次に(&R)";
            this.btnReplaceThis.UseVisualStyleBackColor = true;
            this.btnReplaceThis.Click += new System.EventHandler(this.btnReplaceThis_Click);
            // 
            // btnReplaceAll
            // 
            this.btnReplaceAll.Enabled = false;
            this.btnReplaceAll.Location = new System.Drawing.Point(446, 71);
            this.btnReplaceAll.Name = "btnReplaceAll";
            this.btnReplaceAll.Size = new System.Drawing.Size(115, 23);
            this.btnReplaceAll.TabIndex = 7;
            this.btnReplaceAll.Text = "すべて置換(&A)";
            this.btnReplaceAll.UseVisualStyleBackColor = true;
            this.btnReplaceAll.Click += new System.EventHandler(this.btnReplaceAll_Click);
            // 
            // chkCaseSensitive
            // 
            this.chkCaseSensitive.AutoSize = true;
            this.chkCaseSensitive.Location = new System.Drawing.Point(15, 75);
            this.chkCaseSensitive.Name = "chkCaseSensitive";
            this.chkCaseSensitive.Size = new System.Drawing.Size(213, 19);
            this.chkCaseSensitive.TabIndex = 4;
            this.chkCaseSensitive.Text = "大文字と小文字を区別する(&C)";
            this.chkCaseSensitive.UseVisualStyleBackColor = true;
            // 
            // dlgReplaceDescription
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(576, 109);
            this.Controls.Add(this.chkCaseSensitive);
            this.Controls.Add(this.btnReplaceAll);
            this.Controls.Add(this.btnReplaceThis);
            this.Controls.Add(this.btnFind);
            this.Controls.Add(this.txtReplace);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtFind);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "dlgReplaceDescription";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "置換";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.dlgReplaceDescription_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.dlgReplaceDescription_FormClosing);
            this.ResizeEnd += new System.EventHandler(this.dlgReplaceDescription_ResizeEnd);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
