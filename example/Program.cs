using System;
using System.Windows.Forms;
using Stone.User;

namespace Stone.User.Example
{
    /// <summary>
    /// The host application's part: signs an operator in, then opens the operator manager and
    /// the password dialog.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            if (UserInfo.Login() == DialogResult.OK)
            {
                UserInfo.UserManager();
                UserInfo.AlterPassword();
            }
        }
    }
}
