/*
 * The editor hands mode, page source and text to UserControl1 when the form loads, then marks
 * itself open. While open, EditText reads and writes the control; before Load and after closing it
 * uses the _edittext field. Load also picks the buttons by Modal, sets the client size and places
 * the window against the owner given to the constructor. Closing clears the open flag before
 * raising NoticeClose, and ResizeEnd raises NoticeResized. Apply and ApplyAll pass the current
 * text to their subscribers and leave the editor open.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Resale
{
    /// <summary>
    /// Description editor. Modal (dlgProperty) it offers OK and Cancel, and OK leaves the edited
    /// text in EditText. Modeless (dlgViewer) it offers Apply, Apply to all when EnableApplyAll is
    /// set, and Close; each button hands the edited text to the owner through its event, and the
    /// owner does the work.
    /// </summary>
    public class dlgEditDescription : Form
    {
        public enum EditorSize
        {
            Small,
            Middle,
        };

        /// <summary>
        /// Read only in Load: Small gives a 560×220 client area and Middle gives 640×480, replacing
        /// the designer size.
        /// </summary>
        public EditorSize size = EditorSize.Middle;
        public UserControl1.ModeType mode = UserControl1.ModeType.html;
        /// <summary>
        /// The RTE page source, used in mode text.
        /// </summary>
        public string RTE = "";
        /// <summary>
        /// The command that opened the editor (the owner's button caption); also the title.
        /// </summary>
        public string command = "";
        /// <summary>
        /// Either null or a boxed Size. When it is set, Load places the editor at the owner's
        /// location minus this offset instead of centring it on the owner.
        /// </summary>
        public object diff;
        /// <summary>
        /// Read only in Load, so it must be set before the editor is shown.
        /// </summary>
        public bool EnableApplyAll = false;

        private Form _parent;
        private string _edittext = "";
        /// <summary>
        /// True from the end of Load until FormClosing starts; it decides whether EditText goes to
        /// the control or to _edittext.
        /// </summary>
        private bool _opened = false;

        private System.ComponentModel.IContainer components = null;
        private UserControl1 userControl11;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btnApplyAll;
        private System.Windows.Forms.Button btnApply;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;

        public delegate void ApplyDelegate(string text);
        public event ApplyDelegate Apply;
        public delegate void ApplyAllDelegate(string text);
        public event ApplyAllDelegate ApplyAll;
        public delegate void NoticeResizedDelegate();
        public event NoticeResizedDelegate NoticeResized;
        public delegate void NoticeCloseDelegate();
        public event NoticeCloseDelegate NoticeClose;

        /// <summary>
        /// While the editor is open this reads and writes the text being edited; a modal editor
        /// keeps the text of its OK after it has closed.
        /// </summary>
        public string EditText
        {
            get
            {
                // After closing, the getter returns _edittext, which only btnOK_Click and the
                // setter update.
                return this._opened ? this.userControl11.Text : this._edittext;
            }
            set
            {
                // A null value is kept as "", so the getter never returns null from the field.
                this._edittext = (value != null) ? value : "";
                if (this._opened)
                {
                    this.userControl11.Text = this._edittext;
                }
            }
        }

        public dlgEditDescription(Form value)
        {
            this.InitializeComponent();

            // The owner must not be null, because both placement branches of Load read its
            // location and size.
            this._parent = value;
        }

        private void dlgEditDescription_Load(object sender, EventArgs e)
        {
            // A null or empty command gives the default title.
            this.Text = (this.command != null && this.command != "") ? this.command : "説明の編集";
            this.ClientSize = (this.size == EditorSize.Small) ? new Size(560, 220) : new Size(640, 480);

            // Modal: OK / Cancel. Modeless: Apply (and Apply to all) / Close.
            this.btnOK.Visible = this.Modal;
            this.btnApply.Visible = !this.Modal;
            this.btnApplyAll.Visible = !this.Modal && this.EnableApplyAll;
            this.btnCancel.Text = this.Modal ? "キャンセル" : "閉じる";

            if (this.diff != null)
            {
                // As dlgReplaceDescription: the owner's location minus the offset, kept on the
                // primary screen.
                var diff = (Size)this.diff;
                var owner = this._parent.Location;
                var pt = new Point(owner.X - diff.Width, owner.Y - diff.Height);
                var screen = Screen.PrimaryScreen.Bounds;
                var l = (pt.X < screen.Left) ? screen.Left : pt.X;
                // The right-edge check runs after the left one, so an editor wider than the screen
                // ends up aligned to the right edge.
                l = (l + this.Width > screen.Right) ? screen.Right - this.Width : l;
                var t = (pt.Y < screen.Top) ? screen.Top : pt.Y;
                t = (t + this.Height > screen.Bottom) ? screen.Bottom - this.Height : t;
                this.Location = new Point(l, t);
            }
            else
            {
                // With no offset, the editor is centred on the owner window.
                var owner = this._parent.Location;
                // Example: an owner 800 wide and an editor 656 wide put the editor 72 to the right
                // of the owner's left edge. No screen clamp is applied here.
                this.Location = new Point(owner.X + (this._parent.Width - this.Width) / 2,
                                          owner.Y + (this._parent.Height - this.Height) / 2);
            }

            this.userControl11.Mode = this.mode;
            this.userControl11.Source = this.RTE;
            this.userControl11.Text = this._edittext;
            // The flag turns true only after the control holds the text, so until then the setter
            // writes only the field.
            this._opened = true;
        }

        private void dlgEditDescription_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The flag is cleared first, so a NoticeClose handler that reads EditText gets
            // _edittext rather than the closing control.
            this._opened = false;
            if (this.NoticeClose != null)
            {
                this.NoticeClose();
            }
        }

        private void dlgEditDescription_ResizeEnd(object sender, EventArgs e)
        {
            if (this.NoticeResized != null)
            {
                this.NoticeResized();
            }
        }

        private void btnApply_Click(object sender, EventArgs e)
        {
            if (this.Apply != null)
            {
                this.Apply(this.EditText);
            }
        }

        private void btnApplyAll_Click(object sender, EventArgs e)
        {
            if (this.ApplyAll != null)
            {
                this.ApplyAll(this.EditText);
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The text is saved before Close because FormClosing clears _opened, and after that
            // the getter no longer reads the control.
            this._edittext = this.userControl11.Text;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        void userControl11_JavascriptError()
        {
            MessageBox.Show("Internet Explorer のアクティブ スクリプトが有効ではありません。", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            // The RTE page cannot be edited without active scripting, so the editor closes.
            this.Close();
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
            this.userControl11 = new UserControl1();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnApplyAll = new System.Windows.Forms.Button();
            this.btnApply = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // userControl11
            // 
            this.userControl11.Dock = System.Windows.Forms.DockStyle.Fill;
            this.userControl11.Location = new System.Drawing.Point(0, 0);
            this.userControl11.Name = "userControl11";
            this.userControl11.Size = new System.Drawing.Size(640, 445);
            this.userControl11.TabIndex = 0;
            this.userControl11.JavascriptError += new UserControl1.JavascriptErrorDelegate(this.userControl11_JavascriptError);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnApplyAll);
            this.panel1.Controls.Add(this.btnApply);
            this.panel1.Controls.Add(this.btnOK);
            this.panel1.Controls.Add(this.btnCancel);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 445);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(640, 35);
            this.panel1.TabIndex = 1;
            // 
            // btnApplyAll
            // 
            this.btnApplyAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnApplyAll.Location = new System.Drawing.Point(292, 6);
            this.btnApplyAll.Name = "btnApplyAll";
            this.btnApplyAll.Size = new System.Drawing.Size(110, 23);
            this.btnApplyAll.TabIndex = 0;
            this.btnApplyAll.Text = "すべてに適用(&L)";
            this.btnApplyAll.UseVisualStyleBackColor = true;
            this.btnApplyAll.Click += new System.EventHandler(this.btnApplyAll_Click);
            // 
            // btnApply
            // 
            this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnApply.Location = new System.Drawing.Point(408, 6);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(110, 23);
            this.btnApply.TabIndex = 1;
            this.btnApply.Text = "適用(&A)";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(443, 6);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Location = new System.Drawing.Point(524, 6);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(110, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "キャンセル";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // dlgEditDescription
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(640, 480);
            this.Controls.Add(this.userControl11);
            this.Controls.Add(this.panel1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(400, 200);
            this.Name = "dlgEditDescription";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "説明の編集";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.dlgEditDescription_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.dlgEditDescription_FormClosing);
            this.ResizeEnd += new System.EventHandler(this.dlgEditDescription_ResizeEnd);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
