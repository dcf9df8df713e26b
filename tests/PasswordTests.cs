/*
 * Changes a password through the dialog, then proves the change by signing in again with the new
 * password and the old one.
 */
using System;
using System.Windows.Forms;
using Xunit;

namespace Stone.User.Tests
{
    [Collection("Database")]
    public class PasswordTests
    {
        [Fact]
        public void NewPasswordTakesEffectAtNextSignIn()
        {
            F_UserInfo.Add("keeper", "old", "");
            // Signing in sets UserInfo.UserName, which the dialog shows on Load.
            F_UserInfo.Login("keeper", "old");
            using (frmPassword password = new frmPassword())
            {
                password.Show();
                Assert.Equal("keeper", Dialogs.Find<TextBox>(password, "t_username").Text);
                Button ok = Dialogs.Find<Button>(password, "b_ok");

                Dialogs.Find<TextBox>(password, "t_password").Text = "wrong";
                // The spaces are trimmed, so the stored new password is new.
                Dialogs.Find<TextBox>(password, "t_passwordNew").Text = " new ";
                Assert.Equal(new[] { "错误" }, Dialogs.Answer(DialogResult.OK, ok.PerformClick));
                // A wrong old password shows 错误 and leaves the dialog open for another try.
                Assert.True(password.Visible);

                Dialogs.Find<TextBox>(password, "t_password").Text = "old";
                Assert.Equal(new[] { "提示" }, Dialogs.Answer(DialogResult.OK, ok.PerformClick));
                // The correct old password shows 提示 and closes the dialog.
                Assert.False(password.Visible);
            }
            Assert.True(F_UserInfo.Login("keeper", "new"));
            Assert.Throws<Exception>(() => F_UserInfo.Login("keeper", "old"));
        }
    }
}
