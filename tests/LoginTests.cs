/*
 * Checks sign-in through the login form and through F_UserInfo against the shared test database,
 * relying on an existing admin operator whose password is admin.
 */
using System;
using System.Windows.Forms;
using Stone.Common;
using Xunit;

namespace Stone.User.Tests
{
    [Collection("Database")]
    public class LoginTests
    {
        [Fact]
        public void EnterInTheOperatorBoxSignsIn()
        {
            using (frmLogin login = new frmLogin())
            {
                login.Show();
                ComboBox username = Dialogs.Find<ComboBox>(login, "t_username");
                // The operator list may fill only as the form's events run, so those events are
                // pumped until admin appears, for at most ten seconds.
                Dialogs.Pump(() => username.Items.Contains("admin"));
                Assert.True(username.Items.Contains("admin"));

                username.Text = "admin";
                // The spaces around the password check that the form trims it before signing in.
                Dialogs.Find<TextBox>(login, "t_password").Text = " admin ";
                // OnKeyDown is protected, so reflection raises Enter on the operator box as a
                // keypress would.
                typeof(Control).GetMethod("OnKeyDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(username, new object[] { new KeyEventArgs(Keys.Return) });

                Assert.Equal(DialogResult.OK, login.DialogResult);
                Assert.Equal("admin", UserInfo.UserName);
                Assert.Equal("admin", MyAppconfig.ReadValue("LastLoginUser"));
            }
        }

        [Fact]
        public void WrongPasswordIsRefusedAndDisabledOperatorsAreNotListed()
        {
            Exception wrong = Assert.Throws<Exception>(() => F_UserInfo.Login("admin", "wrong"));
            Assert.Equal("用户/密码输入不正确", wrong.Message);

            F_UserInfo.Add("locked", "pw", "");
            // Editing with 0 disables the operator, and GetList must then leave it out.
            F_UserInfo.Edit("locked", 0);
            Assert.DoesNotContain(F_UserInfo.GetList().Tables[0].Select(), r => r["Name"].ToString() == "locked");
        }
    }
}
