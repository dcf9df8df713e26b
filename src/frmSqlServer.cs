/*
 * Dialog for editing the SQL Server connection settings kept in the application config. On load,
 * the five values are read through MyAppconfig and the stored password is decrypted. Test opens a
 * throwaway connection from the current field values without saving. OK writes the trimmed values
 * back, re-encrypting the password, and then closes.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Stone.Common;
using Stone.Entity;
using System.Data.SqlClient;

namespace Stone.User
{
    /// <summary>
    /// 数据库连接窗口
    /// </summary>
    public class frmSqlServer : Form
    {
        private Label label1;
        private TextBox txtServer;
        private Button btnOK;
        private TextBox txtUser;
        private Label label2;
        private TextBox txtPassword;
        private Label label3;
        private Button btnCancel;
        private GroupBox groupBox1;
        private Button btnTest;
        private TextBox txtTimeOut;
        private Label label5;
        private TextBox txtDataBase;
        private Label label4;
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public frmSqlServer()
        {
            InitializeComponent();
        }

        private void frmSqlServer_Load(object sender, EventArgs e)
        {
            txtServer.Text = MyAppconfig.ReadValue("SqlServer");
            txtUser.Text = MyAppconfig.ReadValue("SqlUser");
            txtPassword.Text = MyStrings.DecryptStr(MyAppconfig.ReadValue("SqlPwd"));
            txtDataBase.Text = MyAppconfig.ReadValue("SqlDataBase");
            txtTimeOut.Text = MyAppconfig.ReadValue("SqlTimeOut");
        }

        private void btnTest_Click(object sender, EventArgs e)
        {
            // Fields are trimmed the same way btnOK_Click trims them, so a successful test
            // reflects what would be saved.
            string strConn = "uid=" + txtUser.Text.Trim() + ";pwd=" + txtPassword.Text.Trim() + ";initial catalog=" + txtDataBase.Text.Trim() + ";data source=" + txtServer.Text.Trim() + ";TimeOut=" + txtTimeOut.Text.Trim();
            SqlConnection newConn = new SqlConnection(strConn);
            try
            {
                newConn.Open();
                MessageBox.Show("测试成功！");
            }
            catch (Exception ex)
            {
                MyMessageBox.ShowErrorMessage(ex.Message);
            }
            finally
            {
                // The connection is closed only if Open succeeded, whether or not an error was
                // shown.
                if (newConn.State == ConnectionState.Open)
                {
                    newConn.Close();
                }
            }
        }

        /// <summary>
        /// Values are saved without a test first; Enter also reaches this handler because btnOK is
        /// the form's AcceptButton.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            MyAppconfig.WriteValue("SqlServer", txtServer.Text.Trim());
            MyAppconfig.WriteValue("SqlUser", txtUser.Text.Trim());
            MyAppconfig.WriteValue("SqlPwd", MyStrings.EncryptStr(txtPassword.Text.Trim()));
            MyAppconfig.WriteValue("SqlDataBase", txtDataBase.Text.Trim());
            MyAppconfig.WriteValue("SqlTimeOut", txtTimeOut.Text.Trim());
            MessageBox.Show("配置保存成功！");
            Close();
        }

        /// <summary>
        /// Nothing is saved here; the button's DialogResult of Cancel closes the dialog, and Escape
        /// does the same since it is the CancelButton.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {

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
            this.txtServer = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.txtUser = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.txtTimeOut = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.txtDataBase = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.btnTest = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(18, 33);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "服务器：";
            // 
            // txtServer
            // 
            this.txtServer.Location = new System.Drawing.Point(77, 29);
            this.txtServer.Name = "txtServer";
            this.txtServer.Size = new System.Drawing.Size(220, 21);
            this.txtServer.TabIndex = 1;
            this.txtServer.Text = "(local)";
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(141, 176);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 7;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // txtUser
            // 
            this.txtUser.Location = new System.Drawing.Point(77, 56);
            this.txtUser.Name = "txtUser";
            this.txtUser.Size = new System.Drawing.Size(220, 21);
            this.txtUser.TabIndex = 2;
            this.txtUser.Text = "sa";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(18, 60);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 12);
            this.label2.TabIndex = 3;
            this.label2.Text = "用  户：";
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(77, 83);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new System.Drawing.Size(220, 21);
            this.txtPassword.TabIndex = 3;
            this.txtPassword.Text = "sa";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(18, 87);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(53, 12);
            this.label3.TabIndex = 5;
            this.label3.Text = "密  码：";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(222, 176);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 8;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.txtTimeOut);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.txtDataBase);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.btnTest);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.btnCancel);
            this.groupBox1.Controls.Add(this.txtServer);
            this.groupBox1.Controls.Add(this.txtPassword);
            this.groupBox1.Controls.Add(this.btnOK);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.txtUser);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(318, 216);
            this.groupBox1.TabIndex = 8;
            this.groupBox1.TabStop = false;
            // 
            // txtTimeOut
            // 
            this.txtTimeOut.Location = new System.Drawing.Point(77, 137);
            this.txtTimeOut.Name = "txtTimeOut";
            this.txtTimeOut.Size = new System.Drawing.Size(220, 21);
            this.txtTimeOut.TabIndex = 5;
            this.txtTimeOut.Text = "100";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(18, 141);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(65, 12);
            this.label5.TabIndex = 10;
            this.label5.Text = "连接超时：";
            // 
            // txtDataBase
            // 
            this.txtDataBase.Location = new System.Drawing.Point(77, 110);
            this.txtDataBase.Name = "txtDataBase";
            this.txtDataBase.Size = new System.Drawing.Size(220, 21);
            this.txtDataBase.TabIndex = 4;
            this.txtDataBase.Text = "SampleWmsDb";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(18, 114);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(53, 12);
            this.label4.TabIndex = 8;
            this.label4.Text = "数据库：";
            // 
            // btnTest
            // 
            this.btnTest.Location = new System.Drawing.Point(20, 176);
            this.btnTest.Name = "btnTest";
            this.btnTest.Size = new System.Drawing.Size(75, 23);
            this.btnTest.TabIndex = 6;
            this.btnTest.Text = "测试";
            this.btnTest.UseVisualStyleBackColor = true;
            this.btnTest.Click += new System.EventHandler(this.btnTest_Click);
            // 
            // frmSqlServer
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(343, 240);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSqlServer";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "数据库连接";
            this.Load += new System.EventHandler(this.frmSqlServer_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

    }
}
