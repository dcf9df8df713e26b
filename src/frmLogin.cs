/*
 * Runs the login dialog. On load it sets the title and the data-access connection string from
 * settings, then a one-shot timer fills the operator list after the form is shown. Pressing Enter
 * in either box, or clicking the login button, runs login, which checks the name and asks
 * F_UserInfo.Login. On success it records the last user and closes with OK. The exit button ends
 * the whole application, and so does closing while UserInfo.UserName is empty.
 */
using System;
using System.Data;
using System.Windows.Forms;
using SollaVia.DataAccess.DataService;
using Stone.Common;

namespace Stone.User
{
    public class frmLogin : Form
    {
        private ComboBox t_username;
        private Label l_state;
        private Label label1;
        private Label label3;
        private Button b_login;
        private TextBox t_password;
        private Button b_exit;
        private Button btnKey;
        private Timer timer1;
        private Button btnLink;
        private Label lblTitle;
        private Sunisoft.IrisSkin.SkinEngine skinEngine1;
        private System.ComponentModel.IContainer components = null;

        public frmLogin()
        {
            InitializeComponent();

            // A failure to load the skin file is reported, and the form still opens without it.
            try
            {
                //默认加载皮肤

                skinEngine1.SkinFile = Application.StartupPath + "\\ssk\\Wave.ssk";
            }
            catch (Exception ex)
            {
                MyMessageBox.ShowErrorMessage(ex.Message);
            }
        }

        // <summary>
        // Clean up any resources being used.
        // </summary>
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

