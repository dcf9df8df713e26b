/*
 * Holds the signed-in operator's state in static fields and opens the login, operator-management
 * and password dialogs modally. Each dialog is disposed once ShowDialog returns. UserID, UserName,
 * Password and Authority are shared by every caller, and the login form resets them before it
 * lists operators. UserVerify answers permission checks against the Authority table. sqlconnstring
 * and the last-login helpers read and write application settings.
 */
using System.Data;
using System.Windows.Forms;
using Stone.Common;

namespace Stone.User
{
    public class UserInfo
    {
        //是否登陆成功
        public static bool isLogin = false;

        /// <summary>
        /// 显示登录框
        /// </summary>
        /// <returns>返回值</returns>
        public static DialogResult Login()
        {
            frmLogin login = new frmLogin();
            // ShowDialog blocks until the form closes. Login returns OK only when the form sets
            // its DialogResult to OK.
            DialogResult Result = login.ShowDialog();
            login.Dispose();
            return Result;
        }

        /// <summary>
        /// 用户管理窗口
        /// </summary>
        public static void UserManager()
        {
            frmUserManager usermanager = new frmUserManager();
            usermanager.ShowDialog();
            usermanager.Dispose();
        }

        /// <summary>
        /// 修改密码窗口
        /// </summary>
        public static void AlterPassword()
        {
            frmPassword password = new frmPassword();
            password.ShowDialog();
            password.Dispose();
        }

        public static bool UserVerify(string authority)
        {
            bool re = false;

            // Builds a DataTable.Select filter on the Code column. For example, authority "A01"
            // gives [Code]='A01', and the method returns true when at least one row matches.
            // Authority must be loaded first, because while it is null this call throws.
            string filter = "[Code]='" + authority + "'";
            if (Authority.Select(filter).Length > 0)
            {
                re = true;
            }

            return re;
        }

        public static int UserID = 0;
        public static string UserName = "";
        public static string Password = "";


        public static DataTable Authority = null;

        public static string sqlconnstring()
        {
            // Assembles a SQL Server connection string from settings. Only SqlPwd passes through
            // MyStrings.DecryptStr; the other values are inserted as read.
            string con = "uid=" + MyAppconfig.ReadValue("SqlUser") + ";"
                + "pwd=" + MyStrings.DecryptStr(MyAppconfig.ReadValue("SqlPwd")) + ";"
                + "initial catalog="+ MyAppconfig.ReadValue("SqlDataBase")
                + ";data source="+ MyAppconfig.ReadValue("SqlServer")
                + ";TimeOut=" + MyAppconfig.ReadValue("SqlTimeOut");
            return con;
        }

        internal static string GetLastLoginUsername()
        {
            return MyAppconfig.ReadValue("LastLoginUser");
        }

        internal static void PutLastLoginUsername()
        {
            // Stores the current UserName, so it must be set before this call. frmLogin calls it
            // after a successful login.
            MyAppconfig.WriteValue("LastLoginUser", UserName);
        }
    }
}
