/*
 * Runs the operator management dialog: a list of all operators with their state and memo, plus
 * buttons to add, delete, disable, enable or edit permissions. Every change goes through
 * F_UserInfo. UpdateListView then reloads the whole list from F_UserInfo.GetListAll, so the list
 * mirrors the store instead of being edited in place. Each action works on the first selected row,
 * identified by its name text. The admin account cannot be disabled or enabled here.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Data;
using Stone.Common;

namespace Stone.User
{
    /// <summary>
    /// 系统用户管理窗口
    /// </summary>
    public class frmUserManager : Form
    {
        private GroupBox groupBox2;
        private Label label3;
        private Label label1;
        private TextBox t_username;
        private GroupBox groupBox1;
        private Button b_DelUser;
        private ListView lst_User;
        private ColumnHeader columnHeader1;
        private Button b_AddUser;
        private ColumnHeader columnHeader3;
        private Label label4;
        private TextBox t_usermemo;
        private ColumnHeader columnHeader4;
        private TextBox t_password;
        private Button b_enabled1;
        private Button b_enabled0;
        private Button b_Authority;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public frmUserManager()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region 窗体设计
        private void InitializeComponent()
        {
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.t_password = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.t_usermemo = new System.Windows.Forms.TextBox();
            this.b_AddUser = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.t_username = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.b_Authority = new System.Windows.Forms.Button();
            this.b_enabled1 = new System.Windows.Forms.Button();
            this.b_enabled0 = new System.Windows.Forms.Button();
            this.b_DelUser = new System.Windows.Forms.Button();
            this.lst_User = new System.Windows.Forms.ListView();
            this.columnHeader1 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader3 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader4 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.t_password);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this.t_usermemo);
            this.groupBox2.Controls.Add(this.b_AddUser);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.t_username);
            this.groupBox2.Location = new System.Drawing.Point(16, 299);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(507, 166);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "添加操作员";
            // 
            // t_password
            // 
            this.t_password.Location = new System.Drawing.Point(86, 52);
            this.t_password.MaxLength = 20;
            this.t_password.Name = "t_password";
            this.t_password.Size = new System.Drawing.Size(278, 21);
            this.t_password.TabIndex = 1;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(27, 86);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(53, 12);
            this.label4.TabIndex = 9;
            this.label4.Text = "备  注：";
            // 
            // t_usermemo
            // 
            this.t_usermemo.Location = new System.Drawing.Point(86, 85);
            this.t_usermemo.MaxLength = 20;
            this.t_usermemo.Name = "t_usermemo";
            this.t_usermemo.Size = new System.Drawing.Size(278, 21);
            this.t_usermemo.TabIndex = 2;
            // 
            // b_AddUser
            // 
            this.b_AddUser.Location = new System.Drawing.Point(390, 54);
            this.b_AddUser.Name = "b_AddUser";
            this.b_AddUser.Size = new System.Drawing.Size(83, 59);
            this.b_AddUser.TabIndex = 4;
            this.b_AddUser.Text = "添加操作员";
            this.b_AddUser.UseVisualStyleBackColor = true;
            this.b_AddUser.Click += new System.EventHandler(this.b_AddUser_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(27, 54);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(53, 12);
            this.label3.TabIndex = 4;
            this.label3.Text = "密  码：";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(27, 22);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 12);
            this.label1.TabIndex = 1;
            this.label1.Text = "操作员：";
            // 
            // t_username
            // 
            this.t_username.Location = new System.Drawing.Point(86, 19);
            this.t_username.MaxLength = 20;
            this.t_username.Name = "t_username";
            this.t_username.Size = new System.Drawing.Size(278, 21);
            this.t_username.TabIndex = 0;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.b_Authority);
            this.groupBox1.Controls.Add(this.b_enabled1);
            this.groupBox1.Controls.Add(this.b_enabled0);
            this.groupBox1.Controls.Add(this.b_DelUser);
            this.groupBox1.Controls.Add(this.lst_User);
            this.groupBox1.Location = new System.Drawing.Point(16, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(507, 272);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "操作员列表";
            // 
            // b_Authority
            // 
            this.b_Authority.Location = new System.Drawing.Point(406, 217);
            this.b_Authority.Name = "b_Authority";
            this.b_Authority.Size = new System.Drawing.Size(83, 33);
            this.b_Authority.TabIndex = 4;
            this.b_Authority.Text = "操作员权限";
            this.b_Authority.UseVisualStyleBackColor = true;
            this.b_Authority.Click += new System.EventHandler(this.b_Authority_Click);
            // 
            // b_enabled1
            // 
            this.b_enabled1.Location = new System.Drawing.Point(276, 217);
            this.b_enabled1.Name = "b_enabled1";
            this.b_enabled1.Size = new System.Drawing.Size(83, 33);
            this.b_enabled1.TabIndex = 3;
            this.b_enabled1.Text = "允许操作员";
            this.b_enabled1.UseVisualStyleBackColor = true;
            this.b_enabled1.Click += new System.EventHandler(this.b_enabled1_Click);
            // 
            // b_enabled0
            // 
            this.b_enabled0.Location = new System.Drawing.Point(146, 217);
            this.b_enabled0.Name = "b_enabled0";
            this.b_enabled0.Size = new System.Drawing.Size(83, 33);
            this.b_enabled0.TabIndex = 2;
            this.b_enabled0.Text = "禁用操作员";
            this.b_enabled0.UseVisualStyleBackColor = true;
            this.b_enabled0.Click += new System.EventHandler(this.b_enabled0_Click);
            // 
            // b_DelUser
            // 
            this.b_DelUser.Location = new System.Drawing.Point(16, 217);
            this.b_DelUser.Name = "b_DelUser";
            this.b_DelUser.Size = new System.Drawing.Size(83, 33);
            this.b_DelUser.TabIndex = 1;
            this.b_DelUser.Text = "删除操作员";
            this.b_DelUser.UseVisualStyleBackColor = true;
            this.b_DelUser.Click += new System.EventHandler(this.b_DelUser_Click);
            // 
            // lst_User
            // 
            this.lst_User.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader3,
            this.columnHeader4});
            this.lst_User.FullRowSelect = true;
            this.lst_User.HideSelection = false;
            this.lst_User.Location = new System.Drawing.Point(16, 24);
            this.lst_User.Name = "lst_User";
            this.lst_User.Size = new System.Drawing.Size(473, 187);
            this.lst_User.TabIndex = 0;
            this.lst_User.UseCompatibleStateImageBehavior = false;
            this.lst_User.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "操作员";
            this.columnHeader1.Width = 111;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "状态";
            this.columnHeader3.Width = 101;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "备注";
            this.columnHeader4.Width = 138;
            // 
            // frmUserManager
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(537, 477);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBox2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "frmUserManager";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "操作员管理";
            this.Load += new System.EventHandler(this.FUser_Load);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region 加载数据
        private void FUser_Load(object sender, EventArgs e)
        {
            UpdateListView();
        }

        /// <summary>
        /// Clears and refills the list from the first table of GetListAll. If GetListAll throws,
        /// the old items stay because Clear has not run yet, and the error is shown.
        /// </summary>
        private void UpdateListView()
        {

            try
            {
                DataSet ds = F_UserInfo.GetListAll();
                lst_User.Items.Clear();
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    // Column order must match the headers: name, state, memo. An Enabled value of
                    // "0" shows as disabled and any other value as allowed. Image index -1 means
                    // no icon.
                    lst_User.Items.Add(new ListViewItem(new string[]{dr["Name"].ToString(),
                                     (dr["Enabled"].ToString()=="0")?"禁用":"允许",
                                     dr["Memo"].ToString() }, -1));
                }
            }
            catch (Exception ex)
            {
                MyMessageBox.ShowErrorMessage(ex.Message);
            }
        }
        #endregion

        #region 添加删除操作员
        private void b_DelUser_Click(object sender, EventArgs e)
        {
            string username;

            if (lst_User.SelectedItems.Count > 0)
            {
                try
                {
                    // The first column holds the name, which is the key passed to F_UserInfo.Del.
                    username = lst_User.SelectedItems[0].Text.Trim();

                    // Nothing is deleted unless the user confirms. An exception from the delete
                    // skips the reload and is shown instead.
                    if (MyMessageBox.ShowQuestion("你确实要删除 " + username + "？"))
                    {
                        F_UserInfo.Del(username);
                        UpdateListView();
                    }
                }
                catch (Exception ex)
                {
                    MyMessageBox.ShowErrorMessage(ex.Message);
                }
            }
            else
            {
                MyMessageBox.ShowInfoMessage("请选取要删除的操作员！");
            }
        }
        private void b_AddUser_Click(object sender, EventArgs e)
        {
            // Name and memo pass through MyStrings.GetString after trimming.
            string username = MyStrings.GetString(t_username.Text.Trim());
            string usermemo = MyStrings.GetString(t_usermemo.Text.Trim());
            // The password is trimmed; F_UserInfo.Add encrypts it before it is stored. An empty
            // password is not rejected.
            string passwd = t_password.Text.Trim();

            // Only an empty name is refused here. Whatever Add throws, for example on a name
            // already in use, is shown by the catch below.
            if (username.Equals(string.Empty))
            {
                System.Windows.Forms.MessageBox.Show("操作员不能为空！");
                t_username.Focus();
                return;
            }

            try
            {
                F_UserInfo.Add(username, passwd, usermemo);
                UpdateListView();
                // The success message appears only if both Add and the reload finished without
                // throwing.
                MyMessageBox.ShowInfoMessage(username + " 添加成功");
            }
            catch (Exception ex)
            {
                MyMessageBox.ShowErrorMessage(ex.Message);
            }
        }
        private void b_enabled0_Click(object sender, EventArgs e)
        {
            string username;

            if (lst_User.SelectedItems.Count > 0)
            {
                username = lst_User.SelectedItems[0].Text.Trim();

                // The check is case-sensitive and uses the trimmed name, so only exactly "admin"
                // is blocked.
                if (username.Equals("admin"))
                {
                    System.Windows.Forms.MessageBox.Show("admin 不能执行该操作！");
                    return;
                }

                if (MyMessageBox.ShowQuestion("是否要禁用 " + username + " ?"))
                {
                    // 0 is the Enabled value that the list shows as disabled. b_enabled1_Click
                    // passes 1 to enable.
                    F_UserInfo.Edit(username, 0);
                    UpdateListView();
                }
            }
            else
            {
                MyMessageBox.ShowErrorMessage("请选取要禁用的操作员！");
            }
        }
        private void b_enabled1_Click(object sender, EventArgs e)
        {
            string username;

            if (lst_User.SelectedItems.Count > 0)
            {
                username = lst_User.SelectedItems[0].Text.Trim();

                // Same admin guard as for disabling, so the admin account's state cannot be
                // changed from either button.
                if (username.Equals("admin"))
                {
                    System.Windows.Forms.MessageBox.Show("admin 不能执行该操作！");
                    return;
                }

                if (MyMessageBox.ShowQuestion("是否要启用 " + username + " ?"))
                {
                    F_UserInfo.Edit(username, 1);
                    UpdateListView();
                }
            }
            else
            {
                MyMessageBox.ShowErrorMessage("请选取要启用的操作员！");
            }
        }
        #endregion
        #region 操作员权限
        private void b_Authority_Click(object sender, EventArgs e)
        {
            try
            {
                if (lst_User.SelectedItems.Count > 0)
                {
                    // The selected name is set on frmAuthority before ShowDialog, so it is in
                    // place before the dialog opens.
                    string Select_User_Name = lst_User.SelectedItems[0].Text.Trim();
                    frmAuthority authority = new frmAuthority();
                    authority.Select_User_Name = Select_User_Name;
                    authority.ShowDialog();
                    // The dialog is disposed after it closes. The list is not reloaded, since
                    // permissions do not appear in it.
                    authority.Dispose();
                }
                else
                {
                    MyMessageBox.ShowInfoMessage("请先选取一个操作员！");
                }
            }
            catch (System.Exception ex)
            {
                MyMessageBox.ShowErrorMessage(ex.Message);
            }
        }
        #endregion
    }
}
