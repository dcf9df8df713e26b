/*
 * Lets the signed-in operator change their password. Load shows UserInfo.UserName read-only, so a
 * sign-in must come first. OK passes that name, with the old and new passwords, to
 * F_UserInfo.Password. A failure shows its message in an error box and keeps the dialog open;
 * success shows an info box and closes it.
 */
using System;
using System.Windows.Forms;
using Stone.Common;

namespace Stone.User
{
    /// <summary>
    /// 修改密码窗口
    /// </summary>
    public class frmPassword : Form
    {
        private Label label1;
        private TextBox t_username;
        private Label label2;
        private TextBox t_password;
        private Label label3;
        private TextBox t_passwordNew;
        private Button b_ok;
        private Button b_cancel;
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public frmPassword()
        {
            InitializeComponent();
        }

        private void frmPassword_Load(object sender, EventArgs e)
        {
            // The name is read once on Load, so a later sign-in as another operator does not
            // update a dialog that is already open.
            t_username.Text = UserInfo.UserName;
        }

        private void b_ok_Click(object sender, EventArgs e)
        {
            try
            {
                // The boxes are trimmed as the sign-in dialog trims the password.
                F_UserInfo.Password(UserInfo.UserName, t_password.Text.Trim(), t_passwordNew.Text.Trim());
                MyMessageBox.ShowInfoMessage("密码修改成功");
                // Close is reached only when F_UserInfo.Password did not throw, so a wrong old
                // password never closes the dialog.
                Close();
            }
            catch (Exception ex)
            {
                MyMessageBox.ShowErrorMessage(ex.Message);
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
            this.label1 = new System.Windows.Forms.Label();
            this.t_username = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.t_password = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.t_passwordNew = new System.Windows.Forms.TextBox();
            this.b_ok = new System.Windows.Forms.Button();
            this.b_cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(24, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "操作员：";
            // 
            // t_username
            // 
            this.t_username.Location = new System.Drawing.Point(89, 20);
            this.t_username.Name = "t_username";
            this.t_username.ReadOnly = true;
            this.t_username.Size = new System.Drawing.Size(180, 21);
            this.t_username.TabIndex = 5;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(24, 56);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 12);
            this.label2.TabIndex = 1;
            this.label2.Text = "旧密码：";
            // 
            // t_password
            // 
            this.t_password.Location = new System.Drawing.Point(89, 52);
            this.t_password.Name = "t_password";
            this.t_password.PasswordChar = '*';
            this.t_password.Size = new System.Drawing.Size(180, 21);
            this.t_password.TabIndex = 1;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(24, 88);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(53, 12);
            this.label3.TabIndex = 2;
            this.label3.Text = "新密码：";
            // 
            // t_passwordNew
            // 
            this.t_passwordNew.Location = new System.Drawing.Point(89, 84);
            this.t_passwordNew.Name = "t_passwordNew";
            this.t_passwordNew.PasswordChar = '*';
            this.t_passwordNew.Size = new System.Drawing.Size(180, 21);
            this.t_passwordNew.TabIndex = 2;
            // 
            // b_ok
            // 
            this.b_ok.Location = new System.Drawing.Point(113, 124);
            this.b_ok.Name = "b_ok";
            this.b_ok.Size = new System.Drawing.Size(75, 23);
            this.b_ok.TabIndex = 3;
            this.b_ok.Text = "确定";
            this.b_ok.UseVisualStyleBackColor = true;
            this.b_ok.Click += new System.EventHandler(this.b_ok_Click);
            // 
            // b_cancel
            // 
            this.b_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.b_cancel.Location = new System.Drawing.Point(194, 124);
            this.b_cancel.Name = "b_cancel";
            this.b_cancel.Size = new System.Drawing.Size(75, 23);
            this.b_cancel.TabIndex = 4;
            this.b_cancel.Text = "取消";
            this.b_cancel.UseVisualStyleBackColor = true;
            // 
            // frmPassword
            // 
            this.AcceptButton = this.b_ok;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.b_cancel;
            this.ClientSize = new System.Drawing.Size(296, 166);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.t_username);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.t_password);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.t_passwordNew);
            this.Controls.Add(this.b_ok);
            this.Controls.Add(this.b_cancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmPassword";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "修改密码";
            this.Load += new System.EventHandler(this.frmPassword_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

    }
}