        #region 窗口设计
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmLogin));
            this.t_username = new System.Windows.Forms.ComboBox();
            this.l_state = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.b_login = new System.Windows.Forms.Button();
            this.t_password = new System.Windows.Forms.TextBox();
            this.b_exit = new System.Windows.Forms.Button();
            this.btnKey = new System.Windows.Forms.Button();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.btnLink = new System.Windows.Forms.Button();
            this.lblTitle = new System.Windows.Forms.Label();
            this.skinEngine1 = new Sunisoft.IrisSkin.SkinEngine(this);
            this.SuspendLayout();
            // 
            // t_username
            // 
            this.t_username.FormattingEnabled = true;
            this.t_username.Location = new System.Drawing.Point(95, 71);
            this.t_username.Name = "t_username";
            this.t_username.Size = new System.Drawing.Size(217, 20);
            this.t_username.TabIndex = 10;
            this.t_username.KeyDown += new System.Windows.Forms.KeyEventHandler(this.t_username_KeyDown);
            // 
            // l_state
            // 
            this.l_state.AutoSize = true;
            this.l_state.ForeColor = System.Drawing.Color.Red;
            this.l_state.Location = new System.Drawing.Point(94, 137);
            this.l_state.Name = "l_state";
            this.l_state.Size = new System.Drawing.Size(0, 12);
            this.l_state.TabIndex = 2;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(17, 74);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(72, 18);
            this.label1.TabIndex = 0;
            this.label1.Text = "操作员：";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(17, 107);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(72, 18);
            this.label3.TabIndex = 9;
            this.label3.Text = "密　码：";
            // 
            // b_login
            // 
            this.b_login.Location = new System.Drawing.Point(138, 159);
            this.b_login.Name = "b_login";
            this.b_login.Size = new System.Drawing.Size(84, 27);
            this.b_login.TabIndex = 2;
            this.b_login.Text = "登录";
            this.b_login.Click += new System.EventHandler(this.b_login_Click);
            // 
            // t_password
            // 
            this.t_password.Location = new System.Drawing.Point(94, 104);
            this.t_password.Name = "t_password";
            this.t_password.PasswordChar = '*';
            this.t_password.Size = new System.Drawing.Size(218, 21);
            this.t_password.TabIndex = 1;
            this.t_password.KeyDown += new System.Windows.Forms.KeyEventHandler(this.t_password_KeyDown);
            // 
            // b_exit
            // 
            this.b_exit.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.b_exit.Location = new System.Drawing.Point(228, 159);
            this.b_exit.Name = "b_exit";
            this.b_exit.Size = new System.Drawing.Size(84, 27);
            this.b_exit.TabIndex = 3;
            this.b_exit.Text = "退出";
            this.b_exit.Click += new System.EventHandler(this.b_exit_Click);
            // 
            // btnKey
            // 
            this.btnKey.Location = new System.Drawing.Point(239, 198);
            this.btnKey.Name = "btnKey";
            this.btnKey.Size = new System.Drawing.Size(84, 27);
            this.btnKey.TabIndex = 13;
            this.btnKey.Text = "键盘";
            this.btnKey.Visible = false;
            this.btnKey.Click += new System.EventHandler(this.btnKey_Click);
            // 
            // timer1
            // 
            this.timer1.Interval = 1;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // btnLink
            // 
            this.btnLink.Location = new System.Drawing.Point(19, 159);
            this.btnLink.Name = "btnLink";
            this.btnLink.Size = new System.Drawing.Size(84, 27);
            this.btnLink.TabIndex = 14;
            this.btnLink.Text = "数据库连接";
            this.btnLink.Click += new System.EventHandler(this.btnLink_Click);
            // 
            // lblTitle
            // 
            this.lblTitle.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblTitle.ForeColor = System.Drawing.Color.Red;
            this.lblTitle.Location = new System.Drawing.Point(-3, 13);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(337, 29);
            this.lblTitle.TabIndex = 15;
            this.lblTitle.Text = "软件标题";
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // skinEngine1
            // 
            this.skinEngine1.SerialNumber = "";
            this.skinEngine1.SkinFile = null;
            // 
            // frmLogin
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.CancelButton = this.b_exit;
            this.ClientSize = new System.Drawing.Size(336, 222);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.btnLink);
            this.Controls.Add(this.btnKey);
            this.Controls.Add(this.t_username);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.l_state);
            this.Controls.Add(this.b_exit);
            this.Controls.Add(this.t_password);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.b_login);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmLogin";
            this.Padding = new System.Windows.Forms.Padding(10);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FLogin_FormClosing);
            this.Load += new System.EventHandler(this.FLogin_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region MyCode
        private void FLogin_Load(object sender, EventArgs e)
        {
            this.Text =MyAppconfig.ReadValue("Title");
            lblTitle.Text = this.Text;
            // The connection string must be set here, before timer1_Tick queries the operator
            // list.
            LocalDBService.m_conn = UserInfo.sqlconnstring();
            // The interval is 1 ms, so the list loads right after the form appears instead of
            // inside Load.
            timer1.Enabled = true;
        }
        private void b_exit_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        private void FLogin_FormClosing(object sender, FormClosingEventArgs e)
        {
            // timer1_Tick clears UserName, so closing the dialog ends the application unless
            // UserName has been set again before the close.
            if (UserInfo.UserName.Equals(string.Empty))
            {
                Application.Exit();
            }
        }

        private void t_username_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode.Equals(Keys.Return))
            {
                login();
            }
        }

        private void t_password_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode.Equals(Keys.Return))
            {
                login();
            }
        }

        private void b_login_Click(object sender, EventArgs e)
        {
            login();
        }
        private void login()
        {
            string username = "";
            string passwd = "";

            // Both fields are trimmed, so leading or trailing spaces in a password are not sent.
            username = t_username.Text.Trim();
            passwd = t_password.Text.Trim();

            if (username.Equals(string.Empty))
            {
                l_state.Text = "操作员名不能为空！";
                t_username.Focus();
                t_username.SelectAll();
                return;
            }

            try
            {
                // Exceptions from the check are shown in a message box and leave the form open for
                // another try.
                if (F_UserInfo.Login(username, passwd))
                {
                    UserInfo.PutLastLoginUsername();
                    // Setting DialogResult closes the modal form and makes UserInfo.Login return
                    // OK.
                    this.DialogResult = System.Windows.Forms.DialogResult.OK;
                }
                else
                {
                    l_state.Text = "操作员登录密码不正确或没有权限登录！";
                    t_username.Focus();
                    t_username.SelectAll();
                }
            }
            catch (Exception ex)
            {
                MyMessageBox.ShowErrorMessage(ex.Message);
            }
        }

        private void linkDatabase_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
        }

        private void btnKey_Click(object sender, EventArgs e)
        {
            ShowKey();
        }
        private void ShowKey()
        {
            try
            {
                string softkeyPath = Application.StartupPath + "\\MySoftKey.exe";

                System.Diagnostics.Process.Start(softkeyPath);
            }
            catch (Exception ex)
            {
                MyMessageBox.ShowErrorMessage(ex.Message);
            }

        }



        private void timer1_Tick(object sender, EventArgs e)
        {
            // Disabling the timer first makes this handler run only once for each Load.
            timer1.Enabled = false;
            l_state.Text = "正在连接服务器...";
            // Update repaints now, so the status text shows while the blocking query runs.
            this.Update();
            //初始用户类
            UserInfo.UserID = 0;
            // Clears any previous session before a new login.
            UserInfo.UserName = "";
            UserInfo.Password = "";
            UserInfo.Authority = null;

            //清空操作员
            t_username.Items.Clear();

            //读全部操作员分配到操作列表
            DataSet dsUserlist;
            try
            {
                // Only the Name column of the first table is used. On a failure the list stays
                // empty, and the user can still type a name.
                dsUserlist = F_UserInfo.GetList();
                foreach (DataRow dr in dsUserlist.Tables[0].Rows)
                {
                    t_username.Items.Add(dr["Name"].ToString());
                }
            }
            catch (Exception exc)
            {
                l_state.Text = "";
                MyMessageBox.ShowErrorMessage("服务器连接失败，原因如下：\n" + exc.Message);
            }
            finally
            {
                // Runs after both success and failure, so the status label is always cleared.
                l_state.Text = "";
                Application.DoEvents();
            }

            //将上次登录成功的操作员分给操作员列表的第一位
            t_username.Text = UserInfo.GetLastLoginUsername();
            if (t_username.Text.Trim() == string.Empty)
            {
                t_username.Focus();
            }
            return;
        }
        #endregion

        #region 数据库连接

        private void btnLink_Click(object sender, EventArgs e)
        {
            try
            {
                frmSqlServer LinkServer = new frmSqlServer();
                LinkServer.ShowDialog();
                LinkServer.Dispose();
            }
            catch (System.Exception ex)
            {
                MyMessageBox.ShowErrorMessage(ex.Message);
            }
        }
        #endregion
    }
}
