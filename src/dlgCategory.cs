/*
 * Lets the user pick a leaf auction category by walking a tree through Form1.GetCategory. Here
 * GetCategory(false, id) yields the category itself first, and GetCategory(true, id) yields its
 * children. Load finds the starting point, and ShowCategory redraws the list, setting current and
 * children so that children[i] matches list item i. Up, double-click and OK all index children
 * with the list selection. Browse wraps ShowCategory so that a failed lookup shows a message and
 * leaves the dialog open, while a failure during Load closes it as Cancel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Resale
{
    /// <summary>
    /// Modal dialog that browses the auction category tree through Form1.GetCategory (the Web API
    /// categoryTree). It opens at selectedid: a leaf is shown selected among its siblings, any
    /// other category with its children, and an unknown or empty ID at the top ("0"). A non-leaf
    /// opens on double-click; only a leaf is taken by OK, which sets selectedid and selectedpath.
    /// </summary>
    public class dlgCategory : Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblPath;
        private System.Windows.Forms.ListBox lstCategory;
        private System.Windows.Forms.Button btnUp;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        public string selectedid = "";
        public string selectedpath = "";
        private Form1 mainform;
        private Form1.CategoryInfo current;                 // 表示中のカテゴリ
        private List<Form1.CategoryInfo> children;          // その子カテゴリ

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
            this.lblPath = new System.Windows.Forms.Label();
            this.lstCategory = new System.Windows.Forms.ListBox();
            this.btnUp = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblPath
            // 
            this.lblPath.AutoEllipsis = true;
            this.lblPath.Location = new System.Drawing.Point(12, 12);
            this.lblPath.Name = "lblPath";
            this.lblPath.Size = new System.Drawing.Size(376, 18);
            this.lblPath.TabIndex = 0;
            // 
            // lstCategory
            // 
            this.lstCategory.IntegralHeight = false;
            this.lstCategory.Location = new System.Drawing.Point(12, 34);
            this.lstCategory.Name = "lstCategory";
            this.lstCategory.Size = new System.Drawing.Size(376, 260);
            this.lstCategory.TabIndex = 1;
            this.lstCategory.DoubleClick += new System.EventHandler(this.lstCategory_DoubleClick);
            // 
            // btnUp
            // 
            this.btnUp.Location = new System.Drawing.Point(12, 304);
            this.btnUp.Name = "btnUp";
            this.btnUp.Size = new System.Drawing.Size(100, 26);
            this.btnUp.TabIndex = 2;
            this.btnUp.Text = "上の階層(&U)";
            this.btnUp.UseVisualStyleBackColor = true;
            this.btnUp.Click += new System.EventHandler(this.btnUp_Click);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(202, 304);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(89, 26);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(299, 304);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(89, 26);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "キャンセル";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // dlgCategory
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(400, 342);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnUp);
            this.Controls.Add(this.lstCategory);
            this.Controls.Add(this.lblPath);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "dlgCategory";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "カテゴリ選択";
            this.Load += new System.EventHandler(this.dlgCategory_Load);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Every lookup goes through value, so it must be the live main form.
        /// </summary>
        public dlgCategory(Form1 value)
        {
            InitializeComponent();
            mainform = value;
        }

        private void dlgCategory_Load(object sender, System.EventArgs e)
        {
            try
            {
                // A null or empty selectedid starts at the root "0".
                string id = (this.selectedid == null || this.selectedid == "") ? "0" : this.selectedid;
                List<Form1.CategoryInfo> lst = mainform.GetCategory(false, id);
                // An empty result means the ID is unknown, so the root is used instead. If that is
                // also empty, lst[0] throws and the catch below closes the dialog.
                if (lst.Count == 0)
                {
                    lst = mainform.GetCategory(false, "0");
                }
                Form1.CategoryInfo info = lst[0];
                if (info.leaf)
                {
                    // The ID path ends with the leaf itself, so the one before it is the parent.
                    ShowCategory(info.idpath[info.idpath.Length - 2], info.id);
                }
                else
                {
                    ShowCategory(info.id, null);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                // ShowDialog then returns Cancel and selectedid keeps its value from before.
                this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                this.Close();
            }
        }

        /// <summary>
        /// Lists the children of the category id and selects the child selid, if given.
        /// </summary>
        private void ShowCategory(string id, string selid)
        {
            // An empty list throws here, and the caller reports it.
            Form1.CategoryInfo info = mainform.GetCategory(false, id)[0];
            List<Form1.CategoryInfo> lst = mainform.GetCategory(true, id);
            current = info;
            children = lst;
            this.lblPath.Text = info.path;
            this.lstCategory.BeginUpdate();
            this.lstCategory.Items.Clear();
            foreach (Form1.CategoryInfo c in lst)
            {
                // A category that has children of its own is marked with ">".
                this.lstCategory.Items.Add(c.leaf ? c.name : c.name + " >");
                if (c.id == selid)
                {
                    // The item just added is the last one, so its index is Count - 1.
                    this.lstCategory.SelectedIndex = this.lstCategory.Items.Count - 1;
                }
            }
            this.lstCategory.EndUpdate();
            // Only the root has a one-entry idpath, so disabling Up there keeps btnUp_Click from
            // reading idpath[-1]. For example, idpath {"0","2084"} has length 2, and Up goes to
            // "0".
            this.btnUp.Enabled = info.idpath.Length > 1;
        }

        private void Browse(string id, string selid)
        {
            try
            {
                ShowCategory(id, selid);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        private void btnUp_Click(object sender, System.EventArgs e)
        {
            // The parent is shown with the category just left selected.
            Browse(current.idpath[current.idpath.Length - 2], current.id);
        }

        private void lstCategory_DoubleClick(object sender, System.EventArgs e)
        {
            int idx = this.lstCategory.SelectedIndex;
            if (idx < 0)
            {
                // A double-click on empty space leaves SelectedIndex at -1, so nothing happens.
                return;
            }
            if (children[idx].leaf)
            {
                // Double-clicking a leaf is the same as pressing OK.
                btnOK_Click(sender, e);
            }
            else
            {
                Browse(children[idx].id, null);
            }
        }

        private void btnOK_Click(object sender, System.EventArgs e)
        {
            int idx = this.lstCategory.SelectedIndex;
            if (idx < 0 || !children[idx].leaf)
            {
                // Only a leaf category can be listed under.
                MessageBox.Show("リーフのカテゴリを選択してください。", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            this.selectedid = children[idx].id;
            this.selectedpath = children[idx].path;
            // btnOK has no designer DialogResult, so the dialog closes only here, after the leaf
            // check has passed.
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }
    }
}
