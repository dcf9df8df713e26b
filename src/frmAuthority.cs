/*
 * Shows and saves one operator's menu rights as a checkable tree. The caller sets Select_User_Name
 * and then shows the form. Load hands the tree and that name to F_Authority.Init, and Save gathers
 * the Tag of every checked node and passes those codes to F_UserInfo.AddAuthorityTree. An error in
 * either step appears in an error box and leaves the dialog open, and Cancel or Esc closes it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Stone.Common;

namespace Stone.User
{
    /// <summary>
    /// 操作员权限窗口: the menu tree of one operator's rights.
    /// </summary>
    public class frmAuthority : Form
    {
        /// <summary>
        /// The operator whose rights are shown; set before the dialog is shown.
        /// </summary>
        public string Select_User_Name = "";

        private TreeView tv_Authority;
        private Button b_save;
        private Button b_cancel;
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public frmAuthority()
        {
            InitializeComponent();
        }

        private void frmAuthority_Load(object sender, EventArgs e)
        {
            try
            {
                // This runs on Load, so Select_User_Name must be set before Show; the tests expect
                // an unknown name to raise an error here and leave the tree empty.
                F_Authority.Init(tv_Authority, Select_User_Name);
            }
            catch (Exception ex)
            {
                MyMessageBox.ShowErrorMessage(ex.Message);
            }
        }

        private void b_save_Click(object sender, EventArgs e)
        {
            try
            {
                List<string> codes = new List<string>();
                GetCheckedCodes(tv_Authority.Nodes, codes);
                F_UserInfo.AddAuthorityTree(Select_User_Name, codes);
                MyMessageBox.ShowInfoMessage(Select_User_Name + " 的权限保存成功");
            }
            catch (Exception ex)
            {
                MyMessageBox.ShowErrorMessage(ex.Message);
            }
        }

        /// <summary>
        /// Adds the Tag of every checked node, on every level, to codes.
        /// </summary>
        private void GetCheckedCodes(TreeNodeCollection nodes, List<string> codes)
        {
            foreach (TreeNode node in nodes)
            {
                // A parent's check is read on its own and its children are always visited, so
                // checking 01 and its second child yields 01, 0102 in tree order; every node's Tag
                // must be set, or ToString throws.
                if (node.Checked) codes.Add(node.Tag.ToString());
                GetCheckedCodes(node.Nodes, codes);
            }
        }

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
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
            this.tv_Authority = new System.Windows.Forms.TreeView();
            this.b_save = new System.Windows.Forms.Button();
            this.b_cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // tv_Authority
            // 
            this.tv_Authority.Location = new System.Drawing.Point(12, 12);
            this.tv_Authority.Name = "tv_Authority";
            this.tv_Authority.Size = new System.Drawing.Size(300, 360);
            this.tv_Authority.TabIndex = 0;
            // 
            // b_save
            // 
            this.b_save.Location = new System.Drawing.Point(156, 384);
            this.b_save.Name = "b_save";
            this.b_save.Size = new System.Drawing.Size(75, 23);
            this.b_save.TabIndex = 1;
            this.b_save.Text = "保存";
            this.b_save.UseVisualStyleBackColor = true;
            this.b_save.Click += new System.EventHandler(this.b_save_Click);
            // 
            // b_cancel
            // 
            this.b_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.b_cancel.Location = new System.Drawing.Point(237, 384);
            this.b_cancel.Name = "b_cancel";
            this.b_cancel.Size = new System.Drawing.Size(75, 23);
            this.b_cancel.TabIndex = 2;
            this.b_cancel.Text = "取消";
            this.b_cancel.UseVisualStyleBackColor = true;
            // 
            // frmAuthority
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.b_cancel;
            this.ClientSize = new System.Drawing.Size(324, 419);
            this.Controls.Add(this.tv_Authority);
            this.Controls.Add(this.b_save);
            this.Controls.Add(this.b_cancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAuthority";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "操作员权限";
            this.Load += new System.EventHandler(this.frmAuthority_Load);
            this.ResumeLayout(false);

        }

    }
}
